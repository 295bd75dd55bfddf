/*
 * Reads the user_decks array into a list of deck objects.
 */
using System.Collections.Generic;

using Tyrant.Utils;

	public class GetUserDecksReponse : GameServiceResponse
	{
		public GetUserDecksReponse ()
		{
		}

        public GetUserDecksReponse(JSONObject json) : base(json)
        {
            Decks = new List<ServiceDeckData>();

            foreach (var el in json.GetField("user_decks").list)
            {
                // Entries converting to false are skipped, so Decks can hold fewer items than
                // user_decks.
                if (el)
                {
                    Decks.Add(new ServiceDeckData(el));
                }
            }
        }
	
		public List<ServiceDeckData> Decks { get; set; }

	}
