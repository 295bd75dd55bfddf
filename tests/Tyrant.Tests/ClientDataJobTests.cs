using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using StandInServer;
using Tyrant.Data;
using Tyrant.Utils;
using UnityEngine;
using Xunit;
using static Tyrant.Tests.ScreenParts;

namespace Tyrant.Tests
{
    // The jobs on the game's own data (the XML files and the init reply), its settings and a lost
    // connection, each driven through the screens' scripts and the managers as they call them.
    public class ClientDataJobTests
    {
        // A grid cell that keeps what the grid shows in it.
        class ShownCell : SwipeElement
        {
            public DataObject Data;

            public override void UpdateElement(int index, DataObject data)
            {
                base.UpdateElement(index, data);
                Data = data;
            }
        }

        // The card panels' filtering (PagedCardPanel.ApplyFilters) over every card.
        class AllCardsPanel : PagedCardPanel
        {
            public List<Card> Shown { get { return _filteredCardData; } }
            protected override void LoadCards() { _cardData = Managers.Card.GetAllCards(); ApplyFilters(); }
            public override void Refresh() { LoadCards(); }
            protected override void FingerGestures_OnFingerDragBegin(int finger, Vector2 position, Vector2 start) { }
            protected override void FingerGestures_OnFingerDragMove(int finger, Vector2 position, Vector2 delta) { }
            protected override void FingerGestures_OnFingerDragEnd(int finger, Vector2 position) { }
            protected override void FingerGestures_OnFingerTap(int finger, Vector2 position) { }
        }

        static T Grid<T>() where T : PagedGrid
        {
            return Place<T>(null, grid => grid.gridElement = Place<ShownCell>(grid.transform));
        }

        static int[] Shown(PagedGrid grid)
        {
            return grid.GetComponentsInChildren<ShownCell>().Select(cell => ((GameModel)cell.Data).ID).ToArray();
        }

        static int[] Shown<T>(Transform list, Func<T, Mission> mission) where T : Component
        {
            return list.GetComponentsInChildren<T>().Select(button => mission(button).ID).ToArray();
        }

        static void FetchUpdate(TestGame game)
        {
            Managers.Initialization.ForceRefresh();
            InitResponse last = Managers.Initialization.LastResponse;
            Assert.True(game.RunUntil(() => Managers.Initialization.LastResponse != last));
        }

        // Job 4: the map of a location shows the missions whose requirement is done (a boss
        // monster is shown ahead, its button hidden), the locked and portal missions, completion
        // and stars; the portal changes location; a mission's detail shows its level and rewards.
        [Fact]
        public void MissionMapShowsMissionsByProgress()
        {
            using (TestGame game = TestGame.Boot()) {
                Transform prefabs = Prefabs();
                LocationNavBar nav = Place<LocationNavBar>();
                ComingSoonPopup comingSoon = Place<ComingSoonPopup>();
                MissionUIController map = Place<MissionUIController>(null, c => {
                    c.LocationNav = nav;
                    c.MissionButtonTemplate = Place<MissionButton>(prefabs, b => {
                        b.gameObject.AddComponent<MeshRenderer>();
                        b.gameObject.AddComponent<tk2dButton>();
                    }).gameObject.AddComponent<tk2dSprite>();
                    c.MissionLockedButtonTemplate = Place<LockedMissionButton>(prefabs, l => l.ComingSoon = comingSoon).gameObject.AddComponent<tk2dSprite>();
                    c.MissionPortalButtonTemplate = Place<PortalMissionButton>(prefabs, p => p.locationBar = nav).gameObject.AddComponent<tk2dSprite>();
                });
                MissionDetailPopup detail = Place<MissionDetailPopup>();
                EngineLoop.Step();
                Transform list = map.MissionListParent;

                Assert.Equal("The Outpost", nav.LocationName.text);
                Assert.Equal(new[] { 1, 3 }, Shown<MissionButton>(list, b => b.DestMission));
                MissionButton boss = list.GetComponentsInChildren<MissionButton>()[1];
                Assert.False(boss.GetComponent<MeshRenderer>().enabled);
                Assert.Empty(list.GetComponentsInChildren<LockedMissionButton>());
                Assert.Empty(list.GetComponentsInChildren<PortalMissionButton>());
                Assert.False(nav.PrevLocationButton.gameObject.activeSelf);
                Assert.True(nav.NextLocationButton.gameObject.activeSelf); // the Wastes' boss is shown ahead

                game.ServerPlayer.Missions[1] = new MissionCompletion { Number = 3, Level = 3, Star1 = 1, Star2 = 1 };
                game.ServerPlayer.Missions[2] = new MissionCompletion { Number = 1, Level = 1, Star1 = 1 };
                FetchUpdate(game);

                nav.NextArrowTapped();
                EngineLoop.Step();
                Assert.Equal("The Wastes", nav.LocationName.text);
                Assert.Equal(new[] { 7 }, Shown<MissionButton>(list, b => b.DestMission));
                PortalMissionButton back = list.GetComponentsInChildren<PortalMissionButton>().Single();
                Assert.Equal(1, back.DestLocation);

                back.MissionButtonTapped();
                EngineLoop.Step();
                Assert.Equal("The Outpost", nav.LocationName.text);
                MissionButton[] buttons = list.GetComponentsInChildren<MissionButton>();
                Assert.Equal(new[] { 1, 2, 3 }, buttons.Select(b => b.DestMission.ID));
                Assert.True(buttons[2].GetComponent<MeshRenderer>().enabled);
                Assert.Equal(new[] { 4 }, Shown<LockedMissionButton>(list, b => b.DestMission));
                Assert.Empty(list.GetComponentsInChildren<PortalMissionButton>());
                Assert.Equal(new[] { true, true, false }, new[] { buttons[0].Star1, buttons[0].Star2, buttons[0].Star3 }.Select(s => s.gameObject.activeSelf));
                Assert.Equal(new[] { true, false, false }, new[] { buttons[1].Star1, buttons[1].Star2, buttons[1].Star3 }.Select(s => s.gameObject.activeSelf));
                Assert.Equal(new[] { false, false, true }, buttons.Select(b => b.Selected));

                buttons[0].MissionButtonTapped();
                Assert.Equal("Level 3", detail.LevelLabel.text);
                Assert.Equal("30", detail.GoldTextSlot.text);
                Assert.Equal("2", detail.EnergyTextSlot.text);
                Assert.False(detail.Star2RewardLabel.gameObject.activeSelf);
                Assert.Equal(GameServer.Star3Reward.ToString(), detail.Star3RewardLabel.text);

                LockedMissionButton locked = list.GetComponentInChildren<LockedMissionButton>();
                locked.MissionButtonTapped();
                Assert.Equal("Sealed Vault", comingSoon.TitleText);
            }
        }

        // Job 16: the card wall lists each card family once, at its best owned level, hiding a set
        // that isn't visible until a card of it is owned; upgrade chains and card levels; the
        // filter popup's rarity, faction and unit-type filters as the card panels apply them; a
        // commander's reinforcements, rarest first.
        [Fact]
        public void CardsBrowseFilterAndReinforcements()
        {
            using (TestGame game = TestGame.Boot()) {
                CardwallGrid wall = Grid<CardwallGrid>();
                EngineLoop.Step();
                wall.Refresh();
                EngineLoop.Step();
                Assert.Equal(new[] { 1001, 1011, 1021, 10, 20, 30, 40, 50, 2001, 2011 }, Shown(wall));

                game.ServerPlayer.Cards[11] = 1;
                game.ServerPlayer.Cards[60] = 1;
                FetchUpdate(game);
                wall.Refresh();
                EngineLoop.Step();
                Assert.Equal(new[] { 1001, 1011, 1021, 11, 20, 30, 40, 50, 60, 2001, 2011 }, Shown(wall));

                Card trooper = Managers.Card.GetCardByID(12);
                Assert.Equal(new object[] { 12, 11, 10 }, Managers.Card.GetPrevUpgrades(12).ToArray());
                Assert.Equal(new[] { 3, 3, 6, 10 }, new[] { trooper.Level, trooper.Attack, trooper.Health, trooper.ParentID });
                Assert.Equal("armored", trooper.Skills.Single().SkillID);
                Assert.Null(Managers.Card.GetNextCardUpgrade(trooper));
                Card heavy = Managers.Card.GetCardByID(30);
                Assert.Equal(31, Managers.Card.GetNextCardUpgrade(heavy).ID);
                CardLevel level = Managers.Card.GetCardLevel(heavy);
                Assert.Equal(new[] { 10, 40, 1, 1 }, new[] { level.Salvage, level.SPCost, level.ItemCost.Key, level.ItemCost.Value });

                AllCardsPanel panel = Place<AllCardsPanel>();
                FilterPopup filters = Place<FilterPopup>();
                filters.OpenPopup(panel);
                filters.RarityRareTapped();
                filters.OKButtonTapped();
                Assert.Equal(new[] { 30, 31, 2001, 2002 }, panel.Shown.Select(c => c.ID));
                filters.OpenPopup(panel);
                filters.RarityRareTapped();
                filters.AlignmentXenoTapped();
                filters.UnitTypeStructureTapped();
                filters.OKButtonTapped();
                Assert.Equal(new[] { 2011, 2012 }, panel.Shown.Select(c => c.ID));
                filters.OpenPopup(panel);
                filters.ResetButtonTapped();
                filters.RarityVindicatorTapped();
                filters.UnitTypeCommanderTapped();
                filters.OKButtonTapped();
                Assert.Equal(new[] { 1031, 1032 }, panel.Shown.Select(c => c.ID));

                ReinforcePopup reinforce = Place<ReinforcePopup>(null, p => p.reinforcements = Grid<ReinforcementsGrid>());
                EngineLoop.Step();
                reinforce.ShowReinforcements(1001);
                EngineLoop.Step();
                Assert.Equal(new[] { 2, 2, 1 }, Shown(reinforce.reinforcements).Select(id => Managers.Card.GetCardByID(id).Rarity));
                Assert.Equal(new[] { 10, 30, 2001 }, Shown(reinforce.reinforcements).OrderBy(id => id));
            }
        }

        // Job 34: the codex lists its categories, opens on the first, and shows an entry once its
        // mission is done.
        [Fact]
        public void CodexShowsEntriesOfDoneMissions()
        {
            using (TestGame game = TestGame.Boot()) {
                EntryList entries = Place<EntryList>(null, list => list.gridElement = Place<EntryBox>(list.transform));
                CategoryList categories = Place<CategoryList>(null, list => list.gridElement = Place<CategoryBox>(list.transform, box => {
                    box.categoryList = list;
                    box.entryList = entries;
                }));
                CodexPopup codex = Place<CodexPopup>(null, popup => popup.categoryList = categories);
                EngineLoop.Step();
                codex.OpenPopup();
                EngineLoop.Step();
                EngineLoop.Step();
                CategoryBox[] boxes = categories.GetComponentsInChildren<CategoryBox>();
                Func<string[]> shown = () => entries.GetComponentsInChildren<EntryBox>().Select(box => box.nameLabel.text).ToArray();
                Assert.Equal(2, boxes.Length);
                Assert.Equal("Factions", entries.title.text);
                Assert.Equal(new[] { "The Imperials" }, shown());

                game.ServerPlayer.Missions[1] = new MissionCompletion { Number = 1, Level = 1, Star1 = 1 };
                FetchUpdate(game);
                boxes[1].ShowEntries();
                EngineLoop.Step();
                Assert.Equal("Places", entries.title.text);
                Assert.Equal(new[] { "The Outpost" }, shown());
                boxes[0].ShowEntries();
                EngineLoop.Step();
                Assert.Equal(new[] { "The Imperials", "The Raiders" }, shown());
            }
        }

        // Job 36: news from the init reply is new once, then seen; the news box opens on the latest
        // and its arrows page to the older item and back, each hidden at its end.
        [Fact]
        public void NewsShownOnceAfterTutorial()
        {
            using (TestGame game = TestGame.Boot()) {
                Managers.Player.TutorialSetting = -1;
                Assert.True(game.RunUntil(() => !Managers.Tutorial.InTutorial));
                Assert.True(Managers.News.isNew);
                Assert.False(Managers.News.isNew);
                NewsBox box = Place<NewsBox>();
                EngineLoop.Step();
                Func<bool[]> arrows = () => new[] { box.PreviousArrow.gameObject.activeSelf, box.NextArrow.gameObject.activeSelf };
                Assert.Equal("The Xeno Cache is open", box.TitleText.text);
                Assert.Equal(Managers.News.CurrentNews.Last().Date, box.DateText.text);
                Assert.Equal(new[] { true, false }, arrows());

                box.PreviousTapped();
                Assert.Equal("Welcome to the front", box.TitleText.text);
                Assert.Equal(Managers.News.CurrentNews.First().Date, box.DateText.text);
                Assert.StartsWith("Raiders threaten", box.DetailText.text);
                Assert.Equal(new[] { false, true }, arrows());
                box.NextTapped();
                Assert.Equal("The Xeno Cache is open", box.TitleText.text);
                Assert.Equal(new[] { true, false }, arrows());
            }
        }

        // Job 22: a special event that the server's start scheduled (from 10 minutes ago, for an
        // hour) opens its popup on the next screen while its end time is ahead, once, not during
        // the tutorial nor once it has ended; its button goes to the missions.
        [Fact]
        public void SpecialEventShownWhileRunning()
        {
            using (TestGame game = TestGame.Boot("--event", "-600", "3600")) {
                Func<TScreen, EventPopup> visit = screen => {
                    Assert.True(Managers.ScreenMgr.NavigateTo(screen));
                    Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == screen));
                    EventPopup shown = (EventPopup)UnityEngine.Object.FindObjectOfType(typeof(EventPopup));
                    return shown != null && shown.time.text != "" ? shown : null;
                };

                FetchUpdate(game);
                Assert.Null(visit(TScreen.Home)); // during the tutorial

                Managers.Player.TutorialSetting = -1;
                Assert.True(game.RunUntil(() => !Managers.Tutorial.InTutorial));
                FetchUpdate(game);
                EventPopup popup = visit(TScreen.Store);
                Assert.EndsWith(" left", popup.time.text);
                Assert.EndsWith("/3600", popup.timeBar.Label.text);
                popup.EventButtonTapped();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Mission));
                Assert.Null(visit(TScreen.Home)); // shown once per reply

                game.Server.Event.EndTime = GameServer.Now() - 1;
                FetchUpdate(game);
                Assert.Null(visit(TScreen.Mission));
            }
        }

        // Job 9: a battle another player started against this one is shown in the new reports
        // popup on the next screen, with the trophies it moved; its revenge button starts a battle
        // against that player.
        [Fact]
        public void NewBattleReportShownAndAvenged()
        {
            using (TestGame game = TestGame.Boot()) {
                // Another player hunts this one and retreats.
                JsonObject other = game.Call("getUserAccount", "udid=other-device");
                string credentials = "user_id=" + other["new_user"] + "&password=" + other["new_password"];
                game.Call("startHuntingBattle", credentials + "&target_user_id=" + Managers.Authentication.UserID);
                game.Call("forfeitBattle", credentials + "&host_id=0&battle_id=0");
                game.ServerPlayer.BonusDay = GameServer.Now() / 86400; // no daily bonus popup on top
                FetchUpdate(game);
                Assert.True(Managers.ScreenMgr.NavigateTo(TScreen.Home));
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Home));
                BattleReportsPopup popup = TestGame.Shown<BattleReportsPopup>();
                Assert.True(game.RunUntil(() => popup.GetComponentsInChildren<ReportBox>().Any(box => box.nameLabel.text != "")));
                ReportBox shown = popup.GetComponentsInChildren<ReportBox>().Single();
                Assert.Equal((string)other["new_name"], shown.nameLabel.text);
                Assert.Equal("+10", shown.trophyText.text);
                Assert.Equal(1010, Managers.Player.TrophyRating);
                Assert.True(shown.revengeButton.gameObject.activeSelf);

                shown.OnBattleButton();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Battle));
                Assert.Equal(new[] { (string)other["new_user"], game.ServerPlayer.Reports.Single().Time.ToString() },
                    new[] { Managers.Combat.targetID, Managers.Combat.timestamp });
            }
        }

        // Job 37: the tutorials move on the events the screens send, in order, pointing at the
        // mission button and saving progress on the server until all are done (-1); a guide
        // then starts once on its event and ends when confirmed, or moves on when its next step's
        // event comes.
        [Fact]
        public void TutorialFollowsGameEventsThenGuides()
        {
            using (TestGame game = TestGame.Boot()) {
                GameObject missionButton = new GameObject("MissionButton");
                missionButton.AddComponent<TutorialElement>().ElementID = "missionButton1";
                TutorialMessage message = (TutorialMessage)UnityEngine.Object.FindObjectOfType(typeof(TutorialMessage));
                Func<int[]> at = () => new[] { Managers.Tutorial.CurrentTutorial.ID, Managers.Tutorial.CurrentStep.ID };
                Assert.Equal(new[] { 1, 1 }, at());
                Assert.True(Managers.Tutorial.HasMessagePending);
                Assert.Equal(Managers.Tutorial.CurrentStep.Message, message.DetailText);

                message.OKTapped();
                Assert.Equal(new[] { 2, 1 }, at());
                TutorialArrowPrompt arrow = (TutorialArrowPrompt)UnityEngine.Object.FindObjectOfType(typeof(TutorialArrowPrompt));
                Assert.Equal("missionButton1", arrow.OriginID);
                Assert.True(game.RunUntil(() => game.ServerPlayer.Flags["tutorial"] == 1));

                Managers.Tutorial.SendEvent("inCombat", "1");
                Assert.Equal(new[] { 2, 1 }, at()); // not the next step's event
                Managers.Tutorial.SendEvent("popupOpen", "", "1", "missionPopup");
                Assert.Equal(new[] { 2, 2 }, at());
                Managers.Tutorial.SendEvent("inCombat", "1");
                Assert.Equal(new[] { 2, 3 }, at());
                Managers.Tutorial.SendEvent("completedMission", "1", "1");
                Assert.Null(Managers.Tutorial.CurrentTutorial);
                Assert.False(Managers.Tutorial.InTutorial);
                Assert.True(game.RunUntil(() => game.ServerPlayer.Flags["tutorial"] == -1));

                // The store guide given a second step that waits for a bought pack.
                List<Guide> guides = (List<Guide>)typeof(TutorialManager).GetField("_guides", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Managers.Tutorial);
                guides.Single(guide => guide.ID == 1).Steps.Add(new TutorialStep { ID = 2, Message = "Open your pack.", MessageConfirmRequired = true,
                    Requirements = new List<TutorialFlaqReq> { new TutorialFlaqReq { ID = "boughtPack", Key = "", Value = "1", Popup = "" } },
                    Arrows = new List<TutorialArrow>(), Highlights = new List<Tyrant.Data.TutorialHighlight>() });
                Managers.Tutorial.SendEvent("nav", "store");
                Assert.Equal("Buy card packs here with gold or war bonds.", Managers.Tutorial.CurrentStep.Message);
                message.OKTapped();
                Managers.Tutorial.SendEvent("inCombat", "0");
                Assert.Equal(1, Managers.Tutorial.CurrentStep.ID); // not the next step's event
                Managers.Tutorial.SendEvent("boughtPack", "1");
                Assert.Equal("Open your pack.", message.DetailText);
                message.OKTapped();
                Assert.Null(Managers.Tutorial.CurrentStep);
                Managers.Tutorial.SendEvent("nav", "store");
                Assert.Null(Managers.Tutorial.CurrentStep); // a guide runs once
            }
        }

        // Job 37: the tutorial skipped from its message is done once the skip is confirmed.
        [Fact]
        public void TutorialSkippedFromItsMessage()
        {
            using (TestGame game = TestGame.Boot()) {
                TutorialMessage message = (TutorialMessage)UnityEngine.Object.FindObjectOfType(typeof(TutorialMessage));
                message.SkipTutorialTapped();
                TutorialConfirmDisable confirm = (TutorialConfirmDisable)UnityEngine.Object.FindObjectOfType(typeof(TutorialConfirmDisable));
                confirm.YesTapped();
                Assert.True(game.RunUntil(() => !Managers.Tutorial.InTutorial && game.ServerPlayer.Flags["tutorial"] == -1));
            }
        }

        // Job 38: music turned off by the home screen's button, with its notice, sound, autopilot
        // and speed set through the player manager, are kept by the server (speed within 1-4) and
        // muted in the audio; an update reads back what the server holds.
        [Fact]
        public void SettingsKeptByServer()
        {
            using (TestGame game = TestGame.Boot()) {
                // Only the home screen's setting buttons are built, so the screen is kept asleep.
                GameObject screen = new GameObject("HomeScreen");
                screen.SetActive(false);
                HomeUIController home = ScreenParts.Part<HomeUIController>(screen, "Home");
                home.MusicSettingButton = ScreenParts.Part<tk2dSprite>(screen, "Music");
                home.SoundSettingButton = ScreenParts.Part<tk2dSprite>(screen, "Sound");
                home.MusicSettingTapped();
                NotificationDisplay notice = (NotificationDisplay)UnityEngine.Object.FindObjectOfType(typeof(NotificationDisplay));
                Assert.Equal("Music Disabled", notice.MessageSlot.text);
                Managers.Player.SoundSetting = false;
                Managers.Player.AutoPilotSetting = true;
                Managers.Player.CombatSpeedSetting = 7;
                Dictionary<string, int> flags = game.ServerPlayer.Flags;
                Assert.True(game.RunUntil(() => flags["music"] == 0 && flags["sound"] == 0 && flags["autopilot"] == 1 && flags["speed"] == 4
                    && Managers.Audio.MusicMuted && Managers.Audio.SoundMuted));

                flags["music"] = 1;
                flags["speed"] = 2;
                FetchUpdate(game);
                Assert.Equal(new object[] { true, false, true, 2 }, new object[] {
                    Managers.Player.MusicSetting, Managers.Player.SoundSetting, Managers.Player.AutoPilotSetting, Managers.Player.CombatSpeedSetting });
                Assert.False(Managers.Audio.MusicMuted);
            }
        }

        // The music playing, the one a crossfade or the first tune moved to the second source,
        // is the one paused or stopped.
        [Fact]
        public void MusicPausedAndStoppedWhereItPlays()
        {
            using (TestGame game = TestGame.Boot()) {
                AudioManager audio = Managers.Audio;
                Func<bool> playing = () => audio.musicSource.isPlaying || audio.musicSource2.isPlaying;
                audio.PlayMusic(new AudioClip());
                audio.PauseMusic();
                Assert.False(playing());

                audio.PlayMusic(new AudioClip());
                audio.PlayMusic(new AudioClip());
                Assert.True(game.RunUntil(() => !(audio.musicSource.isPlaying && audio.musicSource2.isPlaying)));
                audio.StopMusic();
                Assert.False(playing());
            }
        }

        // A paged grid follows a drag across pages: not while it settles after a swipe, and the
        // grid below takes the drags once the top one is disabled.
        [Fact]
        public void SwipeGridDragsSettleAndPassToTheGridBelow()
        {
            using (TestGame game = TestGame.Boot()) {
                ((TutorialMessage)UnityEngine.Object.FindObjectOfType(typeof(TutorialMessage))).SkipTutorialTapped();
                ((TutorialConfirmDisable)UnityEngine.Object.FindObjectOfType(typeof(TutorialConfirmDisable))).YesTapped();
                Assert.True(game.RunUntil(() => !Managers.Tutorial.InTutorial));
                Func<float, SwipeGrid> grid = z => Place<SwipeGrid>(null, g => {
                    g.transform.position = new Vector3(0, 0, z);
                    g.gridElement = Place<ShownCell>(g.transform);
                });
                SwipeGrid below = grid(0);
                SwipeGrid top = grid(-1);
                EngineLoop.Step(); // their Start
                foreach (Card card in Managers.Card.GetAllCards().Take(20)) {
                    below.AddData(card);
                    top.AddData(card);
                }
                EngineLoop.Step(); // two pages each

                Finger("OnFingerDragBegin", 0, new Vector2(500, 300), new Vector2(500, 300));
                Finger("OnFingerDragEnd", 0, new Vector2(300, 300));
                EngineLoop.Step();
                float settling = top.transform.localPosition.x;
                Assert.True(settling > 0);
                Finger("OnFingerDragBegin", 0, new Vector2(500, 300), new Vector2(500, 300));
                Finger("OnFingerDragMove", 0, new Vector2(450, 300), new Vector2(-50, 0));
                Assert.Equal(settling, top.transform.localPosition.x);

                top.enabled = false;
                Finger("OnFingerDragBegin", 0, new Vector2(500, 300), new Vector2(500, 300));
                Finger("OnFingerDragMove", 0, new Vector2(450, 300), new Vector2(-50, 0));
                Assert.Equal(-50, below.transform.localPosition.x);
            }
        }

        // The finger's gesture as the input plug-in raises it to every listener.
        static void Finger(string gesture, params object[] args)
        {
            ((Delegate)typeof(FingerGestures).GetField(gesture, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.DynamicInvoke(args);
        }

        // Job 3: when the server stops answering, the managers shut down and the game goes to the
        // lost-connection screen; its reconnect fails until the server answers again, then the
        // game restarts through the reset screen and goes back to the missions.
        [Fact]
        public void LostConnectionReconnects()
        {
            using (TestGame game = TestGame.Boot()) {
                int port = new Uri(game.Server.Url).Port;
                game.Server.Stop();
                Managers.Initialization.ForceRefresh();
                Assert.True(game.RunUntil(() => Application.loadedLevelName == "LostConnection" && Managers.ScreenMgr.Status == TManagerStatus.Shutdown));
                Assert.Equal(TManagerStatus.Shutdown, Managers.Player.Status);

                LostConnectionController screen = Place<LostConnectionController>();
                screen.ReconnectTapped();
                Assert.True(game.RunUntil(() => screen.ReconnectButton.gameObject.activeSelf));
                Assert.False(screen.Gears.gameObject.activeSelf);

                game.Server.Start(port);
                screen.ReconnectTapped();
                Assert.True(game.RunUntil(() => Application.loadedLevelName == "ResetScreen"));
                Place<ResetController>();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Mission));
                Assert.Equal(TManagerStatus.Started, Managers.Player.Status);
            }
        }
    }
}
