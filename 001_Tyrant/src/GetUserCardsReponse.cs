/*
 * Reads user_cards, an object keyed by card ID, into a list of card objects.
 */
using System;
using System.Collections.Generic;

using Tyrant.Utils;

	public class GetUserCardsReponse : GameServiceResponse
	{
		public GetUserCardsReponse ()
		{
		}

        public GetUserCardsReponse(JSONObject json) : base(json)
        {
            Cards = new List<ServiceCardData>();

            var i = 0;
            var cards = json.GetField("user_cards");

			foreach (var el in cards.list)
			{
				if(el)
				{
					Cards.Add(new ServiceCardData(System.Convert.ToInt32(cards.keys[i]), el));
				}
				// Counting skipped values keeps each later value paired with its own key.
				i++;
		    }
		}
		
		public List<ServiceCardData> Cards { get; set; }
	}
