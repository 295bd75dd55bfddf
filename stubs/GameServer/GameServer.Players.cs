// Stands in for the game server's accounts: new players, the server's own players, and the rules
// every call shares (energy and stamina recharge, ranks by trophy rating, the daily bonus run).
using System;

namespace StandInServer
{
    public partial class GameServer
    {
        public const int MaxEnergy = 20, MaxStamina = 10, EnergyRechargeTime = 180, StaminaRechargeTime = 600;
        public const int MaxSalvage = 1000, MaxCards = 200, MaxDecks = 4, ArenaBattlesRewarded = 10;

        // A rank starts at its trophy rating; the last entry ends the top rank.
        static readonly string[] RankNames = { "Private", "Corporal", "Sergeant", "Lieutenant", "Captain", "Major", "Colonel" };
        static readonly int[] RankRatings = { 0, 1100, 1200, 1350, 1500, 1700, 2000, 2500 };

        // Ids 1-99 are the server's own players; accounts start at 101.
        int nextPlayerId = 1;

        Player AddPlayer(string name)
        {
            long now = Now();
            Player player = new Player {
                Id = nextPlayerId++, Password = Guid.NewGuid().ToString("N"), Name = name,
                Energy = MaxEnergy, Stamina = MaxStamina, EnergyTime = now, StaminaTime = now, InstallDate = now
            };
            Players[player.Id] = player;
            return player;
        }

        // A new account: enough of everything that each of the game's jobs can start.
        Player NewAccount(string udid)
        {
            Player player = AddPlayer(null);
            player.Name = "Commander " + player.Id;
            player.Udid = udid;
            player.NameChanges = 1; // the Arena asks for a name while this is 1
            player.Money = 1000;
            player.Tokens = 100;
            player.Salvage = 50;
            player.PromotionPoints = 1;
            Give(player, 1001, 10, 10, 10, 20, 20, 30, 30, 2001);
            player.Decks.Add(NewDeck(1, "Deck 1", 1001, 10, 10, 30, 2001));
            player.Decks.Add(NewDeck(2, "Deck 2", 1001, 20, 20, 10));
            player.Items[1] = 3;
            player.Items[2] = 1;
            return player;
        }

        void AddBuiltInPlayers()
        {
            AddBuiltIn("Sergeant Hale", 1040, 1100, 1001, 10, 10, 11, 30, 30, 2001);
            AddBuiltIn("Razor", 980, 1020, 1011, 20, 20, 21, 21, 30);
            AddBuiltIn("Dune Rat", 900, 950, 1012, 20, 21, 2001);
            AddBuiltIn("Nyx", 1230, 1250, 1021, 40, 40, 2011, 2011);
            AddBuiltIn("Auriel", 1420, 1380, 1031, 50, 10, 10, 2001, 2002);
            nextPlayerId = 101;
        }

        void AddBuiltIn(string name, int trophyRating, int arenaRating, int commander, params int[] cards)
        {
            Player player = AddPlayer(name);
            player.BuiltIn = true;
            player.TrophyRating = trophyRating;
            player.ArenaRating = arenaRating;
            player.Money = 500;
            Give(player, commander);
            Give(player, cards);
            player.Decks.Add(NewDeck(1, "Deck 1", commander, cards));
            player.Items[1] = 2;
            player.Items[2] = 1;
        }

        static void Give(Player player, params int[] cards)
        {
            foreach (int id in cards)
                player.Cards[id] = (player.Cards.TryGetValue(id, out int owned) ? owned : 0) + 1;
        }

        static Deck NewDeck(int id, string name, int commander, params int[] cards)
        {
            Deck deck = new Deck { Id = id, Name = name, CommanderId = commander };
            foreach (int card in cards)
                deck.Cards[card] = (deck.Cards.TryGetValue(card, out int copies) ? copies : 0) + 1;
            return deck;
        }

        // Brings energy and stamina up to now: one point per recharge time, up to the maximum.
        static void Recharge(Player player)
        {
            long now = Now();
            Recharge(ref player.Energy, ref player.EnergyTime, MaxEnergy, EnergyRechargeTime, now);
            Recharge(ref player.Stamina, ref player.StaminaTime, MaxStamina, StaminaRechargeTime, now);
        }

        static void Recharge(ref int points, ref long since, int max, long rechargeTime, long now)
        {
            long gained = (now - since) / rechargeTime;
            if (points + gained >= max) {
                points = Math.Max(points, max);
                since = now;
            }
            else {
                points += (int)gained;
                since += gained * rechargeTime;
            }
        }

        static int Rank(Player player)
        {
            int rank = 0;
            while (rank + 1 < RankNames.Length && player.TrophyRating >= RankRatings[rank + 1])
                rank++;
            return rank;
        }

        // The run of days the bonus counts if used today, or 0 when it was already used today.
        static int DailyBonusDays(Player player)
        {
            long today = Now() / 86400;
            if (player.BonusDay == today)
                return 0;
            return player.BonusDay == today - 1 ? player.BonusDays + 1 : 1;
        }
    }
}
