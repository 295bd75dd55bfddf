// Stands in for the game server's account and start-up calls: sign-in, init/update, user flags,
// device token, analytics events, version, the news, and the player's data, cards and decks.
using System;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class GameServer
    {
        static readonly DateTime StartDay = DateTime.UtcNow.Date;

        // Set by the server's start (--platform-link): the platform whose account on this device is
        // linked to a profile of its own, and that profile.
        string linkedPlatform;
        Player linkedProfile;

        void AddAccountCalls()
        {
            Handle("getUserAccount", GetUserAccount, false);
            Handle("init", Init);
            Handle("update", Init);
            Handle("setDeviceToken", request => new JsonObject());
            Handle("recordEvent", request => new JsonObject());
            Handle("setUserFlag", SetUserFlag);
            Handle("getVersionNumber", request => new JsonObject());
            Handle("getUserData", request => new JsonObject { ["user_data"] = UserData(request.Player) });
            Handle("getUserCards", request => new JsonObject { ["user_cards"] = UserCards(request.Player) });
            Handle("getUserDecks", request => new JsonObject { ["user_decks"] = UserDecks(request.Player) });
        }

        void LinkPlatform(string platform)
        {
            linkedPlatform = platform;
            linkedProfile = NewAccount("");
        }

        // Signed in: the same account. Otherwise the account of this device, or a new one; the
        // game adopts the new_user/new_password it is sent. A device that has an account while its
        // platform account is linked to another profile is sent that profile and platform_link,
        // and the game asks the player which to keep.
        JsonObject GetUserAccount(Request request)
        {
            JsonObject reply = new JsonObject();
            Player player = request.Player;
            if (player == null) {
                string udid = request.Text("udid");
                foreach (Player known in Players.Values)
                    if (udid != "" && known.Udid == udid)
                        player = known;
                if (player == null)
                    player = NewAccount(udid);
                else if (linkedProfile != null) {
                    player = linkedProfile;
                    reply["platform_link"] = linkedPlatform;
                }
                Recharge(player);
                reply["new_user"] = player.Id.ToString();
                reply["new_password"] = player.Password;
                reply["new_name"] = player.Name;
            }
            reply["user_data"] = UserData(player);
            reply["user_cards"] = UserCards(player);
            reply["user_decks"] = UserDecks(player);
            return reply;
        }

        // init and update: everything the managers read at start and on each refresh.
        JsonObject Init(Request request)
        {
            Player player = request.Player;
            JsonObject reply = new JsonObject {
                ["user_data"] = UserData(player),
                ["user_cards"] = UserCards(player),
                ["user_decks"] = UserDecks(player),
                ["user_items"] = UserItems(player),
                ["mission_completions"] = MissionCompletions(player),
                ["max_energy"] = MaxEnergy,
                ["max_stamina"] = MaxStamina,
                ["daily_bonus"] = DailyBonusDays(player),
                ["store_packs"] = StorePacks(),
                ["store_promos"] = StorePromos(player),
                ["store_banner"] = StoreBanner(),
                ["store_upgrades"] = StoreUpgrades(player),
                ["wb_energy_cost"] = WarBondEnergyCost,
                ["wb_stamina_cost"] = WarBondStaminaCost,
                ["wb_shield_cost"] = WarBondShieldCost,
                ["com_sp_mult"] = CommanderSalvageMultiplier,
                ["star2_reward"] = Star2Reward,
                ["star3_reward"] = Star3Reward,
                ["gold_rivals_cost"] = RivalsRefreshCost,
                ["arena_battle_info"] = new JsonObject {
                    ["battles_fought"] = player.ArenaBattlesFought, ["battles_rewarded"] = ArenaBattlesRewarded
                },
                ["faction"] = new JsonObject { ["faction_id"] = "0" },
                ["news"] = new JsonArray(new JsonObject {
                    ["id"] = 1, ["date"] = StartDay.AddDays(-1).ToString("yyyy-MM-dd"), ["title"] = "Welcome to the front",
                    ["picture"] = "news_welcome", ["text"] = "Raiders threaten the Outpost. Every commander is needed."
                }, new JsonObject {
                    ["id"] = 2, ["date"] = StartDay.ToString("yyyy-MM-dd"), ["title"] = "The Xeno Cache is open",
                    ["picture"] = "news_xeno_cache", ["text"] = "Draw its cards in the store until the cache is empty."
                }),
                ["tutorial_file"] = "tutorial1.xml",
                ["mission_file"] = "missions.xml",
                ["client_version"] = 13,
                ["iTunesAppId"] = "",
                ["ua_app_key"] = "",
                ["ua_app_secret"] = "",
                ["battle_to_resume"] = 0
            };
            foreach (Action<Player, JsonObject> add in initFields)
                add(player, reply);
            return reply;
        }

        // flag: music, sound, autopilot, speed or tutorial; value: a number.
        JsonObject SetUserFlag(Request request)
        {
            string flag = request.Text("flag");
            if (!request.Player.Flags.ContainsKey(flag))
                return Fail("Unknown flag " + flag + ".");
            request.Player.Flags[flag] = request.Int("value");
            return new JsonObject();
        }
    }
}
