/*
 * Wraps the user_data block; UserData is built without checking that the key is present.
 */
using Tyrant.Utils;

    public class GetUserDataResponse : GameServiceResponse
	{
		public GetUserDataResponse ()
		{
		}
		
        public GetUserDataResponse(JSONObject json)
            : base(json)
        {
            this.UserData = new ServiceUserData(json.GetField("user_data"));
        }
		
		public ServiceUserData UserData { get; set; }
	}
