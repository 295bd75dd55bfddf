// The stand-in server's guild (faction) calls: guilds kept in memory with their members, leader,
// recruitment settings, message, invitations, and news and chat under ids that rise server-wide.
// The server's own players accept an invitation at once; the others find it in faction_invites.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class GameServer
    {
        const int MaxFactionMembers = 50, MaxFactionMinRating = 15000;
        // News types (ServiceGuildMessageData): joined, kicked, left, new leader, chat.
        const int NewsJoined = 1, NewsKicked = 2, NewsLeft = 3, NewsNewLeader = 4, NewsChat = 5;

        public readonly Dictionary<int, Faction> Factions = new Dictionary<int, Faction>();
        int nextFactionId = 1;
        long nextActivityId = 1;

        void AddGuildCalls()
        {
            // One guild of the server's own players; the rest of them are looking for a guild.
            Faction skyguard = NewFaction("Skyguard", Players.Values.First(p => p.Name == "Auriel"));
            Join(skyguard, Players.Values.First(p => p.Name == "Nyx"));
            skyguard.MinRating = 1000;

            initFields.Add((player, reply) => {
                reply["faction"] = MyFaction(player);
                reply["faction_invites"] = Invites(player);
            });
            Handle("createFaction", CreateFaction);
            Handle("leaveFaction", LeaveFaction);
            Handle("setFactionMessage", SetFactionMessage);
            Handle("setFactionSettings", SetFactionSettings);
            Handle("getTopFactions", request => Listed(request, f => true));
            Handle("getRecruitingFactions", request => Listed(request, f => f.RecruitmentStatus == 0
                && f.MinRating <= request.Player.TrophyRating && f.Members.Count < MaxFactionMembers));
            Handle("getUsersLFG", GetUsersLfg);
            Handle("sendFactionInvite", SendFactionInvite);
            Handle("kickFactionMember", KickFactionMember);
            Handle("assignFactionLeader", AssignFactionLeader);
            Handle("getFactionNews", request => new JsonObject { ["faction_news"] = News(request) });
            Handle("updateFaction", GuildReply);
            Handle("sendFactionMessage", SendFactionMessage);
            Handle("joinFaction", request => JoinFaction(request, false));
            Handle("acceptFactionInvite", request => JoinFaction(request, true));
        }

        // faction_name: 3 to 16 letters and digits, as the game checks it, and not in use.
        JsonObject CreateFaction(Request request)
        {
            string name = request.Text("faction_name");
            if (name.Length < 3 || name.Length > 16 || !name.All(c => c < 128 && char.IsLetterOrDigit(c)))
                return Fail("A guild name has 3 to 16 letters and digits.");
            if (Factions.Values.Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)))
                return Fail("The name " + name + " is taken.");
            if (request.Player.Faction != null)
                return Fail("You are already in a guild.");
            NewFaction(name, request.Player);
            return GuildReply(request);
        }

        JsonObject LeaveFaction(Request request)
        {
            Faction faction = request.Player.Faction;
            if (faction == null)
                return Fail("You are not in a guild.");
            Remove(faction, request.Player);
            AddNews(faction, NewsLeft, new JsonObject { ["name"] = request.Player.Name });
            return GuildReply(request);
        }

        // text: the guild's message (leader only).
        JsonObject SetFactionMessage(Request request)
        {
            JsonObject refused = Refused(request, true);
            if (refused != null)
                return refused;
            request.Player.Faction.Message = request.Text("text");
            return GuildReply(request);
        }

        // recruitment_status: 0 open, 1 invite-only, 2 closed; min_rating: 0 to 15000 (leader only).
        JsonObject SetFactionSettings(Request request)
        {
            JsonObject refused = Refused(request, true);
            if (refused != null)
                return refused;
            int status = request.Int("recruitment_status"), minRating = request.Int("min_rating");
            if (status < 0 || status > 2 || minRating < 0 || minRating > MaxFactionMinRating)
                return Fail("Those settings are out of range.");
            request.Player.Faction.RecruitmentStatus = status;
            request.Player.Faction.MinRating = minRating;
            return GuildReply(request);
        }

        // Players in no guild, the best rated first; name (optional) narrows them to names that hold it.
        JsonObject GetUsersLfg(Request request)
        {
            string name = request.Text("name");
            JsonArray users = new JsonArray();
            foreach (Player player in Players.Values.Where(p => p.Faction == null && p != request.Player
                    && p.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                    .OrderByDescending(p => p.TrophyRating).Take(25))
                users.Add(Member(player));
            return new JsonObject { ["user_lfg"] = users };
        }

        // target_user_id: a player in no guild (leader only).
        JsonObject SendFactionInvite(Request request)
        {
            JsonObject refused = Refused(request, true);
            if (refused != null)
                return refused;
            Faction faction = request.Player.Faction;
            Player target = FindPlayer(request.Text("target_user_id"));
            if (target == null || target.Faction != null)
                return Fail("That player can't be invited.");
            if (faction.Members.Count >= MaxFactionMembers)
                return Fail("Your guild is full.");
            if (target.BuiltIn)
                Join(faction, target);
            else
                faction.Invited.Add(target.Id);
            return GuildReply(request);
        }

        // target_user_id: another member (leader only).
        JsonObject KickFactionMember(Request request)
        {
            JsonObject refused = Refused(request, true);
            if (refused != null)
                return refused;
            Faction faction = request.Player.Faction;
            Player target = OtherMember(request);
            if (target == null)
                return Fail("That player is not in your guild.");
            Remove(faction, target);
            AddNews(faction, NewsKicked, new JsonObject { ["name"] = target.Name, ["kicker_name"] = request.Player.Name });
            return GuildReply(request);
        }

        // target_user_id: another member, who becomes the leader (leader only).
        JsonObject AssignFactionLeader(Request request)
        {
            JsonObject refused = Refused(request, true);
            if (refused != null)
                return refused;
            Player target = OtherMember(request);
            if (target == null)
                return Fail("That player is not in your guild.");
            request.Player.Faction.LeaderId = target.Id;
            AddNews(request.Player.Faction, NewsNewLeader, new JsonObject { ["name"] = target.Name });
            return GuildReply(request);
        }

        // chat: the text; last_activity_id: the news the game already has.
        JsonObject SendFactionMessage(Request request)
        {
            JsonObject refused = Refused(request, false);
            if (refused != null)
                return refused;
            string chat = request.Text("chat").Replace("[", string.Empty).Replace("]", string.Empty);
            if (chat.Length == 0)
                return Fail("The message is empty.");
            AddNews(request.Player.Faction, NewsChat, new JsonObject { ["name"] = request.Player.Name, ["message"] = chat });
            return GuildReply(request);
        }

        // faction_id: an open guild whose minimum rating the player has, or one that invited the player.
        JsonObject JoinFaction(Request request, bool invited)
        {
            Faction faction;
            Factions.TryGetValue(int.TryParse(request.Text("faction_id"), out int id) ? id : 0, out faction);
            if (request.Player.Faction != null)
                return Fail("You are already in a guild.");
            if (faction == null)
                return Fail("That guild no longer exists.");
            if (invited && !faction.Invited.Contains(request.Player.Id))
                return Fail("That guild has not invited you.");
            if (!invited && (faction.RecruitmentStatus != 0 || request.Player.TrophyRating < faction.MinRating))
                return Fail("That guild is not recruiting you.");
            if (faction.Members.Count >= MaxFactionMembers)
                return Fail("That guild is full.");
            Join(faction, request.Player);
            return GuildReply(request);
        }

        // Null when the player is in a guild (and leads it, if leaderOnly); otherwise the refusal.
        static JsonObject Refused(Request request, bool leaderOnly)
        {
            Faction faction = request.Player.Faction;
            if (faction == null)
                return Fail("You are not in a guild.");
            if (leaderOnly && faction.LeaderId != request.Player.Id)
                return Fail("Only the guild leader can do that.");
            return null;
        }

        Player OtherMember(Request request)
        {
            Player target = FindPlayer(request.Text("target_user_id"));
            return target != null && target != request.Player && target.Faction == request.Player.Faction ? target : null;
        }

        Faction NewFaction(string name, Player leader)
        {
            Faction faction = new Faction { Id = nextFactionId++, Name = name, LeaderId = leader.Id };
            Factions[faction.Id] = faction;
            Join(faction, leader);
            return faction;
        }

        void Join(Faction faction, Player player)
        {
            foreach (Faction other in Factions.Values)
                other.Invited.Remove(player.Id);
            faction.Members.Add(player);
            player.Faction = faction;
            AddNews(faction, NewsJoined, new JsonObject { ["name"] = player.Name });
        }

        // A leader who goes hands the guild to the longest-standing member; the last one closes it.
        void Remove(Faction faction, Player player)
        {
            faction.Members.Remove(player);
            player.Faction = null;
            if (faction.Members.Count == 0)
                Factions.Remove(faction.Id);
            else if (faction.LeaderId == player.Id) {
                faction.LeaderId = faction.Members[0].Id;
                AddNews(faction, NewsNewLeader, new JsonObject { ["name"] = faction.Members[0].Name });
            }
        }

        // data is sent as JSON text, which the game parses a second time.
        void AddNews(Faction faction, int type, JsonObject data)
        {
            faction.News.Add(new JsonObject {
                ["type"] = type, ["data"] = data.ToJsonString(), ["time"] = Now(), ["activity_id"] = nextActivityId++
            });
        }

        // The player's guild with its news after last_activity_id, and the guilds that invited the player.
        JsonObject GuildReply(Request request)
        {
            return new JsonObject {
                ["faction"] = MyFaction(request.Player),
                ["faction_invites"] = Invites(request.Player),
                ["faction_news"] = News(request)
            };
        }

        // Guilds that pass, with the guild reply: the guild screen takes the invitations from it.
        JsonObject Listed(Request request, Func<Faction, bool> pass)
        {
            JsonObject reply = GuildReply(request);
            reply["factions"] = FactionList(pass);
            return reply;
        }

        JsonObject MyFaction(Player player)
        {
            return player.Faction == null ? new JsonObject { ["faction_id"] = "0" } : FactionJson(player.Faction, true);
        }

        JsonArray News(Request request)
        {
            long.TryParse(request.Text("last_activity_id"), out long since);
            JsonArray news = new JsonArray();
            if (request.Player.Faction != null)
                foreach (JsonObject entry in request.Player.Faction.News)
                    if ((long)entry["activity_id"] > since)
                        news.Add(entry.DeepClone());
            return news;
        }

        JsonArray Invites(Player player)
        {
            return FactionList(f => f.Invited.Contains(player.Id));
        }

        // The guilds that pass, the highest total rating first.
        JsonArray FactionList(Func<Faction, bool> pass)
        {
            JsonArray factions = new JsonArray();
            foreach (Faction faction in TopFactions().Where(pass).Take(50))
                factions.Add(FactionJson(faction, false));
            return factions;
        }

        List<Faction> TopFactions()
        {
            return Factions.Values.OrderByDescending(f => f.TotalRating).ThenBy(f => f.Id).ToList();
        }

        // The keys of ServiceGuildData; members and message only for the player's own guild.
        JsonObject FactionJson(Faction faction, bool full)
        {
            JsonObject json = new JsonObject {
                ["faction_id"] = faction.Id.ToString(),
                ["name"] = faction.Name,
                ["leader_id"] = faction.LeaderId.ToString(),
                ["leader_name"] = Players[faction.LeaderId].Name,
                ["num_members"] = faction.Members.Count,
                ["max_members"] = MaxFactionMembers,
                ["recruitment_status"] = faction.RecruitmentStatus,
                ["min_rating"] = faction.MinRating,
                ["rank"] = TopFactions().IndexOf(faction) + 1,
                ["total_rating"] = faction.TotalRating
            };
            if (full) {
                json["members"] = new JsonArray(faction.Members.Select(m => (JsonNode)Member(m)).ToArray());
                json["message"] = faction.Message;
            }
            return json;
        }

        // The keys of ServiceGuildMemberData; the portrait is the commander of the active deck.
        static JsonObject Member(Player player)
        {
            Deck deck = player.Decks.Find(d => d.Id == player.ActiveDeckId);
            return new JsonObject {
                ["faction_id"] = player.Faction == null ? "0" : player.Faction.Id.ToString(),
                ["user_id"] = player.Id.ToString(),
                ["name"] = player.Name,
                ["rating"] = player.TrophyRating,
                ["commander_id"] = deck != null ? deck.CommanderId : 1000
            };
        }
    }

    public class Faction
    {
        public int Id, LeaderId, RecruitmentStatus, MinRating;
        public string Name, Message = string.Empty;
        // In order of joining; ids of the players invited; news and chat, oldest first.
        public List<Player> Members = new List<Player>();
        public HashSet<int> Invited = new HashSet<int>();
        public List<JsonObject> News = new List<JsonObject>();

        public int TotalRating { get { return Members.Sum(m => m.TrophyRating); } }
    }

    public partial class Player
    {
        // The player's guild, or null.
        public Faction Faction;
    }
}
