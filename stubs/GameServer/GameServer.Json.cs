// Stands in for the game server's reply shapes: the player's state as the game's reply classes
// read it (user_data, user_cards, user_decks, user_items, mission_completions).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class GameServer
    {
        static JsonObject UserData(Player player)
        {
            int rank = Rank(player);
            int stars = 0;
            foreach (MissionCompletion completion in player.Missions.Values)
                stars += completion.Star1 + completion.Star2 + completion.Star3;
            return new JsonObject {
                ["name"] = player.Name,
                ["money"] = player.Money,
                ["tokens"] = player.Tokens,
                ["energy"] = player.Energy,
                ["stamina"] = player.Stamina,
                ["energy_recharge_time"] = EnergyRechargeTime,
                ["stamina_recharge_time"] = StaminaRechargeTime,
                ["last_stamina_time"] = player.StaminaTime,
                ["salvage"] = player.Salvage,
                ["max_salvage"] = MaxSalvage,
                ["max_cards"] = MaxCards,
                ["name_changes"] = player.NameChanges,
                ["stars"] = stars,
                ["level"] = rank + 1,
                ["level_name"] = RankNames[rank],
                ["hunting_level"] = rank + 1,
                ["base_xp"] = RankRatings[rank],
                ["next_xp"] = RankRatings[rank + 1],
                ["hunting_wins"] = player.HuntingWins,
                ["trophy_rating"] = player.TrophyRating,
                ["arena_rating"] = player.ArenaRating,
                ["arena_wins"] = player.ArenaWins,
                ["arena_losses"] = player.ArenaLosses,
                ["commander_unlock_rarity"] = player.CommanderUnlockRarity,
                ["promotion_points"] = player.PromotionPoints,
                ["tokens_bought"] = player.TokensBought,
                ["tokens_spent"] = player.TokensSpent,
                ["shield_end_time"] = player.ShieldEndTime,
                ["active_deck_id"] = player.ActiveDeckId,
                ["install_date"] = player.InstallDate,
                ["last_update_time"] = Now(),
                ["flags"] = new JsonObject {
                    ["music"] = player.Flags["music"] != 0,
                    ["sound"] = player.Flags["sound"] != 0,
                    ["autopilot"] = player.Flags["autopilot"] != 0,
                    ["speed"] = player.Flags["speed"],
                    ["tutorial"] = player.Flags["tutorial"]
                }
            };
        }

        // {"<card id>":{"num_owned":n}}
        static JsonObject UserCards(Player player)
        {
            JsonObject cards = new JsonObject();
            foreach (KeyValuePair<int, int> card in player.Cards)
                if (card.Value > 0)
                    cards[card.Key.ToString()] = new JsonObject { ["num_owned"] = card.Value };
            return cards;
        }

        // [{"deck_id":1,"name":"Deck 1","commander_id":1001,"cards":{"<card id>":"<copies>"}}]
        static JsonArray UserDecks(Player player)
        {
            JsonArray decks = new JsonArray();
            foreach (Deck deck in player.Decks) {
                JsonObject cards = new JsonObject();
                foreach (KeyValuePair<int, int> card in deck.Cards)
                    cards[card.Key.ToString()] = card.Value.ToString(); // the game reads the count as text
                decks.Add(new JsonObject {
                    ["deck_id"] = deck.Id, ["name"] = deck.Name, ["commander_id"] = deck.CommanderId, ["cards"] = cards
                });
            }
            return decks;
        }

        // {"<item id>":{"number":n}}
        static JsonObject UserItems(Player player)
        {
            JsonObject items = new JsonObject();
            foreach (KeyValuePair<int, int> item in player.Items)
                if (item.Value > 0)
                    items[item.Key.ToString()] = new JsonObject { ["number"] = item.Value };
            return items;
        }

        // {"<mission id>":{"number":wins,"complete":level,"found_item":0|1,"star1":..,"star2":..,"star3":..}}
        static JsonObject MissionCompletions(Player player)
        {
            JsonObject missions = new JsonObject();
            foreach (KeyValuePair<int, MissionCompletion> mission in player.Missions)
                missions[mission.Key.ToString()] = new JsonObject {
                    ["number"] = mission.Value.Number,
                    ["complete"] = mission.Value.Level,
                    ["found_item"] = mission.Value.FoundItem,
                    ["star1"] = mission.Value.Star1,
                    ["star2"] = mission.Value.Star2,
                    ["star3"] = mission.Value.Star3
                };
            return missions;
        }
    }
}
