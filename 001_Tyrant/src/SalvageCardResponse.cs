/*
 * Reads the reply to salvaging a card: user data, the card list keyed by card ID, and the decks.
 */
using System.Collections.Generic;
using Tyrant.Utils;
using System;

public class SalvageCardResponse : GameServiceResponse
{
	public ServiceUserData UserData { get; set; }
	public List<ServiceCardData> Cards { get; set; }
	public List<ServiceDeckData> Decks { get; set; }

   public SalvageCardResponse() { }
   public SalvageCardResponse( JSONObject json ) : base( json )
   {
		// user_data and user_cards are read without HasField checks; i keeps each card paired with
		// its key, skipped entries included.
		this.UserData = new ServiceUserData( json["user_data"] );

		Cards = new List<ServiceCardData>();
		int i = 0;
		JSONObject userCards = json["user_cards"];
		foreach( JSONObject jsonCard in userCards.list )
		{
			if( jsonCard )
			{
				Cards.Add( new ServiceCardData( Convert.ToInt32( userCards.keys[i] ), jsonCard ) );
			}
			i++;
		}

		Decks = JSONUtils.ToJSONList<ServiceDeckData>( json, "user_decks" );
	}
}
