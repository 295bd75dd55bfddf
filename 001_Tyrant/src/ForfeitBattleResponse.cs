/*
 * Parses a forfeit reply into optional user data and battle data, with a flag telling whether user
 * data arrived.
 */
using Tyrant;
using Tyrant.Utils;

    public class ForfeitBattleResponse : GameServiceResponse
	{
        public ForfeitBattleResponse()
        {
            
        }

        public ForfeitBattleResponse(JSONObject json)
            : base(json)
        {
            // UserData stays null without user_data, and HasUserData reports this.
            if (json.HasField("user_data"))
            {
                this.UserData = new ServiceUserData(json.GetField("user_data"));
            }
            if (json.HasField("battle_data"))
            {
                BattleData = new ServiceCombatData(json.GetField("battle_data"));
            }
            else
            {
                // After JSON parsing BattleData is never null: a missing battle_data yields an
                // empty combat record.
                BattleData = new ServiceCombatData();
            }
        }

	    public ServiceUserData UserData { get; set; }
        public ServiceCombatData BattleData { get; set; }

        public bool HasUserData
        {
            get { return this.UserData != null; }
        }
	}
