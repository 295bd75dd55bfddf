// Stands in for the game server's battle calls: missions, hunting, revenge, arena and resumed
// battles, the rivals, the battle reports (each new one also sent once with the next init or update
// reply, as latest_reports), arena matchmaking and the player's name.
// A battle is plain: the signed-in player (the host) attacks and plays the card it sends, the enemy
// plays its next deck card, and each card on a side's field uses its skills and hits the opposing
// commander (uid -1 the attacker's, -2 the defender's) for its attack until one falls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace StandInServer
{
    public partial class GameServer
    {
        const int HandSize = 3, MaxTurns = 50, RivalsShown = 3, HuntingPromotion = 1, ArenaWin = 15, ArenaLoss = 10;

        long nextBattleId = 1;
        // Mission id -> its stars past the first, each {star, requirement type, amount}: type 1 is a
        // win within amount turns, type 2 a win with amount health left on the commander.
        readonly Dictionary<int, List<int[]>> missionStars = new Dictionary<int, List<int[]>>();

        void AddBattleCalls()
        {
            foreach (XElement mission in XDocument.Load(Path.Combine(assetFolder, "missions.xml")).Root.Elements("mission")) {
                List<int[]> stars = missionStars[(int)mission.Element("id")] = new List<int[]>();
                foreach (XElement star in mission.Element("rewards").Elements("star")) {
                    XElement req = star.Element("req");
                    stars.Add(new[] { (int)star.Element("id"), (int)req.Attribute("type"), (int)req.Attribute("amount") });
                }
            }

            Handle("startMission", StartMission);
            Handle("playCard", PlayCard);
            Handle("getBattleResults", request => BattleReply(request, b => { }));
            Handle("forfeitBattle", request => BattleReply(request, b => End(b, false)));
            Handle("getHuntingTargets", request => Rivals(request.Player));
            Handle("buyRivalsRefresh", BuyRivalsRefresh);
            Handle("startHuntingBattle", request => StartHunting(request.Player, request.Text("target_user_id"), null));
            Handle("startRevengeBattle", StartRevenge);
            Handle("getBattleReports", GetBattleReports);
            Handle("getArenaData", request => new JsonObject { ["user_data"] = UserData(request.Player), ["arena_battle_info"] = ArenaBattleInfo(request.Player) });
            Handle("startArena", StartArena);
            Handle("updateArena", UpdateArena);
            Handle("cancelArena", request => { request.Player.ArenaSearch = false; return new JsonObject(); });
            Handle("setUserName", SetUserName);
            initFields.Add((player, reply) => reply["battle_to_resume"] = player.Battle != null && player.Battle.Won == null ? 1 : 0);
            initFields.Add((player, reply) => {
                JsonArray latest = new JsonArray();
                foreach (Report report in player.Reports.Where(r => !r.Announced)) {
                    report.Announced = true;
                    latest.Add(ReportData(report));
                }
                reply["latest_reports"] = latest;
            });
        }

        JsonObject StartMission(Request request)
        {
            Player player = request.Player;
            MissionDef mission;
            if (!Data.Missions.TryGetValue(request.Int("mission_id"), out mission) || mission.Kind != "mission")
                return Fail("There is no such mission.");
            if (player.Energy < mission.Energy)
                return Fail("You need " + mission.Energy + " energy for this mission.");
            player.Energy -= mission.Energy;
            Battle battle = StartBattle(player, new Battle { Mission = mission, EnemyName = Data.Cards[mission.CommanderId].Name },
                mission.CommanderId, mission.Deck);
            return new JsonObject { ["user_data"] = UserData(player), ["battle_data"] = BattleData(battle) };
        }

        JsonObject PlayCard(Request request)
        {
            Battle battle = FindBattle(request);
            if (battle == null || battle.Won != null)
                return Fail("This battle is over.");
            int uid = request.Int("card_uid");
            if (!battle.Hand.Contains(uid))
                return Fail("That card is not in your hand.");
            if (Play(battle, battle.Turns[battle.Turns.Count.ToString()].AsObject(), uid))
                Advance(battle);
            return new JsonObject {
                ["user_data"] = UserData(request.Player), ["user_cards"] = UserCards(request.Player), ["battle_data"] = BattleData(battle)
            };
        }

        // getBattleResults and forfeitBattle: act on the battle, then send it whole.
        JsonObject BattleReply(Request request, Action<Battle> act)
        {
            Battle battle = FindBattle(request);
            if (battle == null)
                return Fail("There is no such battle.");
            if (battle.Won == null)
                act(battle);
            return new JsonObject { ["user_data"] = UserData(request.Player), ["battle_data"] = BattleData(battle) };
        }

        // Host and battle id 0,0 name the player's unfinished battle, which is what a resumed battle sends.
        static Battle FindBattle(Request request)
        {
            Battle battle = request.Player.Battle;
            long id = long.Parse(request.Text("battle_id"));
            int host = request.Int("host_id");
            if (battle == null || (id == 0 && host == 0 ? battle.Won != null : battle.Id != id || host != request.Player.Id))
                return null;
            return battle;
        }

        JsonObject StartHunting(Player player, string targetId, Func<Player, bool> revenge)
        {
            Player target = FindPlayer(targetId);
            if (target == null || target == player)
                return Fail("There is no such rival.");
            if (player.Stamina < 1)
                return Fail("You need 1 stamina to hunt.");
            if (revenge != null && !revenge(target))
                return Fail("There is no revenge to take for that report.");
            player.Stamina--;
            player.ShieldEndTime = 0; // attacking ends the player's protection
            Deck deck = ActiveDeck(target);
            Battle battle = StartBattle(player, new Battle { Enemy = target, EnemyName = target.Name }, deck.CommanderId, DeckCards(deck));
            return new JsonObject { ["user_data"] = UserData(player), ["battle_data"] = BattleData(battle) };
        }

        // A report of a battle the target started may be answered once.
        JsonObject StartRevenge(Request request)
        {
            string time = request.Text("timestamp");
            return StartHunting(request.Player, request.Text("target_user_id"), target => {
                Report report = request.Player.Reports.Find(r => r.Revenge && r.UserId == target.Id && r.Time.ToString() == time);
                if (report != null)
                    report.Revenge = false;
                return report != null;
            });
        }

        JsonObject GetBattleReports(Request request)
        {
            JsonArray reports = new JsonArray();
            foreach (Report report in Enumerable.Reverse(request.Player.Reports))
                reports.Add(ReportData(report));
            return new JsonObject { ["battle_reports"] = reports };
        }

        // A hunt takes neither promotion points nor items from the one hunted.
        static JsonObject ReportData(Report report)
        {
            return new JsonObject {
                ["time"] = report.Time.ToString(),
                ["data"] = new JsonObject {
                    ["user_id"] = report.UserId.ToString(), ["name"] = report.Name, ["victory"] = report.Victory,
                    ["rating"] = report.Rating, ["sp"] = 0, ["item"] = 0, ["revenge"] = report.Revenge
                }
            };
        }

        // The rivals: the server's other players, shown a few at a time; a refresh shows the next ones.
        JsonObject Rivals(Player player)
        {
            List<Player> others = Players.Values.Where(p => p != player).OrderBy(p => p.Id).ToList();
            JsonArray targets = new JsonArray();
            for (int i = 0; i < Math.Min(RivalsShown, others.Count); i++) {
                Player rival = others[(player.RivalsStart + i) % others.Count];
                targets.Add(new JsonObject {
                    ["user_id"] = rival.Id.ToString(), ["name"] = rival.Name, ["commander"] = ActiveDeck(rival).CommanderId,
                    ["gold"] = RivalGold(rival), ["sp"] = HuntingPromotion, ["rating"] = rival.TrophyRating, ["items"] = UserItems(rival)
                });
            }
            return new JsonObject { ["gold_rivals_cost"] = RivalsRefreshCost, ["hunting_targets"] = targets, ["user_data"] = UserData(player) };
        }

        JsonObject BuyRivalsRefresh(Request request)
        {
            Player player = request.Player;
            if (player.Money < RivalsRefreshCost)
                return Fail("You do not have enough Gold.");
            player.Money -= RivalsRefreshCost;
            player.RivalsStart += RivalsShown;
            return Rivals(player);
        }

        // The gold a win against this rival takes.
        static int RivalGold(Player rival)
        {
            return rival.Money / 10;
        }

        JsonObject StartArena(Request request)
        {
            request.Player.ArenaSearch = true;
            return new JsonObject { ["matchmaking_info"] = Matchmaking(request.Player, null, 0) };
        }

        // A search in progress is paired with the server's own player nearest in arena rating.
        JsonObject UpdateArena(Request request)
        {
            Player player = request.Player;
            if (!player.ArenaSearch)
                return Fail("You are not looking for an arena match.");
            player.ArenaSearch = false;
            Player opponent = Players.Values.Where(p => p.BuiltIn).OrderBy(p => Math.Abs(p.ArenaRating - player.ArenaRating)).First();
            Deck deck = ActiveDeck(opponent);
            Battle battle = StartBattle(player, new Battle { Enemy = opponent, EnemyName = opponent.Name, Arena = true },
                deck.CommanderId, DeckCards(deck));
            return new JsonObject {
                ["matchmaking_info"] = Matchmaking(player, opponent, battle.Id), ["user_data"] = UserData(player), ["battle_data"] = BattleData(battle)
            };
        }

        static JsonObject Matchmaking(Player player, Player opponent, long battleId)
        {
            return new JsonObject {
                ["user_id"] = opponent == null ? "" : opponent.Id.ToString(), ["user_rating"] = (opponent ?? player).ArenaRating,
                ["time"] = Now(), ["host_id"] = opponent == null ? 0 : player.Id, ["battle_id"] = battleId
            };
        }

        static JsonObject ArenaBattleInfo(Player player)
        {
            return new JsonObject { ["battles_fought"] = player.ArenaBattlesFought, ["battles_rewarded"] = ArenaBattlesRewarded };
        }

        // The game's own check: 3 to 16 characters, ASCII letters and digits only.
        JsonObject SetUserName(Request request)
        {
            string name = request.Text("name");
            if (name.Length < 3 || name.Length > 16 || !name.ToLower().All(c => (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9')))
                return Fail("A name has 3 to 16 letters and digits.");
            request.Player.Name = name;
            request.Player.NameChanges = 0;
            return new JsonObject { ["user_data"] = UserData(request.Player) };
        }

        static Deck ActiveDeck(Player player)
        {
            return player.Decks.Find(d => d.Id == player.ActiveDeckId) ?? player.Decks[0];
        }

        static List<int> DeckCards(Deck deck)
        {
            List<int> cards = new List<int>();
            foreach (KeyValuePair<int, int> card in deck.Cards)
                cards.AddRange(Enumerable.Repeat(card.Key, card.Value));
            return cards;
        }

        // The player's active deck against the enemy's cards, in deck order; it replaces any battle left unfinished.
        Battle StartBattle(Player player, Battle battle, int enemyCommander, List<int> enemyCards)
        {
            Deck deck = ActiveDeck(player);
            battle.Id = nextBattleId++;
            battle.Host = player;
            battle.AttackCommander = deck.CommanderId;
            battle.DefendCommander = enemyCommander;
            Enter(battle, -1);
            Enter(battle, -2);
            foreach (int card in DeckCards(deck))
                battle.AttackLibrary.Enqueue(AddCard(battle, battle.AttackDeck, card));
            foreach (int card in enemyCards)
                battle.DefendLibrary.Enqueue(AddCard(battle, battle.DefendDeck, card));
            player.Battle = battle;
            Advance(battle);
            return battle;
        }

        static int AddCard(Battle battle, JsonObject deck, int cardId)
        {
            int uid = battle.Cards.Count + 1;
            battle.Cards[uid] = cardId;
            deck[uid.ToString()] = cardId;
            return uid;
        }

        // The host's turns: it draws up to a full hand; the game waits for a choice only from a hand
        // of two or more, so a single card (or none) is played here and the turns run on.
        void Advance(Battle battle)
        {
            while (true) {
                JsonObject turn = NewTurn(battle);
                while (battle.Hand.Count < HandSize && battle.AttackLibrary.Count > 0) {
                    int uid = battle.AttackLibrary.Dequeue();
                    battle.Hand.Add(uid);
                    turn["draws"].AsArray().Add(uid);
                }
                if (battle.Hand.Count > 1 || !Play(battle, turn, battle.Hand.Count == 1 ? battle.Hand[0] : 0))
                    return;
            }
        }

        // Ends the host's turn with the card played (0: none), then plays the enemy's turn.
        // False once a commander has fallen or the turns have run out (the attacker then loses).
        bool Play(Battle battle, JsonObject turn, int uid)
        {
            if (uid != 0) {
                battle.Hand.Remove(uid);
                battle.AttackField.Add(uid);
                Enter(battle, uid);
                turn["plays"].AsArray().Add(new JsonObject { ["card_uid"] = uid, ["status"] = new JsonArray() });
            }
            if (Act(battle, turn, true)) {
                End(battle, true);
                return false;
            }
            JsonObject enemyTurn = NewTurn(battle);
            if (battle.DefendLibrary.Count > 0) {
                int card = battle.DefendLibrary.Dequeue();
                battle.DefendField.Add(card);
                Enter(battle, card);
                enemyTurn["draws"].AsArray().Add(card);
                enemyTurn["plays"].AsArray().Add(new JsonObject { ["card_uid"] = card, ["status"] = new JsonArray() });
            }
            if (Act(battle, enemyTurn, false) || battle.Turns.Count >= MaxTurns) {
                End(battle, false);
                return false;
            }
            return true;
        }

        // The card a uid stands for; -1 and -2 are the commanders.
        CardDef CardOf(Battle battle, int uid)
        {
            return Data.Cards[uid == -1 ? battle.AttackCommander : uid == -2 ? battle.DefendCommander : battle.Cards[uid]];
        }

        // A card comes onto the field (a commander at the start) with its full health and attack and its evades.
        void Enter(Battle battle, int uid)
        {
            CardDef card = CardOf(battle, uid);
            battle.Health[uid] = card.Health;
            battle.Attack[uid] = card.Attack;
            battle.Evades[uid] = card.Skill("evade");
        }

        // A side's commander, then each card on its field, uses its skills and then hits the opposing
        // commander for its attack; true once a commander has fallen. Strike and leech aim at an enemy
        // card, else the commander; heal at an own card that has lost health, rally at an own card that
        // attacks, for the turn; with all, at every one of them. The other skills act in Hit.
        bool Act(Battle battle, JsonObject turn, bool attacker)
        {
            List<int> own = attacker ? battle.AttackField : battle.DefendField, foes = attacker ? battle.DefendField : battle.AttackField;
            int foe = attacker ? -2 : -1;
            foreach (int uid in own.Prepend(attacker ? -1 : -2)) {
                foreach (SkillDef skill in CardOf(battle, uid).Skills) {
                    bool damage = skill.Id == "strike" || skill.Id == "leech";
                    List<int> targets = damage ? (foes.Count > 0 ? foes.ToList() : new List<int> { foe })
                        : skill.Id == "heal" ? own.Where(t => battle.Health[t] < CardOf(battle, t).Health).ToList()
                        : skill.Id == "rally" ? own.Where(t => battle.Attack[t] > 0).ToList() : new List<int>();
                    if (skill.All == 0)
                        targets = targets.Take(1).ToList();
                    if (damage && Hit(battle, turn, uid, skill.Id, targets, skill.X))
                        return true;
                    if (damage || targets.Count == 0)
                        continue;
                    JsonObject action = Action(turn, uid, skill.Id, targets, skill.X);
                    foreach (int target in targets) {
                        if (skill.Id == "heal")
                            battle.Health[target] = Math.Min(battle.Health[target] + skill.X, CardOf(battle, target).Health);
                        else {
                            battle.Attack[target] += skill.X;
                            action["status"].AsArray().Add(Status(target, "rally", skill.X));
                            turn["end"].AsArray().Add(Status(target, "rally", skill.X));
                        }
                    }
                }
                if (battle.Attack[uid] > 0 && Hit(battle, turn, uid, "0", new List<int> { foe }, battle.Attack[uid]))
                    return true;
            }
            // The turn's rally ends with it.
            foreach (JsonNode status in turn["end"].AsArray())
                battle.Attack[(int)status["card_uid"]] -= (int)status["value"];
            return false;
        }

        // A card deals damage with a skill or its attack ("0"). A target with evades left evades a skill;
        // armored takes its x off the damage, less the dealer's pierce; leech heals the dealer by what it
        // deals; berserk adds its x to the dealer's attack once it has dealt damage. A card brought to 0
        // is killed and leaves the field. True once a commander has fallen.
        bool Hit(Battle battle, JsonObject turn, int uid, string skillId, List<int> targets, int value)
        {
            CardDef card = CardOf(battle, uid);
            foreach (int target in targets.Where(t => skillId != "0" && battle.Evades[t] > 0).ToList()) {
                battle.Evades[target]--;
                targets.Remove(target);
                Action(turn, target, "evade", new[] { target }, CardOf(battle, target).Skill("evade"));
            }
            int pierce = card.Skill("pierce"), dealt = 0;
            List<int> armored = targets.Where(t => CardOf(battle, t).Skill("armored") > 0).ToList();
            if (pierce > 0 && armored.Count > 0)
                Action(turn, uid, "pierce", armored, pierce);
            foreach (IGrouping<int, int> hit in targets.GroupBy(t => Math.Max(0, CardOf(battle, t).Skill("armored") - pierce))) {
                int damage = Math.Max(0, value - hit.Key);
                JsonObject action = Action(turn, uid, skillId, hit, damage);
                foreach (int target in hit) {
                    if (hit.Key > 0)
                        action["block"].AsArray().Add(new JsonObject { ["card_uid"] = target, ["skill"] = "armored", ["value"] = hit.Key });
                    battle.Health[target] -= damage;
                    dealt += damage;
                    if (target > 0 && battle.Health[target] <= 0) {
                        bool attacker = battle.AttackField.Remove(target);
                        battle.DefendField.Remove(target);
                        turn["removal"][attacker ? "attack_kill" : "defend_kill"].AsArray().Add(target);
                    }
                }
                if (skillId == "leech")
                    battle.Health[uid] = Math.Min(battle.Health[uid] + damage * hit.Count(), card.Health);
            }
            if (dealt > 0 && card.Skill("berserk") > 0) {
                battle.Attack[uid] += card.Skill("berserk");
                Action(turn, uid, "berserk", new[] { uid }, card.Skill("berserk"));
            }
            return battle.Health[-1] <= 0 || battle.Health[-2] <= 0;
        }

        static JsonObject Action(JsonObject turn, int uid, string skillId, IEnumerable<int> targets, int value)
        {
            JsonObject action = new JsonObject {
                ["card_uid"] = uid, ["skill_id"] = skillId, ["targets"] = new JsonArray(targets.Select(t => (JsonNode)t).ToArray()),
                ["value"] = value, ["block"] = new JsonArray(), ["status"] = new JsonArray()
            };
            turn["actions"].AsArray().Add(action);
            return action;
        }

        static JsonObject Status(int uid, string flag, int value)
        {
            return new JsonObject { ["card_uid"] = uid, ["status_flag"] = flag, ["value"] = value };
        }

        static JsonObject NewTurn(Battle battle)
        {
            JsonObject turn = new JsonObject {
                ["begin"] = new JsonArray(), ["draws"] = new JsonArray(), ["plays"] = new JsonArray(), ["upkeep"] = new JsonArray(),
                ["actions"] = new JsonArray(), ["end"] = new JsonArray(),
                ["removal"] = new JsonObject { ["attack_kill"] = new JsonArray(), ["defend_kill"] = new JsonArray() }
            };
            battle.Turns[(battle.Turns.Count + 1).ToString()] = turn;
            return turn;
        }

        // The outcome and its one reward entry: a mission win pays the mission's gold and card and
        // records the completion; hunting moves trophy rating (a win also takes the rival's gold and
        // promotion points) and leaves the rival a report; the arena moves arena rating.
        void End(Battle battle, bool won)
        {
            Player player = battle.Host;
            battle.Won = won;
            JsonObject reward = new JsonObject {
                ["cards"] = new JsonArray(), ["gold"] = 0, ["stars"] = new JsonArray(),
                ["message"] = won ? "Victory over " + battle.EnemyName + "!" : "Defeated by " + battle.EnemyName + "."
            };
            if (battle.Mission != null) {
                if (won)
                    WinMission(battle, reward);
            }
            else if (battle.Arena) {
                int change = won ? ArenaWin : -Math.Min(ArenaLoss, player.ArenaRating);
                player.ArenaRating += change;
                player.ArenaBattlesFought++;
                if (won)
                    player.ArenaWins++;
                else
                    player.ArenaLosses++;
                reward["arena_rating"] = change;
            }
            else {
                int change = won ? Math.Max(5, 20 + (battle.Enemy.TrophyRating - player.TrophyRating) / 20) : -Math.Min(10, player.TrophyRating);
                // The one hunted gains what the hunter loses, and loses what it wins, down to 0.
                int enemyChange = Math.Max(-change, -battle.Enemy.TrophyRating);
                player.TrophyRating += change;
                battle.Enemy.TrophyRating += enemyChange;
                reward["trophy_rating"] = change;
                if (won) {
                    int gold = RivalGold(battle.Enemy);
                    player.Money += gold;
                    player.PromotionPoints += HuntingPromotion;
                    player.HuntingWins++;
                    reward["gold"] = gold;
                    reward["sp"] = HuntingPromotion;
                }
                battle.Enemy.Reports.Add(new Report {
                    Time = Now(), UserId = player.Id, Name = player.Name, Victory = !won, Rating = enemyChange, Revenge = true
                });
            }
            battle.Rewards = reward;
            Progress(player, 2);
        }

        // Stars as the game counts them: the highest star achieved marks star 2 from 2 up, star 3 at 3.
        void WinMission(Battle battle, JsonObject reward)
        {
            Player player = battle.Host;
            MissionDef mission = battle.Mission;
            player.Money += mission.Gold;
            reward["gold"] = mission.Gold;
            if (mission.CardReward > 0) {
                Give(player, mission.CardReward);
                reward["cards"] = new JsonArray(mission.CardReward);
            }
            int highest = 1;
            JsonArray stars = new JsonArray(new JsonObject { ["star"] = 1, ["achieved"] = true });
            foreach (int[] star in missionStars[mission.Id]) {
                bool achieved = star[1] == 1 ? battle.Turns.Count <= star[2] : battle.Health[-1] >= star[2];
                if (achieved)
                    highest = Math.Max(highest, star[0]);
                stars.Add(new JsonObject { ["star"] = star[0], ["achieved"] = achieved });
            }
            reward["stars"] = stars;

            MissionCompletion done;
            if (!player.Missions.TryGetValue(mission.Id, out done))
                player.Missions[mission.Id] = done = new MissionCompletion();
            done.Number++;
            done.Level = Math.Min(done.Level + 1, 10);
            done.Star1 = 1;
            done.Star2 = Math.Max(done.Star2, highest > 1 ? 1 : 0);
            done.Star3 = Math.Max(done.Star3, highest > 2 ? 1 : 0);
            Progress(player, 4);
        }

        JsonObject BattleData(Battle battle)
        {
            JsonObject cardMap = new JsonObject();
            foreach (KeyValuePair<int, int> card in battle.Cards)
                cardMap[card.Key.ToString()] = card.Value;
            JsonObject data = new JsonObject {
                ["battle_id"] = battle.Id, ["host_id"] = battle.Host.Id, ["host_is_attacker"] = true,
                ["attack_commander"] = battle.AttackCommander, ["defend_commander"] = battle.DefendCommander,
                ["attack_deck"] = battle.AttackDeck.DeepClone(), ["defend_deck"] = battle.DefendDeck.DeepClone(), ["card_map"] = cardMap,
                ["enemy_size"] = battle.DefendDeck.Count, ["enemy_name"] = battle.EnemyName, ["enemy_id"] = battle.Enemy == null ? 0 : battle.Enemy.Id,
                ["turn"] = battle.Turns.DeepClone()
            };
            if (battle.Won != null) {
                data["winner"] = battle.Won.Value;
                data["rewards"] = new JsonArray(battle.Rewards.DeepClone());
            }
            return data;
        }
    }

    // One battle, kept by its host (the signed-in player, always the attacker) until the next one.
    public class Battle
    {
        public long Id;
        public Player Host;
        // The mission fought, or the rival (hunting, revenge) or opponent (Arena) fought.
        public MissionDef Mission;
        public Player Enemy;
        public bool Arena;
        public string EnemyName;
        public int AttackCommander, DefendCommander;
        // uid -> card id, for both sides, and each side's deck as the game reads it.
        public Dictionary<int, int> Cards = new Dictionary<int, int>();
        public JsonObject AttackDeck = new JsonObject(), DefendDeck = new JsonObject();
        // Cards not yet drawn, the host's hand, and the cards on each side's field, by uid.
        public Queue<int> AttackLibrary = new Queue<int>(), DefendLibrary = new Queue<int>();
        public List<int> Hand = new List<int>(), AttackField = new List<int>(), DefendField = new List<int>();
        // Each card's health, attack and evades left on the field, by uid (the commanders too).
        public Dictionary<int, int> Health = new Dictionary<int, int>(), Attack = new Dictionary<int, int>(), Evades = new Dictionary<int, int>();
        // The turn log, {"1":{...},"2":{...}}; the attacker has the odd turns.
        public JsonObject Turns = new JsonObject();
        // From the host's side; null while the battle goes on.
        public bool? Won;
        public JsonObject Rewards;
    }

    // A battle another player started against this one, and the trophies it moved for this one.
    public class Report
    {
        public long Time;
        public int UserId, Rating;
        public string Name;
        public bool Victory, Revenge;
        // Sent in latest_reports already.
        public bool Announced;
    }

    public partial class Player
    {
        public Battle Battle;
        public List<Report> Reports = new List<Report>();
        // Where the shown rivals start among the other players, and whether an arena search is on.
        public int RivalsStart;
        public bool ArenaSearch;
    }
}
