using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Tyrant.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Reads an XML file from the assets folder beside the test binaries and returns the root's
        /// direct children with the given name.
        /// </summary>
        static XElement[] Elements(string file, string name)
        {
            return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "assets", file)).Root.Elements(name).ToArray();
        }

        static int Id(XElement element)
        {
            // The explicit cast to int throws if the element has no id child.
            return (int)element.Element("id");
        }

        [Fact]
        public void NewPlayerStartsWithServerDataAndGoesToMissions()
        {
            using (TestGame game = TestGame.Boot()) {
                StandInServer.Player player = game.ServerPlayer;
                Assert.NotNull(player);
                Assert.Equal(player.Name, Managers.Player.PlayerName);
                Assert.Equal(player.Money, Managers.Player.Gold);
                Assert.Equal(player.Tokens, Managers.Player.WarBonds);
                // Both sides are maps from card id to quantity, so an inventory listing the same
                // card twice would make ToDictionary throw.
                Assert.Equal(player.Cards, Managers.Deck.Inventory.ToDictionary(c => c.CardID, c => c.Quantity));
                Deck deck = player.Decks.Single(d => d.Id == player.ActiveDeckId);
                Assert.Equal(deck.Id, Managers.Deck.CurrentDeckID);
                Assert.Equal(deck.CommanderId, Managers.Deck.CurrentDeckCommander.ID);
                Assert.Equal(deck.Cards, Managers.Deck.CurrentDeck.ToDictionary(c => c.CardID, c => c.Quantity));

                // Every unit, mission and item in the asset files must resolve by id to a loaded
                // object with the same name.
                foreach (XElement unit in Elements("cards.xml", "unit"))
                    Assert.Equal((string)unit.Element("name"), Managers.Card.GetCardByID(Id(unit)).Name);
                foreach (XElement mission in Elements("missions.xml", "mission"))
                    Assert.Equal((string)mission.Element("name"), Managers.Mission.MissionByID(Id(mission)).Name);
                foreach (XElement item in Elements("items.xml", "item"))
                    Assert.Equal((string)item.Element("name"), Managers.Item.GetItemByID(Id(item)).Name);
                // The current tutorial is the first one listed in tutorial1.xml.
                Assert.Equal(Id(Elements("tutorial1.xml", "tutorial")[0]), Managers.Tutorial.CurrentTutorial.ID);

                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Mission));
                Assert.Equal("MissionScreen", Application.loadedLevelName);
            }
        }

        // A returning player who has won a mission goes home, and the tutorial is marked skipped.
        [Fact]
        public void ReturningPlayerPastFirstMissionGoesHome()
        {
            using (TestGame game = TestGame.Boot()) {
                string userId = Managers.Authentication.UserID;
                // The completion is stored on the server under key 1, so the restarted game sees a
                // mission already won.
                game.ServerPlayer.Missions[1] = new MissionCompletion { Number = 1, Level = 1 };

                game.Restart();
                // ScreenMgr is checked for null because the managers may not exist yet right after
                // Restart.
                Assert.True(game.RunUntil(() => Managers.ScreenMgr != null && Managers.ScreenMgr.CurrentScreen == TScreen.Home));
                Assert.Equal(userId, Managers.Authentication.UserID);
                // The -2 flag is written to the server player, which shows the skip was sent back.
                Assert.True(game.RunUntil(() => game.ServerPlayer.Flags["tutorial"] == -2));
            }
        }

        // Job 2: the server's start says this device's platform account is linked to a profile. A
        // start with saved credentials shows that profile and waits for the player: Yes takes it.
        [Fact]
        public void LinkedPlatformProfileOffered_YesTakesIt()
        {
            using (TestGame game = TestGame.Boot("--platform-link", "Sollenex")) {
                StandInServer.Player linked = Linked(game);
                game.Restart();
                AuthenticationManager auth = Managers.Authentication;
                // Startup stops at the prompt, which shows the linked profile's name, trophies and
                // stars.
                Assert.True(game.RunUntil(() => auth.nameLabel.text == linked.Name));
                Assert.Contains("linked to your Sollenex account", auth.confPopup.DetailText);
                Assert.Equal(new[] { "1000", "0" }, new[] { auth.trophyLabel.text, auth.starsLabel.text });
                // False means startup did not finish within a second, because the game waits for
                // the player's answer.
                Assert.False(game.RunUntil(() => Managers.IsReady, 1f));

                auth.OnConfirmYes();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Mission));
                // Yes switches the saved user id to the linked profile's id.
                Assert.Equal(linked.Id.ToString(), auth.UserID);
                Assert.Equal(linked.Name, Managers.Player.PlayerName);
            }
        }

        // No keeps the device's own account, and the next start does not ask again.
        [Fact]
        public void LinkedPlatformProfileOffered_NoKeepsTheDevicesAccountForGood()
        {
            using (TestGame game = TestGame.Boot("--platform-link", "Sollenex")) {
                string own = Managers.Authentication.UserID;
                game.Restart();
                // Linked is evaluated while UserID is still the device's own, which it relies on
                // to tell the two apart.
                Assert.True(game.RunUntil(() => Managers.Authentication.nameLabel.text == Linked(game).Name));
                Managers.Authentication.OnConfirmNo();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Mission));
                Assert.Equal(own, Managers.Authentication.UserID);

                game.Restart();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Mission));
                // An empty name label on the second start shows the prompt was not raised again.
                Assert.Equal("", Managers.Authentication.nameLabel.text);
                Assert.Equal(own, Managers.Authentication.UserID);
            }
        }

        // A screen tapped in the nav bar while another is still loading is ignored: the screen
        // that loads is the current one, and the nav bar goes on from it.
        [Fact]
        public void NavTappedWhileAScreenLoadsIsIgnored()
        {
            using (TestGame game = TestGame.Boot()) {
                NavBar nav = Managers.ScreenMgr.MainNav;
                nav.HuntingTapped();
                // The Store tap comes while Hunting is still loading and is dropped.
                nav.StoreTapped();
                Assert.True(game.RunUntil(() => Application.loadedLevelName == "HuntingScreen"));
                // A tap during the fade-in is dropped as well.
                nav.StoreTapped(); // while it fades in
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Hunting));
                // For a full second no other screen loads in place of Hunting.
                Assert.False(game.RunUntil(() => Application.loadedLevelName != "HuntingScreen", 1f));
                Assert.Equal(TScreen.Hunting, Managers.ScreenMgr.CurrentScreen);

                // Once Hunting has finished loading, the same tap works.
                nav.StoreTapped();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Store));
                Assert.Equal("StoreScreen", Application.loadedLevelName);
            }
        }

        // The profile the server's start linked: the account neither the server's own nor this
        // device's.
        static StandInServer.Player Linked(TestGame game)
        {
            // Single throws unless exactly one player is neither built in nor the current user.
            return game.Server.Players.Values.Single(p => !p.BuiltIn && p.Id.ToString() != Managers.Authentication.UserID);
        }
    }
}
