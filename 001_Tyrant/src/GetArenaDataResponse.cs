/*
 * Parses arena data replies into user data and arena battle info.
 */
using Tyrant.Utils;
using Tyrant;

    public class GetArenaDataResponse : GameServiceResponse
	{
        
		public GetArenaDataResponse ()
        {
		}
		
        public GetArenaDataResponse(JSONObject json)
            : base(json)
        {
            // Both keys are read without presence checks, so after JSON parsing both properties
            // are always new objects.
            this.UserData = new ServiceUserData(json.GetField("user_data"));
            ArenaBattleInfo = new ServiceArenaBattleInfoData(json.GetField("arena_battle_info"));
        }

		public ServiceUserData UserData { get; set; }
		
		public ServiceArenaBattleInfoData ArenaBattleInfo { get; set; }
	}
