/*
 * Each test boots its own TestGame in a using block and drives a manager or a screen part the way
 * its screen would. It then polls game.RunUntil until a reply count or a value changes, and checks
 * both the client managers and game.ServerPlayer, the server's record of the player, which tests
 * also edit directly to set up a case. Broadcast replies are caught by the two Heard helpers,
 * which listen from construction to disposal; they sit in the same using statement after the game,
 * so they are disposed before it. RunUntil with a condition that never holds lets a fixed time run
 * out, so a late or second effect would still be seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tyrant.Data;
using UnityEngine;
using Xunit;

namespace Tyrant.Tests
{
    // Decks, the store, cards and items, refills, the daily bonus, war bonds and the debug screen,
    // each driven through the managers as its screen calls them, against the stand-in server.
    public class EconomyJobTests
    {
        // Collects the replies broadcast under a name until disposed.
        sealed class Heard<T> : IDisposable
        {
            /// <summary>
            /// Name the listener was added under; Dispose removes it from the same name.
            /// </summary>
            readonly string name;
            /// <summary>
            /// Replies in the order they were broadcast; tests poll its Count to wait for the next
            /// reply.
            /// </summary>
            public readonly List<T> Replies = new List<T>();

            /// <summary>
            /// Subscribes at once, so only broadcasts made after construction are collected.
            /// </summary>
            public Heard(string name)
            {
                this.name = name;
                Messenger<T>.AddListener(name, Add);
            }

            void Add(T reply) { Replies.Add(reply); }

            /// <summary>
            /// Add is used as a method group here and in the constructor; the two delegates are
            /// equal because they share target and method, so RemoveListener is given one equal to
            /// the delegate added.
            /// </summary>
            public void Dispose() { Messenger<T>.RemoveListener(name, Add); }
        }

        // Counts the broadcasts of an event without arguments until disposed.
        sealed class Heard : IDisposable
        {
            readonly string name;
            /// <summary>
            /// Broadcasts heard so far, polled by the tests, e.g. updates.Count == 2 after a second
            /// deck save.
            /// </summary>
            public int Count;

            public Heard(string name)
            {
                this.name = name;
                Messenger.AddListener(name, Add);
            }

            void Add() { Count++; }

            public void Dispose() { Messenger.RemoveListener(name, Add); }
        }

        /// <summary>
        /// Quantity the client's deck manager records for a card across the whole inventory, set
        /// beside game.ServerPlayer.Cards to see that the client has caught up.
        /// </summary>
        static int Copies(int cardId) { return Managers.Deck.GetInventoryForCard(cardId).Quantity; }

        [Fact]
        public void EditDeck_SavesTheDeck_NeverSendsOverTenCards_TakesBackARefusedOne_AndDropsCardsTakenOut()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard updates = new Heard("DECK_UPDATED"))
            {
                // As the edit screen: a card dragged into the deck, then the panel's cards saved.
                ServiceDeckData deck = Managers.Deck.GetDeckByID(1);
                // Starts from the deck's own cards and pads with card 10 until the list is one
                // past MaxDeckCards; with a limit of ten, as the test name has it, the loop stops
                // at eleven cards.
                List<Card> tooMany = Managers.Card.BuildFromCardData(deck.Cards, false);
                while (tooMany.Count <= Managers.Deck.MaxDeckCards)
                    tooMany.Add(Managers.Card.GetCardByID(10));
                // The padded list is saved first, and the assertions below expect it to reach
                // neither the server nor a DECK_UPDATED broadcast.
                Managers.Deck.SetDeckCards(1, deck.CommanderID, tooMany, true);
                Managers.Deck.AddCardToDeck(1, 20);
                // deck still references the object GetDeckByID returned, and the server check
                // below expects its Cards to include the card 20 just added, so this save sends
                // the deck with one copy of it.
                Managers.Deck.SetDeckCards(1, deck.CommanderID, Managers.Card.BuildFromCardData(deck.Cards, false), true);
                // Waits for the first update, then lets half a second more run out, so a second,
                // late update from the padded save would still be counted.
                Assert.True(game.RunUntil(() => updates.Count > 0));
                game.RunUntil(() => false, 0.5f);
                Assert.Equal(1, updates.Count); // the deck over ten cards was never sent
                // Decks[0] on the server is deck 1, which now holds one copy of card 20.
                Assert.Equal(1, game.ServerPlayer.Decks[0].Cards[20]);
                Assert.Contains(Managers.Deck.GetDeckByID(1).Cards, c => c.CardID == 20 && c.Quantity == 1);

                // Three copies of a card owned twice: refused, and the server's deck comes back.
                deck = Managers.Deck.GetDeckByID(1);
                // With one copy already in deck 1, two more adds ask for three copies of card 20,
                // one more than the two owned.
                Managers.Deck.AddCardToDeck(1, 20);
                Managers.Deck.AddCardToDeck(1, 20);
                Managers.Deck.SetDeckCards(1, deck.CommanderID, Managers.Card.BuildFromCardData(deck.Cards, false), true);
                // The refused save still broadcasts DECK_UPDATED, bringing the count to 2, and
                // both sides keep one copy.
                Assert.True(game.RunUntil(() => updates.Count == 2));
                Assert.Equal(1, game.ServerPlayer.Decks[0].Cards[20]);
                Assert.Contains(Managers.Deck.GetDeckByID(1).Cards, c => c.CardID == 20 && c.Quantity == 1);

                // Every Scrapper taken out of the decks: one from deck 1, both from deck 2.
                Managers.Deck.RemoveCardFromDeck(1, 20);
                Managers.Deck.RemoveCardFromDeck(2, 20);
                Managers.Deck.RemoveCardFromDeck(2, 20);
                // GetAllDeckCards spans every deck, so after one removal from deck 1 and two from
                // deck 2 no deck may still list card 20.
                Assert.DoesNotContain(Managers.Deck.GetAllDeckCards(), c => c.CardID == 20);
            }
        }

        // The edit menu slides in from its hidden place beside the deck and sounds when it is in.
        [Fact]
        public void EditMenu_SoundsOnceSlidIn()
        {
            using (TestGame game = TestGame.Boot())
            {
                // A parent at (300, 200, 0); under the Transform stub a child's world position is
                // this plus its local position scaled by the parent's scale.
                GameObject deck = new GameObject("DeckPanel");
                deck.transform.position = new Vector3(300, 200, 0);
                // The setup lambda gives the menu the sprite and the activation sound it uses; the
                // sound is a fresh AudioClip, so finding that very object on the sound source
                // means the menu played it.
                DeckSideMenu menu = ScreenParts.Place<DeckSideMenu>(deck.transform, m => {
                    m.gameObject.AddComponent<tk2dSprite>();
                    m.ActivateCompleteSound = new AudioClip();
                });
                Managers.Audio.soundfxSource.Stop();
                menu.Activate();
                // Half a second for the slide to finish and the sound to start.
                game.RunUntil(() => false, 0.5f);
                Assert.Same(menu.ActivateCompleteSound, Managers.Audio.soundfxSource.clip);
            }
        }

        [Fact]
        public void SwapDeck_MakesTheChosenDeckActive()
        {
            using (TestGame game = TestGame.Boot())
            {
                // The change goes through the server: the test waits for the client's current
                // deck, then checks that the player record and the server agree on deck 2.
                Managers.Deck.SetActiveDeck(2);
                Assert.True(game.RunUntil(() => Managers.Deck.CurrentDeckID == 2));
                Assert.Equal(2, Managers.Player.ActiveDeckID);
                Assert.Equal(2, game.ServerPlayer.ActiveDeckId);
            }
        }

        [Fact]
        public void BuyDeckSlot_ForGoldThenWarBonds_AndTooLittleGoldLeadsToWarBonds()
        {
            using (TestGame game = TestGame.Boot())
            {
                // As the swap-deck popup: after each purchase the decks are fetched again.
                Callback<BuyUpgradeResponse> refresh = response => Managers.Deck.RefreshDecks();
                // Kept for the whole test and removed in finally, so the listener goes even when
                // an assertion throws.
                Messenger<BuyUpgradeResponse>.AddListener("STORE_UPGRADE_PURCHASE", refresh);
                try
                {
                    // As the swap-deck popup on a tap of a locked slot: the price shown, then the popup.
                    BuyDeckSlotPopup popup = ScreenParts.Place<BuyDeckSlotPopup>(new GameObject("SwapDeckPopup").transform);
                    // ServerPlayer.Money is the gold the client shows; 100 is too little for the
                    // gold slot, yet Refresh still shows the gold price and hides the war bond
                    // one.
                    game.ServerPlayer.Money = 100;
                    popup.Refresh();
                    Assert.Equal(new[] { true, false }, new[] { popup.GoldText.gameObject.activeSelf, popup.WarBondText.gameObject.activeSelf });
                    // The buy is sent with too little gold, and the refusal comes back as a Popup
                    // with the server's message.
                    popup.OpenPopup();
                    popup.BuyButtonTapped();
                    Assert.True(game.RunUntil(() => TestGame.Shown<Popup>() != null));
                    Popup said = TestGame.Shown<Popup>();
                    Assert.Equal(new[] { "Buy Upgrade", "You do not have enough gold." }, new[] { said.TitleText, said.DetailText });
                    // The server still has two decks after the refusal.
                    Assert.Equal(2, game.ServerPlayer.Decks.Count);
                    // Closing the refusal leads on to the war bond purchase popup.
                    said.CloseButtonTapped();
                    Assert.NotNull(TestGame.Shown<BuyWarBondPopup>());

                    // With 1000 gold the slot is bought and 500 gold is left, so this slot cost
                    // 500; afterwards the gold upgrade can't be bought again, while the war bond
                    // one now can.
                    game.ServerPlayer.Money = 1000;
                    popup.Refresh();
                    popup.OpenPopup();
                    popup.BuyButtonTapped();
                    Assert.True(game.RunUntil(() => Managers.Deck.Decks.Count == 3));
                    Assert.Equal(500, Managers.Player.Gold);
                    Assert.False(Managers.Store.DeckSlotGoldUpgrade.CanPurchase);
                    Assert.True(Managers.Store.DeckSlotWBUpgrade.CanPurchase);

                    // Refresh now swaps to the war bond price, whose text is WarBondCost.
                    popup.Refresh();
                    Assert.Equal(new[] { false, true }, new[] { popup.GoldText.gameObject.activeSelf, popup.WarBondText.gameObject.activeSelf });
                    Assert.Equal(Managers.Store.DeckSlotWBUpgrade.WarBondCost.ToString(), popup.WarBondText.text);
                    popup.OpenPopup();
                    popup.BuyButtonTapped();
                    Assert.True(game.RunUntil(() => Managers.Deck.Decks.Count == 4));
                    // War bonds end at 100 less the slot's war bond cost, so the player began with
                    // 100; after this the war bond slot can't be bought either.
                    Assert.Equal(100 - Managers.Store.DeckSlotWBUpgrade.WarBondCost, Managers.Player.WarBonds);
                    Assert.False(Managers.Store.DeckSlotWBUpgrade.CanPurchase);
                }
                finally
                {
                    Messenger<BuyUpgradeResponse>.RemoveListener("STORE_UPGRADE_PURCHASE", refresh);
                }
            }
        }

        [Fact]
        public void BuyPacks_ForGoldAndWarBonds_AndNotWithTooFewWarBonds()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<BuyResponse> bought = new Heard<BuyResponse>("STORE_PURCHASE"))
            {
                // The client's card count before buying; the server's total is compared with it at
                // the end.
                int owned = Managers.Deck.GetTotalCardsOwned();
                // Pack 1 for gold gives one card; 800 left is 1000 less the 200 the pack panel
                // test shows as pack 1's price.
                Managers.Store.BuyPackGold(1);
                Assert.True(game.RunUntil(() => bought.Replies.Count == 1));
                Assert.Single(bought.Replies[0].NewCards);
                Assert.Equal(800, Managers.Player.Gold);

                // Pack 2 for war bonds gives three cards; 70 left is 100 less the 30 shown for
                // pack 2, and four cards were added in all.
                Managers.Store.BuyPackTokens(2);
                Assert.True(game.RunUntil(() => bought.Replies.Count == 2));
                Assert.Equal(3, bought.Replies[1].NewCards.Count);
                Assert.Equal(70, Managers.Player.WarBonds);
                Assert.Equal(owned + 4, Managers.Deck.GetTotalCardsOwned());

                // Tokens are the server's war bonds; 10 is less than the pack's 30, so the third
                // buy is refused with its message, with nothing spent and no card added.
                game.ServerPlayer.Tokens = 10;
                Managers.Store.BuyPackTokens(2);
                Assert.True(game.RunUntil(() => bought.Replies.Count == 3));
                Assert.False(bought.Replies[2].Response.Result);
                Assert.Equal("You do not have enough war bonds.", bought.Replies[2].Response.ResultMessage);
                Assert.Equal(10, game.ServerPlayer.Tokens);
                // The server's total, summed over every card, equals the client's count from
                // before plus the four bought.
                Assert.Equal(owned + 4, game.ServerPlayer.Cards.Values.Sum());
            }
        }

        // The store's pack panel has three buttons: one tapped before the packs are shown, or with
        // no pack behind it, does nothing, and a button whose pack is no longer offered shows no price.
        [Fact]
        public void PackPanel_ButtonsWithNoPackShowAndBuyNothing()
        {
            using (TestGame game = TestGame.Boot())
            {
                // A null parent: the panel stands alone, with one pack icon, currency icon and
                // cost label for each of its three buttons.
                StorePackPanel panel = ScreenParts.Place<StorePackPanel>(null, p => {
                    p.packIcons = Enumerable.Range(0, 3).Select(i => ScreenParts.Part<tk2dSprite>(p.gameObject, "Pack" + i)).ToArray();
                    p.currencyIcons = Enumerable.Range(0, 3).Select(i => ScreenParts.Part<tk2dSprite>(p.gameObject, "Currency" + i)).ToArray();
                    p.costLabels = Enumerable.Range(0, 3).Select(i => ScreenParts.Part<tk2dTextMesh>(p.gameObject, "Cost" + i)).ToArray();
                });
                // Tapped before any Refresh, when the panel has no packs yet; the test needs it to
                // throw nothing.
                panel.BuyPack1();
                List<ServiceStorePackData> offered = Managers.Store.StorePacks;
                // A first Refresh with an extra PackID 3 fills the third button, then a second
                // with only the offered packs leaves that button with no pack behind it.
                panel.Refresh(null, offered.Concat(new[] { new ServiceStorePackData { PackID = 3, GoldCost = 100, Picture = "pack_core" } }).ToList());
                panel.Refresh(null, offered);
                // The two offered packs cost 200 and 30, and the third label is emptied.
                Assert.Equal(new[] { "200", "30", "" }, panel.costLabels.Select(label => label.text));
                // The button with no pack behind it; again nothing may throw.
                panel.BuyPack3();
            }
        }

        // The store screen's promos, each bought through its popup: the card offer through the info
        // popup (refused once the price shown has changed), a draw from the gacha box through the
        // gacha popup, and the bundle through the app store, credited with its cards once paid.
        [Fact]
        public void BuyPromo_CardGachaDrawAndBundle_ThroughTheirPopups()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<BuyResponse> bought = new Heard<BuyResponse>("STORE_PURCHASE"))
            using (Heard listed = new Heard("IAP_ITEMS_UPDATED"))
            using (Heard<string> unpaid = new Heard<string>("IAP_PURCHASE_FAILED"))
            {
                // The store screen with its banner and the main nav's war bond popup; the test
                // waits for IAP_ITEMS_UPDATED, the app store's product list, before buying
                // anything.
                StoreController store = ScreenParts.Place<StoreController>(null, s => {
                    s.storeBanner = ScreenParts.Place<StoreBanner>(s.transform, banner => banner.storeController = s);
                    s.WarBondPopup = Managers.ScreenMgr.MainNav.WarBondPopup;
                });
                Assert.True(game.RunUntil(() => listed.Count > 0));
                // The confirm popup's card slot, read after each purchase to see which card the
                // screen shows as bought.
                InventoryCard shown = store.ConfirmSinglePopup.CardSlot;

                // Promo 40 opens the info popup for the Stalker and Yes buys it: one copy is owned
                // and 85 war bonds are left, so the offer cost 15.
                store.BuyPromoItem(40);
                Assert.Equal("Stalker", store.storeInfoPopup.TitleLabel.text);
                store.storeInfoPopup.YesTapped();
                Assert.True(game.RunUntil(() => bought.Replies.Count == 1));
                Assert.Equal(40, shown.CardID);
                Assert.Equal(1, Copies(40));
                Assert.Equal(85, Managers.Player.WarBonds);

                // Lowering the client's copy of the price by 5 makes the price shown differ from
                // the server's, so the purchase is refused with a popup and the server still has
                // one copy.
                Managers.Store.GetPromoItem(40).WarBondCost -= 5;
                store.BuyPromoItem(40);
                store.storeInfoPopup.YesTapped();
                Assert.True(game.RunUntil(() => TestGame.Shown<Popup>() != null));
                Popup said = TestGame.Shown<Popup>();
                Assert.Equal(new[] { "Purchase failed", "The price of this offer has changed." }, new[] { said.TitleText, said.DetailText });
                said.CloseButtonTapped();
                Assert.Equal(1, game.ServerPlayer.Cards[40]);

                // Promo 90 is a gacha box; its cost text holds the price, 10, then the war bonds
                // left, 85.
                store.BuyPromoItem(90);
                GachaPopup gacha = store.gachaPopup;
                Assert.Equal("10 [85 Left]", gacha.cost.text);
                gacha.PurchaseGacha();
                // The count waited for is 3, not 2, because the refused purchase above also
                // broadcast a STORE_PURCHASE reply.
                Assert.True(game.RunUntil(() => bought.Replies.Count == 3));
                // The drawn card is one from the box and the only one marked as used once, and 85
                // less 10 leaves 75 in the cost text.
                Assert.Contains(shown.CardID, new[] { 20, 40, 2011 });
                // The box's cards are cast to ServiceCardData to read NumUsed.
                List<ServiceCardData> box = Managers.Store.GetPromoItem(90).gachaData.Cards.Cast<ServiceCardData>().ToList();
                Assert.Equal(new[] { shown.CardID }, box.Where(c => c.NumUsed == 1).Select(c => c.CardID));
                Assert.Equal("10 [75 Left]", gacha.cost.text);

                // Promo 91 is a bundle sold through the app store under the product id in Bundle;
                // the info popup shows that product's price text from Managers.IAP.
                ServicePromoItemData bundle = Managers.Store.GetPromoItem(91);
                store.BuyPromoItem(91);
                Assert.Equal(Managers.IAP.Items.Single(item => item.ProductID == bundle.Bundle).WarBondCost, store.storeInfoPopup.PriceText.text);
                store.storeInfoPopup.YesTapped();
                // Unpaid, the purchase fails through IAP_PURCHASE_FAILED, and the server's war
                // bonds stay at 75.
                Assert.True(game.RunUntil(() => unpaid.Replies.Count == 1));
                Assert.Equal(75, game.ServerPlayer.Tokens);

                // Once marked paid, the same bundle credits 60 war bonds (75 to 135) and its
                // cards, with card 30 shown as bought.
                StoreKitBinding.MarkPurchasePaid(bundle.Bundle);
                store.BuyPromoItem(91);
                store.storeInfoPopup.YesTapped();
                Assert.True(game.RunUntil(() => Managers.Player.WarBonds == 135));
                Assert.Equal(30, shown.CardID);
                Assert.Equal(new[] { 3, 2 }, new[] { Copies(30), Copies(2001) });
            }
        }

        [Fact]
        public void Refills_EnergyStaminaAndShield_ForWarBonds()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<BuyRefillResponse> bought = new Heard<BuyRefillResponse>("STORE_REFILL_PURCHASE"))
            {
                // Energy and stamina are emptied on the server so each refill has something to
                // fill.
                game.ServerPlayer.Energy = 0;
                game.ServerPlayer.Stamina = 0;
                Managers.Store.BuyEnergyRefill();
                Assert.True(game.RunUntil(() => bought.Replies.Count == 1));
                // Energy is read from the player record and stamina from the reply's UserData; a
                // shield counts when its end time is later than game time.
                Assert.Equal(Managers.Player.MaxEnergy, Managers.Player.Energy);
                Managers.Store.BuyStaminaRefill();
                Assert.True(game.RunUntil(() => bought.Replies.Count == 2));
                Assert.Equal(Managers.Player.MaxStamina, bought.Replies[1].UserData.Stamina);
                Managers.Store.BuyShields();
                Assert.True(game.RunUntil(() => bought.Replies.Count == 3));
                Assert.True(Managers.Player.ShieldEndTime > Managers.GameTime.seconds);
                Assert.All(bought.Replies, reply => Assert.True(reply.Response.Result));
                // Each refill's war bond cost is taken off the starting 100.
                Assert.Equal(100 - Managers.Store.WarBondEnergyCost - Managers.Store.WarBondStaminaCost - Managers.Store.WarBondShieldCost,
                    Managers.Player.WarBonds);
            }
        }

        [Fact]
        public void UpgradeCard_SpendsPointsAndItem_AndFailsWithTooFewPoints()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard upgraded = new Heard("UPGRADE_CARD_SUCCESS"))
            using (Heard<string> failed = new Heard<string>("UPGRADE_CARD_FAILED"))
            {
                // Trooper (level 1, common): 20 points and one Scrap Plating; upgraded in the deck.
                Managers.Store.UpgradeCard(10, 1);
                Assert.True(game.RunUntil(() => upgraded.Count == 1));
                // 50 points less the 20 spent leave 30, and item 1 is left at two.
                Assert.Equal(30, Managers.Player.SalvagePoints);
                Assert.Equal(2, Managers.Item.GetNumOwned(1));
                // One Trooper became card 11, its next level, leaving two; card 11 also took its
                // place in deck 1.
                Assert.Equal(2, Copies(10));
                Assert.Equal(1, Copies(11));
                Assert.Contains(Managers.Deck.GetDeckByID(1).Cards, c => c.CardID == 11 && c.Quantity == 1);
                Assert.Equal(1, game.ServerPlayer.Progress[1]);

                // Heavy Walker needs 40 points.
                Managers.Store.UpgradeCard(30, 0);
                // With 30 points against the 40 needed, the failure comes as an
                // UPGRADE_CARD_FAILED message and no points are spent.
                Assert.True(game.RunUntil(() => failed.Replies.Count == 1));
                Assert.Equal("You need more salvage points.", failed.Replies[0]);
                Assert.Equal(30, game.ServerPlayer.Salvage);
            }
        }

        [Fact]
        public void SalvageCard_GivesItsLevelsPoints_AndRefusesACardNotOwned()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard salvaged = new Heard("SALVAGE_CARD_SUCCESS"))
            using (Heard<string> failed = new Heard<string>("SALVAGE_CARD_FAILED"))
            {
                Managers.Store.SalvageCard(20);
                Assert.True(game.RunUntil(() => salvaged.Count == 1));
                // Card 20 gives 5 points, so 50 becomes 55, and one of its two copies is left.
                Assert.Equal(55, Managers.Player.SalvagePoints);
                Assert.Equal(1, Copies(20));
                Assert.Equal(1, game.ServerPlayer.Decks[1].Cards[20]); // the deck keeps what is owned
                Assert.Equal(1, game.ServerPlayer.Progress[5]);

                // The booted player doesn't own card 40, so the salvage fails and the points stay
                // at 55.
                Managers.Store.SalvageCard(40);
                Assert.True(game.RunUntil(() => failed.Replies.Count == 1));
                Assert.Equal(55, game.ServerPlayer.Salvage);
            }
        }

        // A card with its play time, which the salvage panel compares with the next card's.
        static InventoryCard TimedCard(GameObject root, string name)
        {
            // Built under the given root, with the time label and clock icon parts it needs.
            InventoryCard card = ScreenParts.Card<InventoryCard>(root, name);
            card.TimeLabelSlot = ScreenParts.Part<tk2dTextMesh>(card.gameObject, "Time");
            card.ClockIconSlot = ScreenParts.Part<tk2dSprite>(card.gameObject, "Clock");
            return card;
        }

        // The upgrade screen's inventory and salvage panels over the player's cards and points as
        // the server now holds them.
        static SalvagePanel UpgradeScreen(TestGame game, int salvagePoints, params int[] cards)
        {
            // Each id adds one copy on the server, so an id listed twice adds two.
            foreach (int card in cards)
                game.ServerPlayer.Cards[card] = (game.ServerPlayer.Cards.TryGetValue(card, out int owned) ? owned : 0) + 1;
            game.ServerPlayer.Salvage = salvagePoints;
            // The client fetches again, and its points matching salvagePoints are taken as the
            // sign that the refresh has landed.
            Managers.Initialization.ForceRefresh();
            Assert.True(game.RunUntil(() => Managers.Player.SalvagePoints == salvagePoints));

            GameObject root = new GameObject("UpgradeScreen");
            // The root stays inactive until every part and reference is set; it is then activated
            // and given one engine step before the panel is returned.
            root.SetActive(false);
            UpgradeInventoryPanel inventory = ScreenParts.Part<UpgradeInventoryPanel>(root, "Inventory");
            // The card template sits under ScreenParts.Prefabs() rather than under the root.
            inventory.CardTemplate = ScreenParts.Card<InventoryCard>(ScreenParts.Prefabs().gameObject, "Card").transform;
            inventory.CardAnchor = ScreenParts.Child(root, "Cards").transform;
            inventory.cardCountLabel = ScreenParts.Part<tk2dTextMesh>(root, "Count");
            SalvagePanel panel = ScreenParts.Place<SalvagePanel>(root.transform, p => {
                p.Inventory = inventory;
                p.SalvageCard = TimedCard(root, "SalvageCard");
                p.NextUpgradeCard = TimedCard(root, "NextCard");
            });
            root.SetActive(true);
            EngineLoop.Step();
            return panel;
        }

        // Salvage asks once, and no second salvage starts while the first one's effect plays; a
        // card selected later whose points would pass the cap asks again.
        [Fact]
        public void SalvageScreen_AsksOnce_TakesNoTapDuringItsEffect_AndAsksBeforeTheCap()
        {
            using (TestGame game = TestGame.Boot())
            {
                // Eleven cards outside the decks: a Trooper (5 points) first, a Bunker of level 2
                // (20 points) first on the second page.
                SalvagePanel panel = UpgradeScreen(game, 980, 10, 11, 12, 20, 21, 2011, 2012, 31, 2001, 2002);
                // 980 salvage points against a cap of 1000, with card 10 selected first.
                Assert.Equal(10, panel.SalvageCard.CardID);
                panel.SalvageTapped();
                Assert.NotNull(TestGame.Shown<ConfirmSalvagePopup>());
                // The second tap comes while the first salvage's effect plays and must start
                // nothing: after a second the server holds three Troopers (the booted three, plus
                // one added, less one salvaged), and the label reads 985/1000, which is 980 plus
                // 5.
                panel.SalvageConfirmTapped();
                panel.SalvageTapped();
                game.RunUntil(() => false, 1f);
                Assert.Equal(3, game.ServerPlayer.Cards[10]);
                Assert.Equal("985/1000", panel.SalvagePointsLabel.text);

                // The second page selects the Bunker of level 2; 985 plus 20 would pass 1000, so
                // the tap asks again, and without a confirm nothing is salvaged.
                panel.Inventory.NextArrowTapped();
                Assert.Equal(2002, panel.SalvageCard.CardID);
                panel.SalvageTapped();
                Assert.NotNull(TestGame.Shown<ConfirmSalvagePopup>());
                game.RunUntil(() => false, 0.5f);
                Assert.Equal(985, game.ServerPlayer.Salvage);
            }
        }

        // An upgrade on the second page selects the upgraded card, not the copy left.
        [Fact]
        public void UpgradeScreen_SelectsTheUpgradedCardOnTheSecondPage()
        {
            using (TestGame game = TestGame.Boot())
            {
                // Ten cards outside the decks on the first page, then two Stalkers and the next
                // level's.
                SalvagePanel panel = UpgradeScreen(game, 100, 11, 12, 20, 21, 2011, 2012, 31, 2002, 40, 40, 41);
                // The second page opens on a Stalker, card 40; the upgrade gives the server a
                // second card 41, the one added plus the new one.
                panel.Inventory.NextArrowTapped();
                Assert.Equal(40, panel.SalvageCard.CardID);
                panel.UpgradeTapped();
                Assert.True(game.RunUntil(() => game.ServerPlayer.Cards[41] == 2));
                // Two seconds for the upgrade's effect, after which both the inventory's selection
                // and the salvage card are the upgraded card, not the Stalker left.
                game.RunUntil(() => false, 2f);
                Assert.Equal(41, panel.Inventory.SelectedCard.CardID);
                Assert.Equal(41, panel.SalvageCard.CardID);
            }
        }

        [Fact]
        public void FuseCard_SpendsTheRecipesCards()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard fused = new Heard("UPGRADE_CARD_SUCCESS"))
            {
                // Iron Titan: two Heavy Walkers and two Troopers, some of them in decks, so the
                // screen asks first and fuses on the confirm.
                Recipe recipe = Managers.Fusion.GetRecipeByID(50);
                // The recipe can't be made surely but can be made with a confirm, because it needs
                // cards that sit in decks.
                Assert.False(Managers.Fusion.CanMakeSurely(recipe));
                Assert.True(Managers.Fusion.CanMakeConfirm(recipe));
                Managers.Store.FuseCard(50);
                Assert.True(game.RunUntil(() => fused.Count == 1));
                // One Iron Titan is made and both Heavy Walkers are spent; of three Troopers two
                // are spent, leaving one, and the Heavy Walker also leaves deck 1.
                Assert.Equal(1, Copies(50));
                Assert.Equal(0, Copies(30));
                Assert.Equal(1, Copies(10));
                Assert.DoesNotContain(Managers.Deck.GetDeckByID(1).Cards, c => c.CardID == 30);
                Assert.Equal(1, game.ServerPlayer.Progress[3]);
                // Without the spent cards the recipe can't be made again.
                Assert.False(Managers.Fusion.CanMakeConfirm(recipe));
            }
        }

        [Fact]
        public void CraftItem_SpendsTheBlueprintsItemsForItsCommander()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<BuyResponse> crafted = new Heard<BuyResponse>("STORE_PURCHASE"))
            {
                // As the commander screen: the items fetched, then the blueprint completed. The
                // screen opens on the last blueprint unlocked, and each cell is named by its card.
                game.ServerPlayer.Items[3] = 2;
                Managers.Item.getItems();
                Assert.True(game.RunUntil(() => Managers.Item.GetNumOwned(3) == 2));
                // A grid of two rows, eight item sprites, the card slot and an ArtifactBox
                // template, whose setup gives it a card template and a link back to the panel.
                ArtifactsPanel panel = ScreenParts.Place<ArtifactsPanel>(null, p => {
                    p.gridRows = 2;
                    p.items = Enumerable.Range(0, 8).Select(i => ScreenParts.Part<tk2dSprite>(p.gameObject, "Item" + i)).ToArray();
                    p.cardSlot = ScreenParts.Card<InventoryCard>(p.gameObject, "CardSlot");
                    p.gridElement = ScreenParts.Place<ArtifactBox>(p.transform, box => {
                        box.cardTemplate = ScreenParts.Card<InventoryCard>(box.gameObject, "Card");
                        box.mainPanel = p;
                    });
                });
                // Two engine steps before the grid is read; the boxes' names are checked only
                // after them.
                EngineLoop.Step();
                EngineLoop.Step();
                // One box per commander, named by its card, in this order.
                Assert.Equal(new[] { "Commander Vex", "Warlord Krag", "Overmind Zyx", "Seraph Auriel" },
                    panel.GetComponentsInChildren<ArtifactBox>().Select(box => box.nameLabel.text));
                // The card slot opens on card 1011, the last blueprint unlocked.
                Assert.Equal(1011, panel.cardSlot.CardID);
                panel.CompleteTapped();
                Assert.True(game.RunUntil(() => crafted.Replies.Count == 1));
                // The reply brings card 1011 as both the single new card and the new commander;
                // afterwards one of item 1 and none of item 2 are left, and one copy of 1011 is
                // owned.
                Assert.Equal(1011, crafted.Replies[0].NewCards.Single().CardID);
                Assert.Equal(1011, crafted.Replies[0].NewCommander);
                Assert.Equal(1, Managers.Item.GetNumOwned(1));
                Assert.Equal(0, Managers.Item.GetNumOwned(2));
                Assert.Equal(1, Copies(1011));
            }
        }

        [Fact]
        public void UnlockCommander_SpendsAPromotionPoint()
        {
            using (TestGame game = TestGame.Boot())
            using (Heard<BuyResponse> unlocked = new Heard<BuyResponse>("STORE_PURCHASE"))
            {
                // The promotion point spent leaves none, and the commander's card 1011 is owned
                // once.
                Managers.Store.UnlockCommander(1011);
                Assert.True(game.RunUntil(() => unlocked.Replies.Count == 1));
                Assert.Equal(1011, unlocked.Replies[0].NewCommander);
                Assert.Equal(0, Managers.Player.PromotionPoints);
                Assert.Equal(1, Copies(1011));
            }
        }

        /// <summary>
        /// Builds a faction from blueprints matched by card id; Single throws unless exactly one
        /// blueprint has each id.
        /// </summary>
        static FactionCommanders Faction(params int[] cardIds)
        {
            FactionCommanders faction = new FactionCommanders();
            foreach (int cardId in cardIds)
                faction.AddCommander(Managers.Item.GetAllBlueprints().Single(b => b.card == cardId));
            return faction;
        }

        // The commander screen's row of a faction shown again for a faction with fewer commanders:
        // the slots left over are empty, and a tap on one buys nothing.
        [Fact]
        public void CommandersRow_ForAFactionWithFewerCommanders_EmptiesTheSlotsLeftOver()
        {
            using (TestGame game = TestGame.Boot())
            {
                // Makes a slot under the row, with its sprite and a link back to the row.
                Func<CommandersBox, CommanderSlot> slot = b => ScreenParts.Place<CommanderSlot>(b.transform, s => { s.gameObject.AddComponent<tk2dSprite>(); s.mainPanel = b; });
                CommandersBox row = ScreenParts.Place<CommandersBox>(null, b => {
                    b.slot1 = slot(b);
                    b.slot2 = slot(b);
                    b.slot3 = slot(b);
                });
                // The row is shown with three commanders, then again with one, and only the first
                // slot's portrait stays on.
                row.UpdateElement(0, Faction(1001, 1011, 1021));
                row.UpdateElement(0, Faction(1031));
                Assert.Equal(new[] { true, false, false }, new[] { row.slot1, row.slot2, row.slot3 }.Select(s => s.portrait.gameObject.activeSelf));
                // A tap on the emptied second slot must not open the unlock confirm.
                row.slot2.Tapped();
                Assert.NotEqual("Unlock Commander", row.confirmPopup.TitleText);

                // old_CommandersBox is checked the same way, through its second slot only.
                old_CommandersBox oldRow = ScreenParts.Place<old_CommandersBox>(null, b => {
                    b.slot2 = ScreenParts.Place<old_CommanderSlot>(b.transform, s => { s.gameObject.AddComponent<tk2dSprite>(); s.mainPanel = b; });
                });
                oldRow.UpdateElement(0, Faction(1001, 1011));
                oldRow.UpdateElement(0, Faction(1031));
                Assert.False(oldRow.slot2.portrait.gameObject.activeSelf);
            }
        }

        /// <summary>
        /// The crate of the shown daily bonus popup at that index; this throws if the popup isn't
        /// shown or if not exactly one crate has that index.
        /// </summary>
        static Reward Crate(int index)
        {
            return TestGame.Shown<DailyBonusPopup>().GetComponentsInChildren<Reward>().Single(crate => crate.BonusIndex == index);
        }

        // The popup the first screen offers: a pick refused (the bonus was used meanwhile) shows
        // the server's message; offered again on the next screen, the picked crate shows what the
        // player got, and the others what they held: the first day's middle crate, a card.
        [Fact]
        public void DailyBonus_PickedFromACrate_OnceADay()
        {
            using (TestGame game = TestGame.Boot())
            {
                // Saved to be put back later. Setting BonusDay to today's day number marks the
                // bonus used; whole Unix seconds over 86400 give UTC days, e.g. 172800 seconds
                // give day 2.
                long bonusDay = game.ServerPlayer.BonusDay;
                game.ServerPlayer.BonusDay = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
                // A pick while the bonus is used: the refusal popup carries the server's message,
                // and the bonus popup closes.
                Crate(1).RewardTapped();
                Assert.True(game.RunUntil(() => TestGame.Shown<Popup>() != null));
                Popup said = TestGame.Shown<Popup>();
                Assert.Equal(new[] { "Daily Bonus", "The daily bonus was already used today." }, new[] { said.TitleText, said.DetailText });
                Assert.Null(TestGame.Shown<DailyBonusPopup>());

                // With the old day back, going to Home offers the popup again.
                game.ServerPlayer.BonusDay = bonusDay;
                Assert.True(Managers.ScreenMgr.NavigateTo(TScreen.Home));
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Home));
                DailyBonusPopup popup = TestGame.Shown<DailyBonusPopup>();
                // Gold, points and the server's cards are recorded before the pick, to find what
                // it gave.
                int gold = Managers.Player.Gold, points = Managers.Player.SalvagePoints;
                var owned = new Dictionary<int, int>(game.ServerPlayer.Cards);
                Crate(0).RewardTapped();
                // After the pick the OK button shows and the message hides; the wait then lasts
                // until crate 1 shows a card and crate 2 an amount of 20, as the other crates
                // reveal what they held.
                Assert.True(game.RunUntil(() => popup.OKButton.gameObject.activeSelf));
                Assert.False(popup.Message.gameObject.activeSelf);
                Assert.True(game.RunUntil(() => Crate(1).CardSlot.CardID != 0 && Crate(2).RewardAmount == "20"));
                int card = Crate(1).CardSlot.CardID;
                Assert.True(Crate(1).CardSlot.gameObject.activeSelf);
                Assert.True(Crate(2).SalvagePointSlot.gameObject.activeSelf);
                // Gold gained plus points gained, and zero means the bonus was a card; a crate of
                // 20 points gives 20, which must then be the picked crate's amount text.
                int got = Managers.Player.Gold - gold + Managers.Player.SalvagePoints - points;
                if (got == 0) {
                    // The card was the bonus: the picked crate shows it, and the next update brings it.
                    Assert.Equal(card, Crate(0).CardSlot.CardID);
                    // The server already has one more copy, and the client's count may lag behind,
                    // so it is waited for.
                    Assert.Equal(owned.GetValueOrDefault(card) + 1, game.ServerPlayer.Cards[card]);
                    Assert.True(game.RunUntil(() => Copies(card) == game.ServerPlayer.Cards[card]));
                }
                else
                    Assert.Equal(got.ToString(), Crate(0).RewardAmount);
            }
        }

        // A store tile the grid moves on to another entry before the earlier entry's picture has
        // come: only the picture of the entry shown stays on it.
        [Fact]
        public void StoreTile_MovedToAnotherEntry_ShowsOnlyItsPicture()
        {
            using (TestGame game = TestGame.Boot())
            {
                // A tile with the sprite and TutorialElement it needs.
                StoreGridBox tile = ScreenParts.Place<StoreGridBox>(null, t => {
                    t.gameObject.AddComponent<tk2dSprite>();
                    t.gameObject.AddComponent<TutorialElement>();
                });
                // Two entries are put on slot 0 one after the other, before the first picture can
                // come. The wait is for a picture and then half a second more for a late one, and
                // the tile must end with just one.
                tile.UpdateElement(0, new StoreData { ItemTitle = "Offer", WebImage = "offer_a.png", Cost = "", CostIcon = "", PromoID = 40 });
                tile.UpdateElement(0, new StoreData { ItemTitle = "Offer", WebImage = "offer_b.png", Cost = "", CostIcon = "", PromoID = 41 });
                Assert.True(game.RunUntil(() => tile.image.transform.childCount > 0));
                game.RunUntil(() => false, 0.5f);
                Assert.Equal(1, tile.image.transform.childCount);
            }
        }

        /// <summary>
        /// Empty when the war bond popup isn't shown, so tests can poll Length without a null
        /// check.
        /// </summary>
        static StoreGridBox[] Tiles()
        {
            BuyWarBondPopup popup = TestGame.Shown<BuyWarBondPopup>();
            return popup == null ? new StoreGridBox[0] : popup.GetComponentsInChildren<StoreGridBox>();
        }

        // From the nav bar: the popup's tiles show the app store's products; an unpaid purchase
        // fails with its message shown, a paid one is verified and credited.
        [Fact]
        public void BuyWarBonds_UnpaidFails_PaidIsVerifiedAndCredited()
        {
            using (TestGame game = TestGame.Boot())
            {
                NavBar nav = Managers.ScreenMgr.MainNav;
                nav.AddWarBondsTapped();
                // The popup's three tiles are titled by their war bond amounts.
                Assert.True(game.RunUntil(() => Tiles().Length == 3));
                Assert.Equal(new[] { "50", "120", "300" }, Tiles().Select(tile => tile.titleLabel.text));

                // The first product is unpaid: the failure popup names its product id, and the war
                // bond popup closes.
                Tiles()[0].OnTapped();
                Assert.True(game.RunUntil(() => TestGame.Shown<Popup>() != null));
                Assert.Equal("Transaction failed. The purchase of warbonds.50 was not paid.", TestGame.Shown<Popup>().DetailText);
                Assert.Null(TestGame.Shown<BuyWarBondPopup>());

                // Paid, the 120 product is verified and credited: the nav shows 220, the starting
                // 100 plus 120, and the server records 120 bought.
                StoreKitBinding.MarkPurchasePaid("warbonds.120");
                nav.AddWarBondsTapped();
                Assert.True(game.RunUntil(() => Tiles().Length == 3));
                Tiles()[1].OnTapped();
                Assert.True(game.RunUntil(() => nav.WarBondText.text == "220"));
                Assert.Null(TestGame.Shown<BuyWarBondPopup>());
                Assert.Equal(120, game.ServerPlayer.TokensBought);
            }
        }

        [Fact]
        public void DebugScreen_AddsCurrencyResetsTheDailyBonusAndReloads()
        {
            using (TestGame game = TestGame.Boot())
            {
                NavBar nav = Managers.ScreenMgr.MainNav;
                Assert.True(nav.DebugButton.gameObject.activeSelf);
                // The tap loads DebugScreen; the test then builds that screen's controller itself,
                // with its three text slots on one object, and steps once so it starts.
                nav.DebugTapped();
                Assert.True(game.RunUntil(() => Application.loadedLevelName == "DebugScreen"));
                GameObject screen = new GameObject("Debug");
                DebugController debug = screen.AddComponent<DebugController>();
                debug.UserIDSlot = screen.AddComponent<tk2dTextMesh>();
                debug.PasswordSlot = screen.AddComponent<tk2dTextMesh>();
                debug.VersionSlot = screen.AddComponent<tk2dTextMesh>();
                EngineLoop.Step();
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.DebugScreen)); // the fade in is over

                // Each tap adds on the server: gold goes from 1000 to 2000, war bonds from 100 to
                // 200 and points from 50 to 150.
                debug.AddGoldTapped();
                Assert.True(game.RunUntil(() => Managers.Player.Gold == 2000));
                debug.AddWarBondsTapped();
                Assert.True(game.RunUntil(() => Managers.Player.WarBonds == 200));
                debug.AddSalvagePointsTapped();
                Assert.True(game.RunUntil(() => Managers.Player.SalvagePoints == 150));

                // A bonus used today, then reset.
                game.ServerPlayer.BonusDay = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
                Managers.Initialization.ForceRefresh();
                // The refresh's last response reports no daily bonus while it is used, and the
                // reset brings it back.
                Assert.True(game.RunUntil(() => !Managers.Initialization.LastResponse.Response.DailyBonus));
                debug.ResetDailyBonusTapped();
                Assert.True(game.RunUntil(() => Managers.Initialization.LastResponse.Response.DailyBonus));

                // Force reload restarts the managers through the reset screen, and the screen it
                // lands on offers the bonus.
                debug.ForceReloadTapped();
                // The test adds the ResetController the reset level would hold; it leads on to
                // MissionScreen, where the bonus popup is offered again.
                Assert.True(game.RunUntil(() => Application.loadedLevelName == "ResetScreen"));
                new GameObject("Reset").AddComponent<ResetController>();
                Assert.True(game.RunUntil(() => Application.loadedLevelName == "MissionScreen"));
                Assert.True(game.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Mission));
                Assert.IsType<DailyBonusPopup>(UnityEngine.Object.FindObjectOfType(typeof(DailyBonusPopup)));
            }
        }
    }
}
