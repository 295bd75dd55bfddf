using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Example;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Tyrant.Tests
{
    public class StartTests
    {
        static XElement[] Elements(string file, string name)
        {
            return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "assets", file)).Root.Elements(name).ToArray();
        }

        static int Id(XElement element)
        {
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
                Assert.Equal(player.Cards, Managers.Deck.Inventory.ToDictionary(c => c.CardID, c => c.Quantity));
                Deck deck = player.Decks.Single(d => d.Id == player.ActiveDeckId);
                Assert.Equal(deck.Id, Managers.Deck.CurrentDeckID);
                Assert.Equal(deck.CommanderId, Managers.Deck.CurrentDeckCommander.ID);
                Assert.Equal(deck.Cards, Managers.Deck.CurrentDeck.ToDictionary(c => c.CardID, c => c.Quantity));

                foreach (XElement unit in Elements("cards.xml", "unit"))
                    Assert.Equal((string)unit.Element("name"), Managers.Card.GetCardByID(Id(unit)).Name);
                foreach (XElement mission in Elements("missions.xml", "mission"))
                    Assert.Equal((string)mission.Element("name"), Managers.Mission.MissionByID(Id(mission)).Name);
                foreach (XElement item in Elements("items.xml", "item"))
                    Assert.Equal((string)item.Element("name"), Managers.Item.GetItemByID(Id(item)).Name);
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
                game.ServerPlayer.Missions[1] = new MissionCompletion { Number = 1, Level = 1 };

                IEnumerator shutdown = Managers.ShutdownManagers();
                while (shutdown.MoveNext()) {
                }
                EngineLoop.Reset();
                GameStart.Start(game.Server.Url);

                Assert.True(game.RunUntil(() => Managers.ScreenMgr != null && Managers.ScreenMgr.CurrentScreen == TScreen.Home));
                Assert.Equal(userId, Managers.Authentication.UserID);
                Assert.True(game.RunUntil(() => game.ServerPlayer.Flags["tutorial"] == -2));
            }
        }
    }
}
