/*
 * Parses a refill purchase reply into user data, max energy and war-bond energy cost.
 */
using Tyrant.Utils;
using Tyrant;

    public class BuyRefillResponse : GameServiceResponse
	{
		public BuyRefillResponse ()
		{
			// Both constructors make sure UserData is never null, creating an empty one when
			// user_data is absent.
			UserData = new ServiceUserData();
		}

        public BuyRefillResponse(JSONObject json)
            : base(json)
        {
            if (json.HasField("user_data"))
            {
                UserData = new ServiceUserData(json.GetField("user_data"));
            }
            else
            {
                UserData = new ServiceUserData();
            }
            // Missing numeric keys fall back to 0.
            MaxEnergy = JSONUtils.ToJSONInt(json, "max_energy", 0);
            WarBondEnergyCost = JSONUtils.ToJSONInt(json, "wb_energy_cost", 0);
        }
		
		public ServiceUserData UserData { get; set; }
        public int MaxEnergy { get; set; }
        public int WarBondEnergyCost { get; set; }
	}
