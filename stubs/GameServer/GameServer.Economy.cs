// The stand-in server's decks, the store, cards and items, refills, the daily bonus, war bonds and the debug calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class GameServer
    {
        public const int MaxDeckCards = 10, ShieldTime = 86400;

        // The app store's products: id, war bonds and cards given, icon and price in US dollars. A
        // product with cards is a bundle, sold through its store promo and hidden from the war-bond list.
        static readonly (string Id, int WarBonds, int[] Cards, string Icon, string Price)[] Products = {
            ("warbonds.50", 50, new int[0], "graphic_wb_1", "4.99"), ("warbonds.120", 120, new int[0], "graphic_wb_3", "9.99"),
            ("warbonds.300", 300, new int[0], "graphic_wb_5", "19.99"), ("bundle.fieldkit", 60, new[] { 30, 2001 }, "graphic_wb_3", "9.99")
        };

        // App-store transactions already credited: a receipt counts once.
        readonly HashSet<string> usedTransactions = new HashSet<string>();

        void AddEconomyCalls()
        {
            Handle("setDeckCards", SetDeckCards);
            Handle("setActiveDeck", SetActiveDeck);
            Handle("buyUpgrade", BuyUpgrade);
            Handle("getStoreData", request => new JsonObject {
                ["store_packs"] = StorePacks(), ["store_promos"] = StorePromos(request.Player), ["store_banner"] = StoreBanner()
            });
            Handle("buyPackGold", request => BuyPack(request, true));
            Handle("buyPackTokens", request => BuyPack(request, false));
            Handle("buyStorePromoGold", request => BuyPromo(request, true));
            Handle("buyStorePromoTokens", request => BuyPromo(request, false));
            Handle("buyEnergyRefillTokens", request => BuyRefill(request.Player, WarBondEnergyCost, player => {
                player.Energy = Math.Max(player.Energy, MaxEnergy);
                player.EnergyTime = Now();
            }));
            Handle("buyStaminaRefillTokens", request => BuyRefill(request.Player, WarBondStaminaCost, player => {
                player.Stamina = Math.Max(player.Stamina, MaxStamina);
                player.StaminaTime = Now();
            }));
            Handle("buyShield", request => BuyRefill(request.Player, WarBondShieldCost, player => {
                player.ShieldEndTime = Math.Max(player.ShieldEndTime, Now()) + ShieldTime;
            }));
            Handle("upgradeCard", UpgradeCard);
            Handle("salvageCard", SalvageCard);
            Handle("fuseCard", FuseCard);
            Handle("getUserItems", request => new JsonObject { ["user_items"] = UserItems(request.Player) });
            Handle("craftItem", CraftItem);
            Handle("unlockCommander", UnlockCommander);
            Handle("useDailyBonus", UseDailyBonus);
            Handle("setCurrency", SetCurrency);
            Handle("resetDailyBonus", request => {
                request.Player.BonusDay = 0;
                return new JsonObject();
            });
            Handle("getPurchaseIdentifiers", GetPurchaseIdentifiers);
            Handle("verifyPurchase", VerifyPurchase);
        }

        // A successful reply, or a failed one with the message.
        static JsonObject ReplyOrFail(string error)
        {
            return error == null ? new JsonObject() : Fail(error);
        }

        static int CopiesOwned(Player player, int cardId)
        {
            return player.Cards.TryGetValue(cardId, out int owned) ? owned : 0;
        }

        static int ItemsOwned(Player player, int itemId)
        {
            return player.Items.TryGetValue(itemId, out int owned) ? owned : 0;
        }

        // Spends gold and war bonds, or returns why the player can't afford them and spends nothing.
        static string Charge(Player player, int gold, int warBonds)
        {
            if (player.Money < gold)
                return "You do not have enough gold.";
            if (player.Tokens < warBonds)
                return "You do not have enough war bonds.";
            player.Money -= gold;
            player.Tokens -= warBonds;
            player.TokensSpent += warBonds;
            return null;
        }

        // Takes out of the decks the copies the player no longer owns.
        static void FitDecksToCards(Player player)
        {
            foreach (Deck deck in player.Decks)
                foreach (int id in deck.Cards.Keys.ToList()) {
                    deck.Cards[id] = Math.Min(deck.Cards[id], CopiesOwned(player, id));
                    if (deck.Cards[id] <= 0)
                        deck.Cards.Remove(id);
                }
        }

        // Cards drawn at random from the card file: first-level cards that are neither commanders nor fused.
        List<int> PackCards(int count)
        {
            List<int> pool = Data.Cards.Values
                .Where(card => card.Id == card.BaseId && !card.IsCommander && !Data.Recipes.ContainsKey(card.Id))
                .Select(card => card.Id).ToList();
            List<int> drawn = new List<int>();
            for (int i = 0; i < count; i++)
                drawn.Add(pool[Random.Shared.Next(pool.Count)]);
            return drawn;
        }

        // The reply to a store purchase, a craft or an unlock (BuyResponse): the cards given are
        // added to the player's and listed in new_cards.
        JsonObject StoreReply(Player player, string error, List<int> newCards, int newCommander = 0)
        {
            JsonObject reply = ReplyOrFail(error);
            if (error == null) {
                JsonArray ids = new JsonArray();
                foreach (int id in newCards) {
                    Give(player, id);
                    ids.Add(id);
                }
                reply["new_cards"] = ids;
                reply["new_commander"] = newCommander;
            }
            reply["user_data"] = UserData(player);
            reply["user_cards"] = UserCards(player);
            reply["user_items"] = UserItems(player);
            reply["store_packs"] = StorePacks();
            reply["store_promos"] = StorePromos(player);
            reply["store_banner"] = StoreBanner();
            reply["max_energy"] = MaxEnergy;
            reply["max_stamina"] = MaxStamina;
            return reply;
        }

        // The reply to an upgrade, a salvage or a fusion.
        static JsonObject CardReply(Player player, string error, int newCardId)
        {
            JsonObject reply = ReplyOrFail(error);
            if (error == null && newCardId > 0)
                reply["new_card_id"] = newCardId;
            reply["user_data"] = UserData(player);
            reply["user_cards"] = UserCards(player);
            reply["user_decks"] = UserDecks(player);
            reply["user_items"] = UserItems(player);
            return reply;
        }

        // deck_id, commander_id, cards {"<card id>":"<copies>"}, activeYN 1|0. The game applies the
        // cards and decks sent back even on a failure.
        JsonObject SetDeckCards(Request request)
        {
            Player player = request.Player;
            Deck deck = player.Decks.Find(d => d.Id == request.Int("deck_id"));
            int commander = request.Int("commander_id");
            SortedDictionary<int, int> cards = new SortedDictionary<int, int>();
            foreach (KeyValuePair<string, JsonNode> card in JsonNode.Parse(request.Text("cards")).AsObject())
                cards[int.Parse(card.Key)] = int.Parse(card.Value.ToString());

            CardDef def;
            string error = null;
            if (deck == null)
                error = "There is no such deck.";
            else if (!Data.Cards.TryGetValue(commander, out def) || !def.IsCommander || CopiesOwned(player, commander) < 1)
                error = "The deck needs a commander you own.";
            else if (cards.Values.Sum() > MaxDeckCards)
                error = "A deck holds at most " + MaxDeckCards + " cards.";
            else if (cards.Any(card => !Data.Cards.TryGetValue(card.Key, out def) || def.IsCommander || card.Value > CopiesOwned(player, card.Key)))
                error = "You do not own enough copies of the deck's cards.";

            if (error == null) {
                deck.CommanderId = commander;
                deck.Cards = cards;
                if (request.Int("activeYN") == 1)
                    player.ActiveDeckId = deck.Id;
            }
            JsonObject reply = ReplyOrFail(error);
            reply["user_cards"] = UserCards(player);
            reply["user_decks"] = UserDecks(player);
            return reply;
        }

        // deck_id: a deck with a commander.
        JsonObject SetActiveDeck(Request request)
        {
            Player player = request.Player;
            Deck deck = player.Decks.Find(d => d.Id == request.Int("deck_id"));
            string error = deck == null || deck.CommanderId == 0 ? "This deck can't be made active." : null;
            if (error == null)
                player.ActiveDeckId = deck.Id;
            JsonObject reply = ReplyOrFail(error);
            reply["user_data"] = UserData(player);
            reply["user_decks"] = UserDecks(player);
            return reply;
        }

        // upgrade_id: a deck slot for gold or for war bonds, at the offer's price; the new deck is empty.
        JsonObject BuyUpgrade(Request request)
        {
            Player player = request.Player;
            int id = request.Int("upgrade_id");
            string kind = id == DeckSlotGoldUpgrade ? "gold" : id == DeckSlotWarBondUpgrade ? "wb" : null;
            JsonNode offer = kind == null ? null : StoreUpgrades(player)["2"][kind];
            string error = offer == null || !(bool)offer["can_purchase"] ? "This deck slot can't be bought."
                : Charge(player, (int)offer["gold_cost"], (int)offer["wb_cost"]);
            if (error == null) {
                int deckId = player.Decks.Max(d => d.Id) + 1;
                player.Decks.Add(new Deck { Id = deckId, Name = "Deck " + deckId });
            }
            JsonObject reply = ReplyOrFail(error);
            reply["user_data"] = UserData(player);
            reply["store_packs"] = StorePacks();
            reply["store_upgrades"] = StoreUpgrades(player);
            return reply;
        }

        // pack_id: a pack of the currency's kind.
        JsonObject BuyPack(Request request, bool gold)
        {
            Player player = request.Player;
            int id = request.Int("pack_id");
            StorePack pack = Packs.Find(p => p.Id == id && (gold ? p.GoldCost : p.WarBondCost) > 0);
            string error = pack == null ? "There is no such pack." : gold ? Charge(player, pack.GoldCost, 0) : Charge(player, 0, pack.WarBondCost);
            return StoreReply(player, error, error == null ? PackCards(pack.CardCount) : null);
        }

        // item_type, item_id, expected_cost: the cost the player was shown must be the offer's price.
        // A given-card offer gives its card, a gacha box a card drawn from what is left in the player's
        // box; the others cards drawn (three for a mini pack). A bundle has no price here.
        JsonObject BuyPromo(Request request, bool gold)
        {
            Player player = request.Player;
            int id = request.Int("item_id"), type = request.Int("item_type");
            StorePromo promo = Promos.Find(p => p.Id == id && p.Type == type);
            int price = promo == null ? 0 : gold ? promo.GoldCost : promo.WarBondCost;
            List<int> drawn = promo == null || promo.Box == null ? null : Drawn(player, promo);
            List<int> left = drawn == null ? null
                : promo.Box.SelectMany(card => Enumerable.Repeat(card.Key, card.Value - drawn.Count(c => c == card.Key))).ToList();
            string error = price <= 0 ? "There is no such offer."
                : price != request.Int("expected_cost") ? "The price of this offer has changed."
                : left != null && left.Count == 0 ? "This box is empty."
                : gold ? Charge(player, price, 0) : Charge(player, 0, price);
            List<int> cards = error != null ? null : promo.Type == 1 ? new List<int> { promo.Id }
                : left != null ? new List<int> { left[Random.Shared.Next(left.Count)] } : PackCards(promo.Type == 3 ? 3 : 1);
            if (error == null && drawn != null)
                drawn.Add(cards[0]);
            return StoreReply(player, error, cards);
        }

        // An energy refill, a stamina refill or a shield for war bonds.
        static JsonObject BuyRefill(Player player, int cost, Action<Player> refill)
        {
            string error = Charge(player, 0, cost);
            if (error == null)
                refill(player);
            JsonObject reply = ReplyOrFail(error);
            reply["user_data"] = UserData(player);
            reply["max_energy"] = MaxEnergy;
            reply["wb_energy_cost"] = WarBondEnergyCost;
            return reply;
        }

        // The salvage and upgrade costs of a card's level and rarity.
        CardLevelDef LevelOf(CardDef card)
        {
            return card == null ? null : Data.CardLevels.Find(level => level.Level == card.Level && level.Rarity == card.Rarity);
        }

        // card_id, in_deck 1|0: the card becomes its next level for salvage points (commanders cost
        // more) and the level's item. An upgrade in a deck upgrades the deck's copy.
        JsonObject UpgradeCard(Request request)
        {
            Player player = request.Player;
            int id = request.Int("card_id");
            Data.Cards.TryGetValue(id, out CardDef card);
            CardDef next = Data.Cards.Values.FirstOrDefault(c => c.PreviousId == id);
            CardLevelDef level = LevelOf(card);
            int cost = level == null ? 0 : level.SpCost * (card.IsCommander ? CommanderSalvageMultiplier : 1);
            string error = CopiesOwned(player, id) < 1 || next == null || level == null ? "This card can't be upgraded."
                : player.Salvage < cost ? "You need more salvage points."
                : ItemsOwned(player, level.ItemId) < level.ItemAmount ? "You do not have the items to upgrade this card." : null;
            if (error == null) {
                player.Salvage -= cost;
                if (level.ItemAmount > 0)
                    player.Items[level.ItemId] -= level.ItemAmount;
                player.Cards[id]--;
                Give(player, next.Id);
                if (request.Int("in_deck") == 1 || CopiesOwned(player, id) == 0)
                    foreach (Deck deck in player.Decks) {
                        if (deck.CommanderId == id)
                            deck.CommanderId = next.Id;
                        else if (deck.Cards.ContainsKey(id)) {
                            deck.Cards[id]--;
                            deck.Cards[next.Id] = (deck.Cards.TryGetValue(next.Id, out int copies) ? copies : 0) + 1;
                        }
                    }
                FitDecksToCards(player);
                Progress(player, 1);
            }
            return CardReply(player, error, next == null ? 0 : next.Id);
        }

        // card_id: one copy gives the salvage points of its level, up to the maximum.
        JsonObject SalvageCard(Request request)
        {
            Player player = request.Player;
            int id = request.Int("card_id");
            Data.Cards.TryGetValue(id, out CardDef card);
            CardLevelDef level = LevelOf(card);
            string error = CopiesOwned(player, id) < 1 || level == null ? "This card can't be salvaged." : null;
            if (error == null) {
                player.Cards[id]--;
                player.Salvage = Math.Min(MaxSalvage, player.Salvage + level.Salvage * (card.IsCommander ? CommanderSalvageMultiplier : 1));
                FitDecksToCards(player);
                Progress(player, 5);
            }
            return CardReply(player, error, 0);
        }

        // card_id: the recipe's result; its cards are spent.
        JsonObject FuseCard(Request request)
        {
            Player player = request.Player;
            int id = request.Int("card_id");
            Data.Recipes.TryGetValue(id, out RecipeDef recipe);
            string error = recipe == null ? "There is no such fusion."
                : recipe.Cards.Any(card => CopiesOwned(player, card.Key) < card.Value) ? "Not enough of the required cards." : null;
            if (error == null) {
                foreach (KeyValuePair<int, int> card in recipe.Cards)
                    player.Cards[card.Key] -= card.Value;
                Give(player, id);
                FitDecksToCards(player);
                Progress(player, 3);
            }
            return CardReply(player, error, id);
        }

        // item_id: a blueprint within the player's rank; its items are spent for its card.
        JsonObject CraftItem(Request request)
        {
            Player player = request.Player;
            Data.Blueprints.TryGetValue(request.Int("item_id"), out BlueprintDef blueprint);
            string error = blueprint == null ? "There is no such blueprint."
                : blueprint.Req > Rank(player) + 1 ? "Your battle rank is too low for this blueprint."
                : blueprint.Items.Any(item => ItemsOwned(player, item.Key) < item.Value) ? "You do not have the items for this blueprint." : null;
            if (error != null)
                return StoreReply(player, error, null);
            foreach (KeyValuePair<int, int> item in blueprint.Items)
                player.Items[item.Key] -= item.Value;
            bool commander = Data.Cards.TryGetValue(blueprint.CardId, out CardDef card) && card.IsCommander;
            return StoreReply(player, null, new List<int> { blueprint.CardId }, commander ? blueprint.CardId : 0);
        }

        // commander_id: a first-level commander the player has at no level, of a rarity unlocked,
        // for a promotion point.
        JsonObject UnlockCommander(Request request)
        {
            Player player = request.Player;
            int id = request.Int("commander_id");
            string error = !Data.Cards.TryGetValue(id, out CardDef card) || !card.IsCommander || card.BaseId != id ? "There is no such commander."
                : player.Cards.Any(owned => owned.Value > 0 && Data.Cards.TryGetValue(owned.Key, out CardDef c) && c.BaseId == id) ? "You already have this commander."
                : player.PromotionPoints < 1 ? "You do not have enough promotion points."
                : card.Rarity > player.CommanderUnlockRarity ? "This commander is still locked." : null;
            if (error == null)
                player.PromotionPoints--;
            return StoreReply(player, error, error == null ? new List<int> { id } : null, id);
        }

        // Once a day: three crates whose rewards grow with the run of days; the player gets one of
        // them. The middle crate holds a card drawn from the card file on odd days of the run, war
        // bonds on even days.
        JsonObject UseDailyBonus(Request request)
        {
            Player player = request.Player;
            int days = DailyBonusDays(player);
            JsonObject reply;
            if (days == 0)
                reply = Fail("The daily bonus was already used today.");
            else {
                // gold, war bonds, salvage points, card
                int[] middle = days % 2 == 1 ? new[] { 0, 0, 0, PackCards(1)[0] } : new[] { 0, days, 0, 0 };
                int[][] crates = { new[] { 100 * days, 0, 0, 0 }, middle, new[] { 0, 0, 20 * days, 0 } };
                int[] bonus = crates[Random.Shared.Next(crates.Length)];
                player.Money += bonus[0];
                player.Tokens += bonus[1];
                player.Salvage = Math.Min(MaxSalvage, player.Salvage + bonus[2]);
                if (bonus[3] != 0)
                    Give(player, bonus[3]);
                player.BonusDay = Now() / 86400;
                player.BonusDays = days;
                JsonArray rewards = new JsonArray();
                foreach (int[] crate in crates)
                    rewards.Add(new JsonObject { ["money"] = crate[0], ["tokens"] = crate[1], ["salvage"] = crate[2], ["card"] = crate[3] });
                reply = new JsonObject { ["bonus_result"] = new JsonObject {
                    ["bonus"] = new JsonObject { ["money"] = bonus[0], ["tokens"] = bonus[1], ["salvage"] = bonus[2], ["card"] = bonus[3] }, ["rewards"] = rewards
                } };
            }
            reply["user_data"] = UserData(player);
            return reply;
        }

        // The debug screen: money, tokens and salvage, each optional, set to the value sent.
        JsonObject SetCurrency(Request request)
        {
            Player player = request.Player;
            if (request.Args["money"] != null)
                player.Money = request.Int("money");
            if (request.Args["tokens"] != null)
                player.Tokens = request.Int("tokens");
            if (request.Args["salvage"] != null)
                player.Salvage = request.Int("salvage");
            return new JsonObject { ["user_data"] = UserData(player) };
        }

        // platform: the same products on every platform.
        JsonObject GetPurchaseIdentifiers(Request request)
        {
            JsonArray identifiers = new JsonArray();
            foreach (var product in Products)
                identifiers.Add(new JsonObject {
                    ["identifier"] = product.Id, ["warbonds"] = product.WarBonds, ["icon"] = product.Icon,
                    ["discount"] = "", ["special_icon"] = "", ["web_picture"] = "", ["hidden"] = product.Cards.Length > 0 ? 1 : 0
                });
            return new JsonObject { ["identifiers"] = identifiers };
        }

        // platform, receipt_data: base64 of {"product_id":..,"quantity":..,"transaction_id":..}. A known
        // product whose transaction was not credited before gives its war bonds and cards.
        JsonObject VerifyPurchase(Request request)
        {
            Player player = request.Player;
            string productId = null, transaction = null;
            int quantity = 0;
            try {
                JsonNode receipt = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(request.Text("receipt_data"))));
                productId = (string)receipt["product_id"];
                quantity = (int)receipt["quantity"];
                transaction = (string)receipt["transaction_id"];
            }
            catch (Exception) {
                // not a receipt: refused below
            }
            int product = Array.FindIndex(Products, p => p.Id == productId);
            string error = product < 0 || quantity < 1 || string.IsNullOrEmpty(transaction) ? "The receipt is not valid."
                : !usedTransactions.Add(transaction) ? "This purchase was already credited." : null;
            JsonObject reply = ReplyOrFail(error);
            if (error == null) {
                int warBonds = Products[product].WarBonds * quantity;
                player.Tokens += warBonds;
                player.TokensBought += warBonds;
                JsonArray newCards = new JsonArray();
                for (int i = 0; i < quantity; i++)
                    foreach (int card in Products[product].Cards) {
                        Give(player, card);
                        newCards.Add(card);
                    }
                reply["new_cards"] = newCards;
                reply["user_cards"] = UserCards(player);
                reply["product_id"] = productId;
                reply["quantity"] = quantity.ToString();
                reply["expected_gross"] = Products[product].Price;
                reply["currency_type"] = "USD";
            }
            reply["user_data"] = UserData(player);
            return reply;
        }
    }
}
