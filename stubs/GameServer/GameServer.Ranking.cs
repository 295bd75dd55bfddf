// The stand-in server's leaderboards (getBoardData): the players seen within the period asked,
// ranked by the board's column asked (its rating when none is), one row of column values each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class GameServer
    {
        class Column
        {
            public string Key, Name;
            public Func<Player, int> Value;
        }

        // Each board's sortable columns, its rating first; every row begins with rank and name.
        static readonly Dictionary<string, Column[]> Boards = new Dictionary<string, Column[]> {
            { "arena", new[] {
                new Column { Key = "arena_rating", Name = "Rating", Value = p => p.ArenaRating },
                new Column { Key = "arena_wins", Name = "Wins", Value = p => p.ArenaWins },
                new Column { Key = "arena_losses", Name = "Losses", Value = p => p.ArenaLosses } } },
            { "hunting", new[] {
                new Column { Key = "trophy_rating", Name = "Trophies", Value = p => p.TrophyRating },
                new Column { Key = "hunting_wins", Name = "Wins", Value = p => p.HuntingWins } } }
        };
        // Period -> days back (0: all time).
        static readonly Dictionary<string, int> Periods = new Dictionary<string, int> {
            { "all_time", 0 }, { "daily", 1 }, { "weekly", 7 }, { "monthly", 30 }
        };
        const int BoardRows = 100;

        void AddRankingCalls()
        {
            replyFields.Add((player, reply) => player.LastSeen = Now());
            Handle("getBoardData", GetBoardData);
        }

        // board, period, rank_type (a column key; empty for the board's rating).
        JsonObject GetBoardData(Request request)
        {
            string board = request.Text("board"), period = request.Text("period");
            Column[] columns;
            int days;
            if (!Boards.TryGetValue(board, out columns) || !Periods.TryGetValue(period, out days))
                return Fail("There is no " + period + " " + board + " board.");
            Column sort = columns.FirstOrDefault(c => c.Key == request.Text("rank_type")) ?? columns[0];

            request.Player.LastSeen = Now();
            long since = days == 0 ? long.MinValue : Now() - days * 86400L;
            List<Player> ranked = Players.Values.Where(p => Math.Max(p.LastSeen, p.InstallDate) >= since)
                .OrderByDescending(sort.Value).ThenBy(p => p.Id).ToList();

            JsonArray types = new JsonArray(
                new JsonObject { ["col_key"] = "rank", ["name"] = "Rank", ["icon"] = "", ["unsortable"] = true },
                new JsonObject { ["col_key"] = "name", ["name"] = "Name", ["icon"] = "", ["unsortable"] = true });
            foreach (Column column in columns)
                types.Add(new JsonObject { ["col_key"] = column.Key, ["name"] = column.Name, ["icon"] = "", ["unsortable"] = false });
            JsonArray rows = new JsonArray();
            foreach (Player player in ranked.Take(BoardRows))
                rows.Add(Row(ranked, player, columns));
            return new JsonObject {
                ["rank_board"] = board, ["rank_period"] = period, ["rank_type"] = sort.Key,
                ["ranking_types"] = types, ["rankings"] = rows, ["my_rank"] = Row(ranked, request.Player, columns)
            };
        }

        static JsonObject Row(List<Player> ranked, Player player, Column[] columns)
        {
            JsonObject row = new JsonObject { ["rank"] = ranked.IndexOf(player) + 1, ["name"] = player.Name };
            foreach (Column column in columns)
                row[column.Key] = column.Value(player);
            return row;
        }
    }

    public partial class Player
    {
        // When the player last called the server (unix s); the server's own players count from their start.
        public long LastSeen;
    }
}
