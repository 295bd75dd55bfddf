using System;
using System.Linq;
using System.Text.Json.Nodes;
using StandInServer;
using UnityEngine;
using Xunit;
using static Tyrant.Tests.ScreenParts;

namespace Tyrant.Tests
{
    // The battle jobs as the player runs them: the mission detail popup, a rival's or a report's
    // box and the arena's panel go to the battle screen, where cards are played from the hand
    // popup until the outcome popup, whose OK goes back to the screen the battle came from.
    public class BattleJobTests
    {
        // The battle screen's scene, built once the game has loaded its level: the controller with
        // its two areas (their unit panels' and hand popup's card slots) and popups, each other
        // field given a blank part.
        static BattleUIController BattleScreen(TestGame game)
        {
            Assert.True(game.RunUntil(() => Application.loadedLevelName == "BattleScreen"));
            BattleUIController battle = Place<BattleUIController>(null, c => {
                c.PlayerPanel = Area<CombatPlayerPanel>(c.transform);
                c.EnemyPanel = Area<CombatEnemyPanel>(c.transform);
                c.OutcomePopup = Place<CombatOutcomePopup>(c.transform, p => p.Rewards = Place<RewardDisplay>(p.transform));
            });
            EngineLoop.Step(); // the parts' Start, which closes the hand and the popups
            return battle;
        }

        static T Area<T>(Transform parent) where T : CombatArea
        {
            return Place<T>(parent, a => {
                a.FieldUnit = Place<CombatUnitPanel>(a.transform, u => u.CardSlots = Cards(u.transform, 6));
                a.BaseUnit = Place<CombatUnitPanel>(a.transform, u => u.CardSlots = Cards(u.transform, 6));
                a.HandPopup = Place<CombatHandPopup>(a.transform, h => {
                    h.gameObject.AddComponent<tk2dCameraAnchor>();
                    h.CardSlots = Cards(h.transform, 3);
                });
            });
        }

        static CombatCard[] Cards(Transform parent, int count)
        {
            return Enumerable.Range(0, count).Select(i => Place<CombatCard>(parent)).ToArray();
        }

        // The mission map's button and the mission's detail popup, whose Battle button goes to the
        // battle screen.
        static BattleUIController FromMission(TestGame game, int missionId)
        {
            MissionDetailPopup detail = Place<MissionDetailPopup>();
            Place<MissionButton>(null, b => b.DestMission = Managers.Mission.MissionByID(missionId)).MissionButtonTapped();
            detail.BattleButtonTapped();
            return BattleScreen(game);
        }

        // The hunting screen, once loaded: its controller with the rivals' and reports' lists. It
        // returns once the screen has faded in, when its buttons may go to another screen.
        static HuntingController Hunting(TestGame game)
        {
            Assert.True(game.RunUntil(() => Application.loadedLevelName == "HuntingScreen"));
            HuntingController hunting = Place<HuntingController>(null, h => {
                h.rivalsList = Place<RivalsList>(h.transform, l => l.gridElement = Place<RivalBox>(l.transform, b => b.gameObject.AddComponent<TutorialElement>()));
                h.reportsList = Place<ReportsList>(h.transform, l => l.gridElement = Place<ReportBox>(l.transform));
            });
            EngineLoop.Step(); // its Start, which opens the rivals' tab
            Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Hunting)); // the fade in is over
            return hunting;
        }

        // The arena's panel on the hunting screen, once loaded, with its popups and the battle info
        // they refresh.
        static ArenaController Arena(TestGame game)
        {
            Assert.True(game.RunUntil(() => Application.loadedLevelName == "HuntingScreen"));
            BattleInfoPanel info = Place<BattleInfoPanel>();
            return Place<ArenaController>(null, a => a.SelectPlayerName = Place<PlayerNamePopup>(a.transform, p => {
                p.BattleInfo = info;
                p.InvalidMessage = "Use 3 to 16 letters and digits.";
            }));
        }

        // A player who skips the tutorial from its welcome message.
        static void PastTheTutorial(TestGame game)
        {
            TutorialMessage message = (TutorialMessage)UnityEngine.Object.FindObjectOfType(typeof(TutorialMessage));
            message.SkipTutorialTapped();
            ((TutorialConfirmDisable)UnityEngine.Object.FindObjectOfType(typeof(TutorialConfirmDisable))).YesTapped();
            Assert.True(game.RunUntil(() => !Managers.Tutorial.InTutorial && game.ServerPlayer.Flags["tutorial"] == -1));
        }

        // The mission's banter popup, closed with its OK once it shows.
        static BattleUIController PastBanter(TestGame game, BattleUIController battle)
        {
            Assert.True(game.RunUntil(() => Shown(battle.BanterPopup)));
            battle.BanterPopup.OKButtonTapped();
            return battle;
        }

        // A popup the screen manager shows: it anchors it to the camera, and unanchors it to hide it.
        static bool Shown(Popup popup)
        {
            tk2dCameraAnchor anchor = popup.GetComponent<tk2dCameraAnchor>();
            return anchor != null && anchor.enabled;
        }

        // The hand popup stands open in front of the field, closed behind it (z 1000).
        static bool Open(CombatHandPopup hand)
        {
            return hand.transform.position.z < 1000;
        }

        // The info popup (ScreenManager.Say) showing the message.
        static Popup Said(TestGame game, string message)
        {
            Popup said = null;
            Assert.True(game.RunUntil(() => (said = UnityEngine.Object.FindObjectsOfType(typeof(Popup)).Cast<Popup>()
                .FirstOrDefault(p => p.DetailText == message && Shown(p))) != null));
            return said;
        }

        // The cards the hand popup shows once it opens.
        static int[] Hand(TestGame game, BattleUIController battle)
        {
            CombatHandPopup hand = battle.PlayerPanel.HandPopup;
            Assert.True(game.RunUntil(() => Open(hand)));
            return hand.CardSlots.Where(c => c.gameObject.activeSelf).Select(c => c.UniqueID).OrderBy(uid => uid).ToArray();
        }

        // Each time the hand popup opens, plays the strongest card it shows, until the outcome
        // popup opens.
        static CombatOutcomePopup Fight(TestGame game, BattleUIController battle)
        {
            CombatHandPopup hand = battle.PlayerPanel.HandPopup;
            while (true) {
                Assert.True(game.RunUntil(() => Open(hand) || Shown(battle.OutcomePopup)));
                if (!Open(hand))
                    return battle.OutcomePopup;
                CombatCard card = hand.CardSlots.Where(c => c.gameObject.activeSelf).OrderByDescending(c => c.CardData.Attack).First();
                hand.OnChooseHandCard(card.UniqueID, card.transform.position);
            }
        }

        // The surrender button and the surrender popup's OK.
        static CombatOutcomePopup Surrender(TestGame game, BattleUIController battle)
        {
            Assert.True(game.RunUntil(() => Open(battle.PlayerPanel.HandPopup)));
            battle.SurrenderTapped();
            battle.SurrenderPopup.OKButtonTapped();
            Assert.True(game.RunUntil(() => Shown(battle.OutcomePopup)));
            return battle.OutcomePopup;
        }

        // What an outcome of a battle that is not a mission shows: no "Do again", no stars.
        static void NoMission(CombatOutcomePopup outcome)
        {
            Assert.False(outcome.DoAgainButton.gameObject.activeSelf);
            Assert.False(outcome.OneStar.gameObject.activeSelf);
            Assert.False(outcome.LevelLabel.gameObject.activeSelf);
        }

        // The outcome's OK, then the popups of the achievements the battle completed (each battle
        // here is the player's first) closed: the game goes back to the screen.
        static void Confirm(TestGame game, CombatOutcomePopup outcome, TScreen screen)
        {
            outcome.OKButtonTapped();
            AchievementPopup shown;
            while ((shown = UnityEngine.Object.FindObjectsOfType(typeof(AchievementPopup)).Cast<AchievementPopup>().FirstOrDefault(Shown)) != null)
                shown.CloseButtonTapped();
            Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == screen));
        }

        // The popup's text box opens the keyboard on its text; the keyboard's done submits it.
        static void Type(PlayerNamePopup popup, string name)
        {
            popup.PlayerNameSlot.text = name;
            popup.TextboxTapped();
            popup.OKTapped();
        }

        // The tutorial's first mission, from the map, played card by card from the hand popup; the
        // server already holds an entry for it, not yet won.
        [Fact]
        public void MissionBattlePlayedCardByCardIsWonAndRecorded()
        {
            using (TestGame game = TestGame.Boot()) {
                int cards = Managers.Deck.GetNumInInventory(20);
                game.ServerPlayer.Missions[1] = new MissionCompletion();
                InitResponse last = Managers.Initialization.LastResponse;
                Managers.Initialization.ForceRefresh();
                Assert.True(game.RunUntil(() => Managers.Initialization.LastResponse != last));
                ((TutorialMessage)UnityEngine.Object.FindObjectOfType(typeof(TutorialMessage))).OKTapped();
                BattleUIController battle = PastBanter(game, FromMission(game, 1));
                Assert.Equal(18, game.ServerPlayer.Energy);

                CombatOutcomePopup outcome = Fight(game, battle);
                // A card's skill as the server's battle log has it: the enemy card it strikes shows
                // the health that the strikes left.
                JsonObject[] strikes = game.ServerPlayer.Battle.Turns.Select(turn => turn.Value["actions"].AsArray())
                    .SelectMany(actions => actions).Select(a => a.AsObject()).Where(a => (string)a["skill_id"] == "strike").ToArray();
                int struck = (int)strikes.First()["targets"][0];
                CombatCard target = battle.EnemyPanel.FieldUnit.CardSlots.Single(c => c.UniqueID == struck);
                Assert.Equal(target.CardData.Health - strikes.Where(a => (int)a["targets"][0] == struck).Sum(a => (int)a["value"]), target.Health);
                // The cards on the player's field show their timer overlay.
                Assert.Contains(battle.PlayerPanel.FieldUnit.CardSlots, c => c.IsActive && c.cardOverlay.gameObject.activeSelf);
                Assert.Equal("30", outcome.Rewards.GoldTextSlot.text);
                Assert.Equal(20, outcome.Rewards.CardSlot.CardID);
                Assert.Equal("Level 1", outcome.LevelLabel.text);
                Assert.Equal(game.ServerPlayer.Money, Managers.Player.Gold);
                Assert.Equal(cards + 1, Managers.Deck.GetNumInInventory(20));
                Assert.True(Managers.Player.HasCompletedMission(1));
                Assert.Equal(1, game.ServerPlayer.Missions[1].Number);
                Confirm(game, outcome, TScreen.Mission);
            }
        }

        [Fact]
        public void ForfeitedMissionIsLostAndNotRecorded()
        {
            using (TestGame game = TestGame.Boot()) {
                PastTheTutorial(game);
                CombatOutcomePopup outcome = Surrender(game, PastBanter(game, FromMission(game, 1)));

                Assert.Equal("Defeated by Warlord Krag.", outcome.BattleMessageLabel.text);
                Assert.Equal("2", outcome.DoAgainLabel.text);
                Assert.True(outcome.DoAgainButton.gameObject.activeSelf);
                Assert.False(game.ServerPlayer.Battle.Won.Value);
                Assert.False(game.ServerPlayer.Missions.ContainsKey(1));
                Assert.False(Managers.Player.HasCompletedMission(1));
                Confirm(game, outcome, TScreen.Mission);
            }
        }

        // The player's tenth battle (here surrendered) completes "Veteran", whose reward is a card:
        // the outcome's OK is held by its popup, shown once with the card, until the popup is
        // closed; the nav bar's achievements then show the first one still open.
        [Fact]
        public void TenthBattleCompletesAnAchievementShownOnceWithItsCard()
        {
            using (TestGame game = TestGame.Boot()) {
                PastTheTutorial(game);
                game.ServerPlayer.Progress[2] = 9;
                CombatOutcomePopup outcome = Surrender(game, PastBanter(game, FromMission(game, 1)));

                outcome.OKButtonTapped();
                AchievementPopup[] shown = null;
                Assert.True(game.RunUntil(() => (shown = UnityEngine.Object.FindObjectsOfType(typeof(AchievementPopup)).Cast<AchievementPopup>().Where(Shown).ToArray()).Length > 0));
                Assert.Equal("Veteran", Assert.Single(shown).NameLabel.text);
                Assert.Equal(40, shown[0].CardReward.CardID);
                Assert.True(shown[0].CardReward.gameObject.activeSelf);
                Assert.Equal(TScreen.Battle, Managers.ScreenMgr.CurrentScreen);
                shown[0].CloseButtonTapped();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Mission));
                Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType(typeof(AchievementPopup)).Cast<AchievementPopup>(), Shown);
                Assert.False(Managers.Achievement.HasCompleted);

                NavBar nav = Managers.ScreenMgr.MainNav;
                nav.AchievementTapped();
                Assert.Equal("Into the Field", nav.AchievementPopup.NameLabel.text);
            }
        }

        // The game's energy passes the popup's check; the server's, spent elsewhere, does not.
        [Fact]
        public void MissionWithTooLittleEnergyGivesTheServersError()
        {
            using (TestGame game = TestGame.Boot()) {
                game.ServerPlayer.Energy = 1;
                game.ServerPlayer.EnergyTime = GameServer.Now();
                FromMission(game, 1);

                Said(game, "You need 2 energy for this mission.").CloseButtonTapped();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Mission));
                Assert.Null(game.ServerPlayer.Battle);
                Assert.Equal(1, game.ServerPlayer.Energy);
            }
        }

        [Fact]
        public void HuntingWinMovesTrophyRatingAndPromotionPoints()
        {
            using (TestGame game = TestGame.Boot()) {
                PastTheTutorial(game);
                game.ServerPlayer.ActiveDeckId = 2; // the starting deck that can beat this rival
                int rating = Managers.Player.TrophyRating, points = Managers.Player.PromotionPoints;
                Managers.ScreenMgr.MainNav.HuntingTapped();
                HuntingController hunting = Hunting(game);
                RivalBox rival = null;
                Assert.True(game.RunUntil(() => (rival = hunting.rivalsList.GetComponentsInChildren<RivalBox>()
                    .FirstOrDefault(b => b.nameLabel.text == "Sergeant Hale")) != null));
                string gold = rival.goldText.text;
                rival.OnTapped();

                BattleUIController battle = BattleScreen(game);
                Assert.True(game.RunUntil(() => battle.EnemyPanel.PlayerName == "Sergeant Hale"));
                Assert.Equal(9, game.ServerPlayer.Stamina);
                CombatOutcomePopup outcome = Fight(game, battle);
                NoMission(outcome);
                Assert.Equal("Victory over Sergeant Hale!", outcome.BattleMessageLabel.text);
                Assert.Equal(gold, outcome.Rewards.GoldTextSlot.text);
                Assert.Equal("+1", outcome.Rewards.SPTextSlot.text);
                Assert.Equal("+" + (Managers.Player.TrophyRating - rating), outcome.Rewards.TrophyTextSlot.text);
                Assert.True(Managers.Player.TrophyRating > rating);
                Assert.Equal(points + 1, Managers.Player.PromotionPoints);
                Assert.Equal(1, Managers.Player.HuntingWins);
                Confirm(game, outcome, TScreen.Hunting);
            }
        }

        // The refresh bar's button shows other rivals for gold; without the gold the game refuses.
        [Fact]
        public void RivalsRefreshSpendsGoldForOtherRivals()
        {
            using (TestGame game = TestGame.Boot()) {
                PastTheTutorial(game);
                int gold = Managers.Player.Gold;
                Managers.ScreenMgr.MainNav.HuntingTapped();
                HuntingController hunting = Hunting(game);
                Func<string[]> shown = () => hunting.rivalsList.GetComponentsInChildren<RivalBox>().Select(b => b.nameLabel.text).ToArray();
                Assert.True(game.RunUntil(() => shown().Length == 3));
                string[] before = shown();

                hunting.refreshBar.onBuyRefresh();
                Assert.True(game.RunUntil(() => !shown().SequenceEqual(before)));
                Assert.Equal("50", hunting.refreshBar.costLabel.text);
                Assert.Equal(gold - 50, Managers.Player.Gold);

                game.ServerPlayer.Money = 10;
                Managers.Initialization.ForceRefresh();
                Assert.True(game.RunUntil(() => Managers.Player.Gold == 10));
                hunting.refreshBar.onBuyRefresh();
                Said(game, "You do not have enough Gold.");
                Assert.Equal(10, game.ServerPlayer.Money);
            }
        }

        // Another player hunts this one and retreats; the report offers revenge once.
        [Fact]
        public void RevengeBattleStartsFromAReportOnce()
        {
            using (TestGame game = TestGame.Boot()) {
                JsonObject other = game.Call("getUserAccount", "udid=other-device");
                string credentials = "user_id=" + other["new_user"] + "&password=" + other["new_password"];
                Assert.True((bool)game.Call("startHuntingBattle", credentials + "&target_user_id=" + Managers.Authentication.UserID)["result"]);
                Assert.True((bool)game.Call("forfeitBattle", credentials + "&host_id=0&battle_id=0")["result"]);

                PastTheTutorial(game);
                Managers.ScreenMgr.MainNav.HuntingTapped();
                Func<ReportBox> report = () => {
                    HuntingController hunting = Hunting(game);
                    hunting.ReportsTapped();
                    ReportBox box = null;
                    Assert.True(game.RunUntil(() => (box = hunting.reportsList.GetComponentInChildren<ReportBox>()) != null
                        && box.nameLabel.text == (string)other["new_name"]));
                    return box;
                };
                ReportBox first = report();
                Assert.True(first.revengeButton.gameObject.activeSelf);
                first.OnBattleButton();

                BattleUIController battle = BattleScreen(game);
                Assert.True(game.RunUntil(() => battle.EnemyPanel.PlayerName == (string)other["new_name"]));
                CombatOutcomePopup outcome = Surrender(game, battle);
                NoMission(outcome);
                Confirm(game, outcome, TScreen.Hunting);
                Assert.False(report().revengeButton.gameObject.activeSelf);
            }
        }

        // The arena's Battle button searches, the matchmaking popup's Cancel ends the search; the
        // next search is matched on a poll and fought, and the ended battle stays at its last turn.
        [Fact]
        public void ArenaSearchIsCancelledThenMatchedAndFought()
        {
            using (TestGame game = TestGame.Boot()) {
                PastTheTutorial(game);
                int rating = Managers.Player.ArenaRating;
                Managers.ScreenMgr.MainNav.HuntingTapped();
                ArenaController arena = Arena(game);
                arena.BattleTapped();
                Assert.True(game.RunUntil(() => Shown(arena.MatchmakingDisplay)));
                arena.MatchmakingDisplay.CancelTapped();
                Assert.False(Shown(arena.MatchmakingDisplay));
                Assert.False(game.RunUntil(() => Application.loadedLevelName == "BattleScreen", 1f));
                Assert.False(game.ServerPlayer.ArenaSearch);

                arena.BattleTapped();
                BattleUIController battle = BattleScreen(game);
                Assert.True(game.RunUntil(() => battle.EnemyPanel.PlayerName != ""));
                Assert.True(game.Server.Players.Values.Single(p => p.Name == battle.EnemyPanel.PlayerName).BuiltIn);
                CombatOutcomePopup outcome = Fight(game, battle);
                string turn = battle.TurnLabel.text;
                float ended = Time.time;
                Assert.True(game.RunUntil(() => Time.time > ended + 10));
                Assert.Equal(turn, battle.TurnLabel.text);
                NoMission(outcome);
                int change = Managers.Player.ArenaRating - rating;
                Assert.NotEqual(0, change);
                Assert.Equal((change > 0 ? "+" : "") + change, outcome.Rewards.ArenaTextSlot.text);
                Confirm(game, outcome, TScreen.Hunting);

                BattleInfoPanel info = Arena(game).SelectPlayerName.BattleInfo;
                Assert.True(game.RunUntil(() => info.RewardsText.text == "1 of 10 battles"));
            }
        }

        // The day's arena battles all fought hide the rewards bar; opened after the server's new
        // day, the arena shows the bar again with the count.
        [Fact]
        public void ArenaRewardsBarComesBackOnANewDay()
        {
            using (TestGame game = TestGame.Boot()) {
                PastTheTutorial(game);
                game.ServerPlayer.ArenaBattlesFought = 10;
                Managers.ScreenMgr.MainNav.HuntingTapped();
                BattleInfoPanel info = Arena(game).SelectPlayerName.BattleInfo;
                Assert.True(game.RunUntil(() => info.RewardsText.text == info.NoRewardsMessage));
                Assert.False(info.RewardsBar.gameObject.activeSelf);

                game.ServerPlayer.ArenaBattlesFought = 0;
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Hunting));
                Managers.ScreenMgr.MainNav.HomeTapped();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Home));
                Managers.ScreenMgr.MainNav.HuntingTapped();
                info = Arena(game).SelectPlayerName.BattleInfo;
                Assert.True(game.RunUntil(() => info.RewardsText.text == "0 of 10 battles"));
                Assert.True(info.RewardsBar.gameObject.activeSelf);
            }
        }

        // The arena asks a new player for a name; the name typed in its popup is checked, then set.
        [Fact]
        public void PlayerNameIsCheckedAndSet()
        {
            using (TestGame game = TestGame.Boot()) {
                PastTheTutorial(game);
                Managers.ScreenMgr.MainNav.HuntingTapped();
                PlayerNamePopup popup = Arena(game).SelectPlayerName;
                Assert.True(game.RunUntil(() => Shown(popup)));

                Type(popup, "Ace!");
                Said(game, popup.InvalidMessage).CloseButtonTapped();
                Assert.Equal(1, game.ServerPlayer.NameChanges);
                Assert.True(Shown(popup));

                Type(popup, "Vanguard7");
                Assert.True(game.RunUntil(() => !Shown(popup)));
                Assert.Equal("Vanguard7", Managers.Player.PlayerName);
                Assert.Equal("Vanguard7", popup.BattleInfo.PlayerName.text);
                Assert.Equal("Vanguard7", game.ServerPlayer.Name);
                Assert.Equal(0, game.ServerPlayer.NameChanges);
            }
        }

        // The game restarts during a battle: the start goes back to the battle screen, which
        // replays the battle to the same hand; its autopilot, kept by the server, plays it out.
        [Fact]
        public void UnfinishedBattleIsResumedAfterARestart()
        {
            using (TestGame game = TestGame.Boot()) {
                PastTheTutorial(game);
                BattleUIController battle = PastBanter(game, FromMission(game, 1));
                int[] hand = Hand(game, battle);

                game.Restart();
                battle = BattleScreen(game);
                Assert.Equal(TCombatType.Resume, Managers.Combat.CombatType);
                Assert.Equal(hand, Hand(game, battle));

                battle.AutoPilotTapped();
                Assert.Equal("Autoplay Enabled", ((NotificationDisplay)UnityEngine.Object.FindObjectOfType(typeof(NotificationDisplay))).MessageSlot.text);
                Assert.True(game.RunUntil(() => Shown(battle.OutcomePopup)));
                NoMission(battle.OutcomePopup);
                Assert.NotNull(game.ServerPlayer.Battle.Won);
                Assert.Equal(1, game.ServerPlayer.Flags["autopilot"]);
                Confirm(game, battle.OutcomePopup, TScreen.Home);
            }
        }
    }
}
