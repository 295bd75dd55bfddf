/*
 * These tests build screen objects inactive, wire their parts with Part and Card, then activate
 * them. They feed ranking replies by broadcasting RANKINGS_RETRIEVED or change the server's cards,
 * then read the text meshes the components produce. Shown maps each text shown under a component
 * to its colour. The tests therefore depend on every shown text being unique, since ToDictionary
 * throws on a duplicate key.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tyrant.Tests.ScreenParts;

namespace Tyrant.Tests
{
    // The tables and lists built on Table and FusionDetails, driven by their users in the game.
    public class TableTests
    {
        static Dictionary<string, Color> Shown(Component owner)
        {
            return owner.GetComponentsInChildren<tk2dTextMesh>().ToDictionary(t => t.text, t => t.color);
        }

        [Fact]
        public void ArenaBoardShowsThePlayersPageCutsCellsAndTakesHeaderSorts()
        {
            using (TestGame game = TestGame.Boot())
            {
                GameObject root = new GameObject("ArenaScreen");
                // With the root inactive, the components' Awake and OnEnable wait until
                // SetActive(true), by which time every field below is set.
                root.SetActive(false);
                ArenaLeaderBoard board = Part<ArenaLeaderBoard>(root, "Board");
                // At 10 rows a page, rows 1 to 10 fill the first page: the player's row 10 is on
                // it and Rival 11 is not.
                board.RowsPerPage = 10;
                board.WaitingGears = Part<SpinningGears>(root, "Gears");
                board.WaitingGears.LoadingGearLarge = Part<tk2dSprite>(root, "GearLarge");
                board.WaitingGears.LoadingGearSmall = Part<tk2dSprite>(root, "GearSmall");
                board.PrevPageButton = Part<tk2dButton>(root, "Prev");
                board.NextPageButton = Part<tk2dButton>(root, "Next");
                board.RatingIcon = Part<tk2dSprite>(root, "RatingIcon");
                root.SetActive(true);

                // Fifteen rows, the player's tenth: the last row of the first page.
                string rows = "";
                for (int i = 0; i < 15; i++)
                {
                    // Row 0 gets a 23-character name to test the cut, and row 9 gets the player's
                    // name.
                    string name = i == 9 ? Managers.Player.PlayerName : i == 0 ? "Overlord Maximilian Rex" : "Rival " + (i + 1);
                    // Wins are sent as strings and ratings as numbers, so both forms get parsed.
                    rows += (i > 0 ? "," : "") + "{\"rank\":" + (i + 1) + ",\"name\":\"" + name + "\",\"arena_rating\":" + (2000 - i) + ",\"arena_wins\":\"" + (30 - i) + "\"}";
                }
                Messenger<GetRankingResponse>.Broadcast("RANKINGS_RETRIEVED", new GetRankingResponse(new JSONObject(
                    "{\"result\":true,\"version\":\"1\",\"rank_board\":\"arena\",\"rank_type\":\"arena_rating\",\"ranking_types\":["
                    + "{\"col_key\":\"rank\",\"name\":\"Rank\",\"unsortable\":1},{\"col_key\":\"name\",\"name\":\"Name\",\"unsortable\":1},"
                    + "{\"col_key\":\"arena_rating\",\"name\":\"Rating\"},{\"col_key\":\"arena_wins\",\"name\":\"Wins\"}],"
                    + "\"rankings\":[" + rows + "],\"my_rank\":{\"rank\":10}}")));
                // The gears hide once the rows are built.
                Assert.True(game.RunUntil(() => !board.WaitingGears.gameObject.activeSelf));

                Dictionary<string, Color> shown = Shown(board);
                Assert.Contains(Managers.Player.PlayerName, shown.Keys);
                Assert.DoesNotContain("Rival 11", shown.Keys);
                // "Overlord Maximilian Rex" keeps its first 16 characters, "Overlord Maximil".
                Assert.Contains("Overlord Maximil", shown.Keys); // cut to 16 characters
                // The header of the current sort, arena_rating, is shown in green.
                Assert.Equal(Color.green, shown["Rating"]);
                // On the first page Previous is hidden, and Next shows because 15 rows exceed 10.
                Assert.False(board.PrevPageButton.gameObject.activeSelf);
                Assert.True(board.NextPageButton.gameObject.activeSelf);

                // Tapping the Wins header asks the board for that order.
                board.GetComponentsInChildren<tk2dButton>().Single(b => b.GetComponent<tk2dTextMesh>().text == "Wins").Tap();
                // The tap sets the new sort type and shows the gears again while the new ranking
                // is awaited.
                Assert.Equal("arena_wins", board.RankType);
                Assert.True(board.WaitingGears.gameObject.activeSelf);
            }
        }

        // A reply comes while the rows of the one before are still being built, one a frame (a sort
        // or period tapped meanwhile): each board shows the newer reply's rows only.
        [Fact]
        public void BoardsShowOnlyTheNewerOfTwoReplies()
        {
            using (TestGame game = TestGame.Boot())
            {
                GameObject root = new GameObject("RankingPopup");
                root.SetActive(false);
                ArenaLeaderBoard arena = Part<ArenaLeaderBoard>(root, "Arena");
                arena.WaitingGears = Part<SpinningGears>(root, "ArenaGears");
                arena.RatingIcon = Part<tk2dSprite>(root, "RatingIcon");
                Leaderboard hunting = Part<Leaderboard>(root, "Hunting");
                hunting.BoardID = "hunting";
                hunting.WaitingGears = Part<SpinningGears>(root, "HuntingGears");
                root.SetActive(true);
                // The hunting board loads on activation; its gears must hide before the test
                // replies are sent.
                Assert.True(game.RunUntil(() => !hunting.WaitingGears.gameObject.activeSelf));

                // Two rounds with the names reversed. Each round answers both boards and then
                // steps once, so the second reply arrives while the first reply's rows are still
                // being built.
                foreach (string[] names in new[] { new[] { "Ace", "Bolt", "Cobra" }, new[] { "Cobra", "Bolt", "Ace" } })
                {
                    foreach (string board in new[] { "arena", "hunting" })
                    {
                        // Wins fall by one per row, 9, 8, 7, so each order is sorted by wins.
                        string rows = string.Join(",", names.Select((name, i) => "{\"name\":\"" + name + "\",\"wins\":" + (9 - i) + "}"));
                        Messenger<GetRankingResponse>.Broadcast("RANKINGS_RETRIEVED", new GetRankingResponse(new JSONObject(
                            "{\"result\":true,\"rank_board\":\"" + board + "\",\"rank_type\":\"wins\",\"ranking_types\":[{\"col_key\":\"name\",\"name\":\"Name\"},{\"col_key\":\"wins\",\"name\":\"Wins\"}],"
                            + "\"rankings\":[" + rows + "]}")));
                    }
                    EngineLoop.Step();
                }
                Assert.True(game.RunUntil(() => !arena.WaitingGears.gameObject.activeSelf && !hunting.WaitingGears.gameObject.activeSelf));
                // Name cells sit at x 0 below the header row; ordered top to bottom, they must
                // show only the second reply's order.
                foreach (Table board in new Table[] { arena, hunting })
                    Assert.Equal(new[] { "Cobra", "Bolt", "Ace" }, board.GetComponentsInChildren<tk2dTextMesh>()
                        .Where(t => t.transform.localPosition.x == 0 && t.transform.localPosition.y < 0)
                        .OrderByDescending(t => t.transform.localPosition.y).Select(t => t.text));
            }
        }

        [Fact]
        public void FusionPanelShowsOwnedAgainstRequiredCounts()
        {
            using (TestGame game = TestGame.Boot())
            {
                // Iron Titan (50) fuses from two Heavy Walkers (30) and two Troopers (10); a new
                // player's decks hold one Heavy Walker and two of the three Troopers.
                game.ServerPlayer.Cards[30] = 3;
                // The refresh is asynchronous, so the test waits until the inventory shows all
                // three.
                Managers.Deck.RefreshInventory();
                Assert.True(game.RunUntil(() => Managers.Deck.GetInventoryForCard(30).Quantity == 3));

                GameObject root = new GameObject("UpgradeScreen");
                root.SetActive(false);
                FusionPanel panel = Part<FusionPanel>(root, "FusionPanel");
                panel.cardSlot = Card<InventoryCard>(root, "CardSlot");
                panel.completeButton = Part<tk2dSprite>(root, "Complete");
                panel.fusionDetails = Part<FusionDetails>(root, "Details");
                panel.none = Part<tk2dTextMesh>(root, "None");
                panel.FusionFxCard = Card<InventoryCard>(root, "FxCard");
                panel.FusionFxOverlay = Part<ParticleSystem>(root, "FxOverlay");
                panel.FusionFxVortex = Part<ParticleSystem>(root, "FxVortex");
                // The card is chosen before activation, so the panel starts up showing card 50.
                panel.GoToCard(50);
                root.SetActive(true);
                // One step lets the details lay out their lines.
                EngineLoop.Step();

                Dictionary<string, Color> shown = Shown(panel.fusionDetails);
                // Only the two ingredient lines are shown, one for each card type.
                Assert.Equal(2, shown.Count);
                Assert.Equal(Color.green, shown["Heavy Walker 3/2"]);
                Assert.Equal(Color.white, shown["Trooper 3/2"]);
            }
        }
    }
}
