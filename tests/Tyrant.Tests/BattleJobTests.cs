using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using Example;
using Tyrant.Utils;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Tyrant.Tests
{
    // The battle jobs as their screens drive them: MissionDetailPopup, RivalBox, ReportBox,
    // ArenaController, MatchmakingPopup and PlayerNamePopup set up Managers.Combat, and
    // BattleUIController starts the battle, plays the chosen cards and listens for the outcome.
    public class BattleJobTests
    {
        // Records what the game broadcasts under one event name while a test runs.
        sealed class Heard<T> : IDisposable
        {
            readonly string name;
            readonly Callback<T> add;
            public readonly List<T> Values = new List<T>();

            public Heard(string name)
            {
                this.name = name;
                add = Values.Add;
                Messenger<T>.AddListener(name, add);
            }

            public T Last { get { return Values[Values.Count - 1]; } }

            public void Dispose()
            {
                Messenger<T>.RemoveListener(name, add);
            }
        }

        static T Next<T>(TestGame game, Heard<T> heard, Action act)
        {
            int count = heard.Values.Count;
            act();
            Assert.True(game.RunUntil(() => heard.Values.Count > count));
            return heard.Last;
        }

        static ServiceCombatData StartCombat(TestGame game, Heard<ServiceCombatData> started)
        {
            return Next(game, started, Managers.Combat.StartCombat);
        }

        // MissionDetailPopup.BattleButtonTapped, then the battle screen's start.
        static ServiceCombatData StartMission(TestGame game, Heard<ServiceCombatData> started, int missionId)
        {
            Managers.Combat.CombatType = TCombatType.Mission;
            Managers.Player.CurrentMission = Managers.Mission.MissionByID(missionId);
            return StartCombat(game, started);
        }

        // The player's hand: the cards drawn on its turns (it attacks, so the odd ones) not yet played.
        static List<int> Hand(ServiceCombatData battle)
        {
            List<int> hand = new List<int>();
            for (int i = 0; i < battle.Turns.Count; i += 2) {
                hand.AddRange(battle.Turns[i].Draws.Select(d => d.CardUID));
                foreach (ServiceCombatPlayData play in battle.Turns[i].Plays)
                    hand.Remove(play.CardUID);
            }
            return hand;
        }

        // Plays the strongest card in hand, as the hand popup sends it, until the battle ends.
        static ServiceCombatData PlayOut(TestGame game, ServiceCombatData battle)
        {
            using (Heard<ServiceCombatData> updated = new Heard<ServiceCombatData>("COMBAT_UPDATED")) {
                while (!battle.HasOutcome) {
                    int uid = Hand(battle).OrderByDescending(u => Managers.Card.GetCardByID(battle.CardMap.Single(c => c.CardUID == u).CardID).Attack).First();
                    int turns = battle.Turns.Count;
                    battle = Next(game, updated, () => Managers.Combat.PlayCard(uid, false));
                    Assert.True(battle.Turns.Count > turns);
                }
            }
            return battle;
        }

        // The gold of the achievements a battle completed, which the server pays with it.
        static int AchievementGold(Heard<List<DataObject>> completed)
        {
            return completed.Values.SelectMany(list => list).Cast<ServiceAchievementData>().Sum(a => a.gold);
        }

        // Another player's game, speaking to the server directly.
        static JsonObject Call(TestGame game, string name, string form)
        {
            using (HttpClient http = new HttpClient()) {
                HttpResponseMessage reply = http.PostAsync(game.Server.Url + "api/" + name,
                    new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
                return JsonNode.Parse(reply.Content.ReadAsStringAsync().Result).AsObject();
            }
        }

        [Fact]
        public void MissionBattlePlayedCardByCardIsWonAndRecorded()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<ServiceCombatData> started = new Heard<ServiceCombatData>("COMBAT_STARTED"))
            using (Heard<List<DataObject>> achievements = new Heard<List<DataObject>>("ACHIEVEMENTS_COMPLETED")) {
                int gold = Managers.Player.Gold, cards = Managers.Deck.GetNumInInventory(20);

                ServiceCombatData battle = StartMission(game, started, 1);
                Assert.Equal(Managers.Authentication.UserID, battle.HostID.ToString());
                Assert.Equal(battle.BattleID, Managers.Combat.BattleID);
                Assert.Equal(1011, battle.DefendCommanderID);
                Assert.Equal(18, Managers.Player.Energy);
                Assert.Equal(3, Hand(battle).Count);

                battle = PlayOut(game, battle);
                Assert.True(battle.IsWinner);
                ServiceRewardData reward = battle.Rewards.Single();
                Assert.Equal(30, reward.Gold);
                Assert.Equal(new[] { 20 }, reward.Cards);
                Assert.Equal("Victory over Warlord Krag!", reward.Message);
                Assert.Equal(new[] { 1, 2, 3 }, reward.Stars.Select(s => s.Star));
                Assert.True(reward.Stars[0].Achieved);
                Assert.Equal(gold + reward.Gold + AchievementGold(achievements), Managers.Player.Gold);
                Assert.Equal(cards + 1, Managers.Deck.GetNumInInventory(20));

                Assert.False(Managers.Player.HasCompletedMission(1));
                Managers.Initialization.ForceRefresh();
                Assert.True(game.RunUntil(() => Managers.Player.HasCompletedMission(1)));
                Assert.Equal(1, Managers.Player.GetMissionCompletion(1).Completions);
            }
        }

        [Fact]
        public void ForfeitedMissionIsLostAndNotRecorded()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<ServiceCombatData> started = new Heard<ServiceCombatData>("COMBAT_STARTED"))
            using (Heard<ServiceCombatData> updated = new Heard<ServiceCombatData>("COMBAT_UPDATED")) {
                StartMission(game, started, 1);
                ServiceCombatData battle = Next(game, updated, Managers.Combat.ForfeitBattle);

                Assert.True(battle.HasOutcome);
                Assert.True(battle.IsLoser);
                Assert.Equal("Defeated by Warlord Krag.", battle.Rewards.Single().Message);
                Assert.Equal(0, battle.Rewards[0].Gold);
                Assert.Same(battle, Managers.Combat.LastCombatData);
                Assert.False(game.ServerPlayer.Battle.Won.Value);
                Assert.False(game.ServerPlayer.Missions.ContainsKey(1));
            }
        }

        [Fact]
        public void MissionWithTooLittleEnergyGivesTheServersError()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<string> error = new Heard<string>("COMBAT_ERROR")) {
                game.ServerPlayer.Energy = 1;
                game.ServerPlayer.EnergyTime = GameServer.Now();

                Assert.Equal("You need 2 energy for this mission.", Next(game, error, () => {
                    Managers.Combat.CombatType = TCombatType.Mission;
                    Managers.Player.CurrentMission = Managers.Mission.MissionByID(1);
                    Managers.Combat.StartCombat();
                }));
                Assert.Null(game.ServerPlayer.Battle);
                Assert.Equal(1, game.ServerPlayer.Energy);
            }
        }

        [Fact]
        public void HuntingWinMovesTrophyRatingAndPromotionPoints()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<GetRivalsResponse> rivals = new Heard<GetRivalsResponse>("HUNTING_RIVALS_UPDATED"))
            using (Heard<ServiceCombatData> started = new Heard<ServiceCombatData>("COMBAT_STARTED"))
            using (Heard<List<DataObject>> achievements = new Heard<List<DataObject>>("ACHIEVEMENTS_COMPLETED")) {
                game.ServerPlayer.ActiveDeckId = 2; // the starting deck that can beat this rival
                int gold = Managers.Player.Gold, rating = Managers.Player.TrophyRating, points = Managers.Player.PromotionPoints;
                ServiceRivalData rival = Next(game, rivals, Managers.Stats.GetRivalsData).rivals
                    .Cast<ServiceRivalData>().Single(r => r.name == "Sergeant Hale");

                // RivalBox.confirmBattle
                Managers.Combat.CombatType = TCombatType.Hunting;
                Managers.Combat.targetID = rival.user_id;
                Managers.Combat.timestamp = string.Empty;
                ServiceCombatData battle = StartCombat(game, started);
                Assert.Equal(rival.name, battle.EnemyName);
                Assert.Equal(rival.commander, battle.DefendCommanderID);
                Assert.Equal(9, Managers.Player.Stamina);

                battle = PlayOut(game, battle);
                Assert.True(battle.IsWinner);
                ServiceRewardData reward = battle.Rewards.Single();
                Assert.True(reward.TrophyRating > 0);
                Assert.Equal(rival.gold, reward.Gold);
                Assert.Equal(rival.sp, reward.SP);
                Assert.Equal(rating + reward.TrophyRating, Managers.Player.TrophyRating);
                Assert.Equal(points + reward.SP, Managers.Player.PromotionPoints);
                Assert.Equal(gold + reward.Gold + AchievementGold(achievements), Managers.Player.Gold);
                Assert.Equal(1, Managers.Player.HuntingWins);
            }
        }

        [Fact]
        public void RivalsRefreshSpendsGoldForOtherRivals()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<GetRivalsResponse> rivals = new Heard<GetRivalsResponse>("HUNTING_RIVALS_UPDATED")) {
                int gold = Managers.Player.Gold;
                List<string> shown = Next(game, rivals, Managers.Stats.GetRivalsData).rivals.Cast<ServiceRivalData>().Select(r => r.user_id).ToList();

                List<string> refreshed = Next(game, rivals, Managers.Store.BuyRivalsRefresh).rivals.Cast<ServiceRivalData>().Select(r => r.user_id).ToList();
                Assert.Equal(shown.Count, refreshed.Count);
                Assert.NotEqual(shown, refreshed);
                Assert.Equal(50, Managers.Store.rivalsRefreshCost);
                Assert.Equal(gold - Managers.Store.rivalsRefreshCost, Managers.Player.Gold);
            }
        }

        [Fact]
        public void RivalsRefreshWithoutTheGoldIsRefusedOnTheClient()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<GetRivalsResponse> rivals = new Heard<GetRivalsResponse>("HUNTING_RIVALS_UPDATED")) {
                game.ServerPlayer.Money = 10;
                Next(game, rivals, Managers.Stats.GetRivalsData);
                Assert.Equal(10, Managers.Player.Gold);

                Managers.Store.BuyRivalsRefresh();
                Assert.False(game.RunUntil(() => rivals.Values.Count > 1, 1f));
                Assert.Equal(10, game.ServerPlayer.Money);
                Assert.Equal(0, game.ServerPlayer.RivalsStart);
            }
        }

        [Fact]
        public void RevengeBattleStartsFromAReportOnce()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<GetReportsResponse> reports = new Heard<GetReportsResponse>("BATTLE_REPORTS_UPDATED"))
            using (Heard<ServiceCombatData> started = new Heard<ServiceCombatData>("COMBAT_STARTED"))
            using (Heard<string> error = new Heard<string>("COMBAT_ERROR")) {
                // Another player hunts this one and retreats.
                JsonObject other = Call(game, "getUserAccount", "udid=other-device");
                string credentials = "user_id=" + other["new_user"] + "&password=" + other["new_password"];
                Assert.True((bool)Call(game, "startHuntingBattle", credentials + "&target_user_id=" + Managers.Authentication.UserID)["result"]);
                Assert.True((bool)Call(game, "forfeitBattle", credentials + "&host_id=0&battle_id=0")["result"]);

                ServiceReportData report = (ServiceReportData)Next(game, reports, Managers.Stats.GetReportsData).reports.Single();
                Assert.Equal((string)other["new_user"], report.user_id);
                Assert.Equal((string)other["new_name"], report.name);
                Assert.True(report.victory);
                Assert.True(report.revenge);

                // ReportBox.confirmBattle
                Managers.Combat.CombatType = TCombatType.Hunting;
                Managers.Combat.targetID = report.user_id;
                Managers.Combat.timestamp = report.time;
                ServiceCombatData battle = StartCombat(game, started);
                Assert.Equal(report.name, battle.EnemyName);
                Assert.False(game.ServerPlayer.Reports.Single().Revenge);

                Assert.Equal("There is no revenge to take for that report.", Next(game, error, Managers.Combat.StartCombat));
            }
        }

        [Fact]
        public void ArenaSearchIsCancelledThenMatchedAndFought()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<StartArenaResponse> arenaStarted = new Heard<StartArenaResponse>("ARENA_STARTED"))
            using (Heard<UpdateArenaResponse> arenaUpdated = new Heard<UpdateArenaResponse>("ARENA_UPDATED"))
            using (Heard<CancelArenaResponse> canceled = new Heard<CancelArenaResponse>("ARENA_CANCELED"))
            using (Heard<ServiceCombatData> started = new Heard<ServiceCombatData>("COMBAT_STARTED")) {
                // ArenaController.BattleTapped, then MatchmakingPopup.CancelTapped: the next poll finds no search.
                Assert.False(Next(game, arenaStarted, Managers.Combat.StartArena).MatchmakingData.MatchFound);
                Assert.True(Next(game, canceled, Managers.Combat.CancelArena).Response.Result);
                Assert.False(Next(game, arenaUpdated, Managers.Combat.UpdateArena).Response.Result);

                // A new search is matched on the next poll, and the battle screen fetches the battle.
                Next(game, arenaStarted, Managers.Combat.StartArena);
                ServiceMatchmakingData match = Next(game, arenaUpdated, Managers.Combat.UpdateArena).MatchmakingData;
                Assert.True(match.MatchFound);
                Assert.Equal(TCombatType.Arena, Managers.Combat.CombatType);
                StandInServer.Player opponent = game.Server.FindPlayer(match.UserID);
                Assert.True(opponent.BuiltIn);

                ServiceCombatData battle = StartCombat(game, started);
                Assert.Equal(match.BattleID, battle.BattleID);
                Assert.Equal(opponent.Name, battle.EnemyName);
                int rating = Managers.Player.ArenaRating;
                battle = PlayOut(game, battle);
                Assert.Equal(rating + battle.Rewards.Single().ArenaRating, Managers.Player.ArenaRating);
                Assert.Equal(1, Managers.Player.ArenaBattles);

                Managers.Combat.GetArenaData();
                Assert.True(game.RunUntil(() => Managers.Player.BattlesFought == 1));
            }
        }

        [Fact]
        public void PlayerNameIsCheckedAndSet()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<string> failed = new Heard<string>("SET_PLAYER_NAME_FAILED")) {
                int succeeded = 0;
                Callback success = () => succeeded++;
                Messenger.AddListener("SET_PLAYER_NAME_SUCCESS", success);
                try {
                    Assert.Equal(1, Managers.Player.NameChanges); // the Arena asks for a name
                    Assert.Equal("A name has 3 to 16 letters and digits.", Next(game, failed, () => Managers.Combat.SetPlayerName("Ace!")));

                    Managers.Combat.SetPlayerName("Vanguard7");
                    Assert.True(game.RunUntil(() => succeeded == 1));
                    Assert.Equal("Vanguard7", Managers.Player.PlayerName);
                    Assert.Equal(0, Managers.Player.NameChanges);
                    Assert.Equal("Vanguard7", game.ServerPlayer.Name);
                }
                finally {
                    Messenger.RemoveListener("SET_PLAYER_NAME_SUCCESS", success);
                }
            }
        }

        // The game restarts during a battle: the start goes to the battle screen in Resume, which
        // asks for battle 0,0 (the ids are not known after a restart) and plays on with them.
        [Fact]
        public void UnfinishedBattleIsResumedAfterARestart()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<ServiceCombatData> started = new Heard<ServiceCombatData>("COMBAT_STARTED")) {
                ServiceCombatData battle = StartMission(game, started, 1);

                IEnumerator shutdown = Managers.ShutdownManagers();
                while (shutdown.MoveNext()) {
                }
                EngineLoop.Reset();
                GameStart.Start(game.Server.Url);
                Assert.True(game.RunUntil(() => Managers.IsReady));
                Assert.True(Managers.Initialization.LastResponse.battleToResume);
                Assert.Equal(TCombatType.Resume, Managers.Combat.CombatType);

                ServiceCombatData resumed = StartCombat(game, started);
                Assert.Equal(0, Managers.Combat.BattleID);
                Assert.Equal(battle.BattleID, resumed.BattleID);
                Assert.Equal(battle.Turns.Count, resumed.Turns.Count);
                Assert.Equal(Hand(battle), Hand(resumed));

                PlayOut(game, resumed);
                Assert.NotNull(game.ServerPlayer.Battle.Won);
            }
        }
    }
}
