/*
 * Parses a rivals reply: the gold cost to refresh rivals, the list of hunting targets and optional
 * user data.
 */
using System.Collections.Generic;
using Tyrant.Data;
using Tyrant.Utils;

    public class GetRivalsResponse : GameServiceResponse
	{
		public GetRivalsResponse ()
		{
            rivals = new List<DataObject>();        
		}
		
        public GetRivalsResponse(JSONObject json) : base(json)
        {
            // 0 when gold_rivals_cost is absent.
            rivalsRefreshCost = JSONUtils.ToJSONInt(json, "gold_rivals_cost", 0);

            rivals = new List<DataObject>();

            if (json.HasField("hunting_targets"))
            {
                foreach (var el in json.GetField("hunting_targets").list)
                {
                    // Every target is added without filtering, unlike the loops elsewhere that
                    // skip entries converting to false.
                    rivals.Add(new ServiceRivalData(el));
                }
            }

            if (json.HasField("user_data"))
            {
                // UserData stays null when user_data is absent.
                this.UserData = new ServiceUserData(json.GetField("user_data"));
            }
		}
		
		public List<DataObject> rivals { get; private set; }

        public int rivalsRefreshCost { get; private set; }

        public ServiceUserData UserData { get; set; }
	}
