// The stand-in server's achievements: progress counted per player and sent with the replies.
// Every reply to a signed-in player carries user_achievements (the ones still open), and
// completed_achievements once with the reply after one completes (its reward granted).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class GameServer
    {
        class Achievement
        {
            public int Id, Type, Goal, Gold, WarBonds, Card;
            public string Name, Description;
        }

        static readonly Achievement[] Achievements = {
            new Achievement { Id = 1, Type = 2, Goal = 1, Gold = 100, Name = "First Blood", Description = "Fight a battle." },
            new Achievement { Id = 2, Type = 4, Goal = 1, Gold = 150, Name = "Into the Field", Description = "Win a mission." },
            new Achievement { Id = 3, Type = 1, Goal = 1, WarBonds = 5, Name = "Tinkerer", Description = "Upgrade a card." },
            new Achievement { Id = 4, Type = 3, Goal = 1, WarBonds = 5, Name = "Fusionist", Description = "Fuse a card." },
            new Achievement { Id = 5, Type = 5, Goal = 3, Gold = 200, Name = "Scrapper", Description = "Salvage 3 cards." },
            new Achievement { Id = 6, Type = 2, Goal = 10, Card = 40, Name = "Veteran", Description = "Fight 10 battles." },
            new Achievement { Id = 7, Type = 4, Goal = 10, WarBonds = 20, Name = "Campaigner", Description = "Win 10 missions." }
        };

        void AddAchievementCalls()
        {
            replyFields.Add(AchievementFields);
        }

        // Counts one step of a player's progress of a kind (ServiceAchievementData's types:
        // 1 upgrade, 2 battle, 3 fusion, 4 mission, 5 salvage), and completes what it reaches.
        void Progress(Player player, int type)
        {
            int count;
            player.Progress.TryGetValue(type, out count);
            player.Progress[type] = count + 1;
            foreach (Achievement achievement in Achievements)
                if (achievement.Type == type && achievement.Goal == count + 1) {
                    player.Money += achievement.Gold;
                    player.Tokens += achievement.WarBonds;
                    if (achievement.Card != 0)
                        Give(player, achievement.Card);
                    player.Completed.Add(achievement.Id);
                }
        }

        void AchievementFields(Player player, JsonObject reply)
        {
            reply["user_achievements"] = UserAchievements(player);
            bool completed = player.Completed.Count > 0;
            if (completed)
                reply["completed_achievements"] = new JsonArray(Achievements.Where(a => player.Completed.Contains(a.Id))
                    .Select(a => (JsonNode)AchievementJson(player, a)).ToArray());
            // The rewards are in this reply's state.
            if (completed && reply.ContainsKey("user_data"))
                reply["user_data"] = UserData(player);
            if (completed && reply.ContainsKey("user_cards"))
                reply["user_cards"] = UserCards(player);
            player.Completed.Clear();
        }

        JsonArray UserAchievements(Player player)
        {
            return new JsonArray(Achievements.Where(a => Steps(player, a) < a.Goal)
                .Select(a => (JsonNode)AchievementJson(player, a)).ToArray());
        }

        static int Steps(Player player, Achievement achievement)
        {
            int count;
            player.Progress.TryGetValue(achievement.Type, out count);
            return Math.Min(count, achievement.Goal);
        }

        // The keys of ServiceAchievementData; no portrait, so the game shows its default picture.
        static JsonObject AchievementJson(Player player, Achievement achievement)
        {
            return new JsonObject {
                ["achievement_id"] = achievement.Id, ["name"] = achievement.Name, ["description"] = achievement.Description,
                ["icon"] = "", ["portrait"] = "", ["progress"] = Steps(player, achievement), ["max_progress"] = achievement.Goal,
                ["type"] = achievement.Type,
                ["reward"] = new JsonObject { ["gold"] = achievement.Gold, ["wb"] = achievement.WarBonds, ["card"] = achievement.Card }
            };
        }
    }

    public partial class Player
    {
        // Achievement kind -> steps counted.
        public Dictionary<int, int> Progress = new Dictionary<int, int>();
        // Achievements completed since the last reply.
        public List<int> Completed = new List<int>();
    }
}
