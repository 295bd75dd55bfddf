// Stands in for the game server's player records: one player's state, kept in memory. Each area
// of calls may add the fields it needs in a file of its own (the class is partial).
using System.Collections.Generic;

namespace StandInServer
{
    public partial class Player
    {
        public int Id;
        public string Password, Name, Udid;
        // The server's own players: rivals, opponents, ranking rows and recruits. They never sign in.
        public bool BuiltIn;

        public int Money, Tokens, Salvage, TokensBought, TokensSpent;
        // Energy and stamina as of EnergyTime and StaminaTime; GameServer.Recharge brings them up to now.
        public int Energy, Stamina;
        public long EnergyTime, StaminaTime;

        public int TrophyRating = 1000, ArenaRating = 1000, HuntingWins, ArenaWins, ArenaLosses, ArenaBattlesFought;
        public int CommanderUnlockRarity = 3, PromotionPoints, NameChanges;
        public long ShieldEndTime, InstallDate;
        // The day number (unix days) the daily bonus was last used, and the run of days it was used.
        public long BonusDay;
        public int BonusDays;

        public int ActiveDeckId = 1;
        public Dictionary<string, int> Flags = new Dictionary<string, int> {
            { "music", 1 }, { "sound", 1 }, { "autopilot", 0 }, { "speed", 1 }, { "tutorial", 0 }
        };

        // Card id -> number owned, item id -> number owned, mission id -> completion.
        public SortedDictionary<int, int> Cards = new SortedDictionary<int, int>();
        public SortedDictionary<int, int> Items = new SortedDictionary<int, int>();
        public List<Deck> Decks = new List<Deck>();
        public SortedDictionary<int, MissionCompletion> Missions = new SortedDictionary<int, MissionCompletion>();
    }

    public class Deck
    {
        public int Id, CommanderId;
        public string Name;
        // Card id -> copies, the commander not included.
        public SortedDictionary<int, int> Cards = new SortedDictionary<int, int>();
    }

    public class MissionCompletion
    {
        // Number is how often the mission was won, Level its completion level.
        public int Number, Level, FoundItem, Star1, Star2, Star3;
    }
}
