/*
 * Parses an account reply: new password, name and user strings, a name message, a platform link, a
 * staging flag, user data, owned cards and decks.
 */
using System;
using System.Collections.Generic;
using Tyrant.Utils;



    public class GetUserAccountResponse : GameServiceResponse
	{
		public GetUserAccountResponse ()
		{
		}
		
        public GetUserAccountResponse(JSONObject json) : base(json)
		{
            // Each string falls back to empty when its key is absent.
            NewPassword = JSONUtils.ToJSONString(json, "new_password", string.Empty);
            NewName = JSONUtils.ToJSONString(json, "new_name", string.Empty);
            NewUser = JSONUtils.ToJSONString(json, "new_user", string.Empty);
            NameMessage = JSONUtils.ToJSONString(json, "name_message", string.Empty);
            PlatformLink = JSONUtils.ToJSONString(json, "platform_link", string.Empty);
            // Any positive use_staging sets true, so 1 and 2 both mean staging; 0, a negative
            // value or an absent key gives false.
            UseStaging = JSONUtils.ToJSONInt(json, "use_staging", 0) > 0 ? true : false;
			this.UserData = new ServiceUserData(json.GetField("user_data"));
			
			Cards = new List<ServiceCardData>();

		    // Cards pair the i-th user_cards value with the i-th key as card ID; the index still
		    // advances for skipped values.
		    var i = 0;
			var cards = json.GetField("user_cards");
			if(cards != null)
			{				
				foreach (var el in cards.list)
				{
					if(el)
					{
						Cards.Add(new ServiceCardData(System.Convert.ToInt32(cards.keys[i]), el));
					}
					i++;
				}
				
				// Decks is created only inside the user_cards branch, so it stays null when
				// user_cards is absent.
				Decks = new List<ServiceDeckData>();
			
				foreach (var el in json.GetField("user_decks").list)
				{
					if(el)
					{
						Decks.Add(new ServiceDeckData(el));
					}
				}	
			}
		}

        public string NewPassword { get; set; }

        public string NewName { get; set; }

        public string NewUser { get; set; }

        public string NameMessage { get; set; }

        public string PlatformLink { get; set; }

        public bool UseStaging { get; set; }

		public ServiceUserData UserData { get; set; }
		
		public List<ServiceCardData> Cards { get; set; }
		
		public List<ServiceDeckData> Decks { get; set; }
	}
