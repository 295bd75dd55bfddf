/*
 * Reads a purchase verification reply: user data, purchase details kept as strings, the card list
 * when sent, and the cards the purchase added.
 */
using System.Collections.Generic;
using Tyrant.Utils;
using System;

public class VerifyPurchaseResponse : GameServiceResponse
{
   public ServiceUserData UserData { get; set; }
		public List<ServiceCardData> Cards { get; set; }
		public string gross_amount { get; set; }
		public string currency_code { get; set; }
		public string product_id { get; set; }
		public string quantity_purchased { get; set; }
		public List<ServiceCardData> NewCards { get; set; }

   public VerifyPurchaseResponse() { }
   public VerifyPurchaseResponse( JSONObject json ) : base( json )
   {
      this.UserData = new ServiceUserData( json["user_data"] );

		// Each purchase detail falls back to a fixed string when absent, such as "0" for the
		// amount and quantity and "USD" for the currency.
		gross_amount = JSONUtils.ToJSONString(json, "expected_gross", "0");
		currency_code = JSONUtils.ToJSONString(json, "currency_type", "USD");
		product_id = JSONUtils.ToJSONString(json, "product_id", "com.sollenex.mobile.tyrant.t1");
		quantity_purchased = JSONUtils.ToJSONString(json, "quantity", "0");

      // Cards stays null when user_cards is absent; i keeps each value paired with its key.
      if( json.HasField( "user_cards" ) )
      {
         Cards = new List<ServiceCardData>();
         int i = 0;
         JSONObject userCards = json["user_cards"];
         foreach( JSONObject obj in userCards.list ) {
            if( obj ) {
               Cards.Add( new ServiceCardData( Convert.ToInt32( userCards.keys[i] ), obj ) );
            }
            i++;
         }
      }

		// NewCards is always a list; each listed ID becomes a card with quantity 1 flagged new, so
		// IDs [7, 7] give two separate entries.
		NewCards = new List<ServiceCardData>();
		List<int> newCardIDList = JSONUtils.ToJSONIntList(json, "new_cards");
		if(newCardIDList != null) {
			foreach (int cardID in newCardIDList) {
				ServiceCardData card = new ServiceCardData();
				card.CardID = cardID;
				card.Quantity = 1;
				card.IsNew = true;
				
				NewCards.Add(card);
			}
		}
   }

}
