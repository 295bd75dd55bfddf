// Stands in for the game server's store offers: card packs, promo items (a gacha box and an
// app-store bundle among them), the banner, deck-slot upgrades and the war-bond prices of refills,
// and their reply shapes.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public class StorePack
    {
        public int Id, GoldCost, WarBondCost, CardCount;
        public string Name, Desc, Picture;
    }

    public class StorePromo
    {
        // Type 1: one given card (Id is the card id), 2: a card of a rarity, or of the gacha box when
        // Box is set, 3: a mini pack, 4: an upgrade; 0: an app-store bundle (Bundle is its product id).
        public int Id, Type, GoldCost, WarBondCost;
        public string Name, Desc, Picture, Bundle = "";
        // A gacha box: card id -> copies in the box, each player drawing from a box of their own until
        // EndTime (unix seconds).
        public SortedDictionary<int, int> Box;
        public long EndTime;
    }

    public partial class GameServer
    {
        public const int WarBondEnergyCost = 10, WarBondStaminaCost = 10, WarBondShieldCost = 25, RivalsRefreshCost = 50;
        public const int Star2Reward = 5, Star3Reward = 10, CommanderSalvageMultiplier = 1;
        public const int DeckSlotGoldUpgrade = 1, DeckSlotWarBondUpgrade = 2, DeckSlotGoldCost = 500, DeckSlotWarBondCost = 20;

        public readonly List<StorePack> Packs = new List<StorePack> {
            new StorePack { Id = 1, Name = "Core Pack", Desc = "One card from the Core set.", Picture = "pack_core", GoldCost = 200, CardCount = 1 },
            new StorePack { Id = 2, Name = "Elite Pack", Desc = "Three cards from every set.", Picture = "pack_elite", WarBondCost = 30, CardCount = 3 }
        };

        public readonly List<StorePromo> Promos = new List<StorePromo> {
            new StorePromo { Id = 40, Type = 1, Name = "Stalker", Desc = "A Xeno hunter that evades skills.", Picture = "promo_stalker", WarBondCost = 15 },
            new StorePromo {
                Id = 90, Type = 2, Name = "Xeno Cache", Desc = "One card drawn from the cache until it is empty.", Picture = "promo_xeno_cache",
                WarBondCost = 10, Box = new SortedDictionary<int, int> { { 20, 2 }, { 40, 1 }, { 2011, 3 } }, EndTime = Now() + 7 * 86400
            },
            new StorePromo { Id = 91, Type = 0, Name = "Field Kit", Desc = "60 war bonds, a Heavy Walker and a Bunker.", Picture = "promo_field_kit", Bundle = "bundle.fieldkit" }
        };

        JsonArray StorePacks()
        {
            JsonArray json = new JsonArray();
            foreach (StorePack pack in Packs)
                json.Add(new JsonObject {
                    ["pack_id"] = pack.Id, ["name"] = pack.Name, ["desc"] = pack.Desc, ["picture"] = pack.Picture,
                    ["gold_cost"] = pack.GoldCost, ["wb_cost"] = pack.WarBondCost
                });
            return json;
        }

        JsonArray StorePromos(Player player)
        {
            JsonArray json = new JsonArray();
            foreach (StorePromo promo in Promos) {
                JsonObject item = new JsonObject {
                    ["item_id"] = promo.Id, ["item_type"] = promo.Type, ["name"] = promo.Name, ["desc"] = promo.Desc,
                    ["picture"] = promo.Picture, ["anim_picture"] = "", ["web_picture"] = "", ["bundle"] = promo.Bundle,
                    ["discount"] = "", ["end_time"] = promo.EndTime, ["gold_cost"] = promo.GoldCost, ["wb_cost"] = promo.WarBondCost,
                    ["uses_war_bonds"] = promo.WarBondCost > 0,
                    ["is_card_specific"] = promo.Type == 1, ["is_card_rarity"] = promo.Type == 2,
                    ["is_mini_pack"] = promo.Type == 3, ["is_upgrade"] = promo.Type == 4
                };
                if (promo.Box != null)
                    item["gacha_data"] = GachaData(promo, player);
                json.Add(item);
            }
            return json;
        }

        // The box's cards, [{"id":..,"count":..}], and those the player drew, {"<card id>":"<copies>"}.
        static JsonObject GachaData(StorePromo promo, Player player)
        {
            JsonArray cards = new JsonArray();
            JsonObject received = new JsonObject();
            foreach (KeyValuePair<int, int> card in promo.Box) {
                cards.Add(new JsonObject { ["id"] = card.Key, ["count"] = card.Value });
                int drawn = Drawn(player, promo).Count(id => id == card.Key);
                if (drawn > 0)
                    received[card.Key.ToString()] = drawn.ToString(); // the game reads the count as text
            }
            return new JsonObject {
                ["id"] = promo.Id, ["name"] = promo.Name, ["web_banner"] = promo.Picture + "_banner", ["end_time"] = promo.EndTime,
                ["wb_cost"] = promo.WarBondCost, ["card"] = cards, ["cards_received"] = received
            };
        }

        // The cards the player drew from a gacha box so far.
        static List<int> Drawn(Player player, StorePromo promo)
        {
            if (!player.BoxDraws.TryGetValue(promo.Id, out List<int> drawn))
                player.BoxDraws[promo.Id] = drawn = new List<int>();
            return drawn;
        }

        // The banner offers the war-bond pack.
        static JsonObject StoreBanner()
        {
            return new JsonObject {
                ["name"] = "Elite Pack", ["picture"] = "banner_elite", ["discount"] = "", ["end_time"] = 0, ["pack_id"] = 2, ["promo_id"] = 0
            };
        }

        // Deck slots under key "2": the third for gold, the fourth for war bonds.
        static JsonObject StoreUpgrades(Player player)
        {
            return new JsonObject {
                ["2"] = new JsonObject {
                    ["gold"] = new JsonObject {
                        ["upgrade_id"] = DeckSlotGoldUpgrade, ["gold_cost"] = DeckSlotGoldCost, ["wb_cost"] = 0,
                        ["can_purchase"] = player.Decks.Count < 3
                    },
                    ["wb"] = new JsonObject {
                        ["upgrade_id"] = DeckSlotWarBondUpgrade, ["gold_cost"] = 0, ["wb_cost"] = DeckSlotWarBondCost,
                        ["can_purchase"] = player.Decks.Count < MaxDecks
                    }
                }
            };
        }
    }

    public partial class Player
    {
        // Gacha box promo id -> the cards drawn from it.
        public Dictionary<int, List<int>> BoxDraws = new Dictionary<int, List<int>>();
    }
}
