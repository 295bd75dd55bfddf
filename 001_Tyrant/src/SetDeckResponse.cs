/*
 * Reads the reply to saving a deck: the card list keyed by card ID and the deck list.
 */
using System.Collections.Generic;
using Tyrant.Utils;
using System;

public class SetDeckResponse : GameServiceResponse
{
	public List<ServiceCardData> Cards { get; set; }
	public List<ServiceDeckData> Decks { get; set; }

	public SetDeckResponse() { }
	public SetDeckResponse( JSONObject json ) : base( json )
	{
		// Both user_cards and user_decks are read without HasField checks; i keeps each card value
		// paired with its key, skipped entries included.
		Cards = new List<ServiceCardData>();
		int i = 0;
		JSONObject userCards = json["user_cards"];
		foreach( JSONObject obj in userCards.list )
		{
			if( obj )
			{
				Cards.Add( new ServiceCardData( Convert.ToInt32( userCards.keys[i] ), obj ) );
			}
			i++;
		}

		Decks = new List<ServiceDeckData>();
		foreach( JSONObject obj in json["user_decks"].list )
		{
			if( obj )
			{
				Decks.Add( new ServiceDeckData( obj ) );
			}
		}
	}
}
