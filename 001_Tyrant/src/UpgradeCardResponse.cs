/*
 * Reads the reply to upgrading a card: user data, the new card's ID, the card list, items when
 * sent, and decks.
 */
using System.Collections.Generic;
using Tyrant.Utils;
using System;

public class UpgradeCardResponse : GameServiceResponse
{
	public ServiceUserData UserData { get; set; }
	public List<ServiceCardData> Cards { get; set; }
	public List<ServiceDeckData> Decks { get; set; }
	public int NewCardID { get; set; }
	public List<ServiceItemData> Items { get; set; }

	public UpgradeCardResponse() { }
	public UpgradeCardResponse( JSONObject json ) : base( json )
	{
		this.UserData = new ServiceUserData( json["user_data"] );
		// Defaults to 0 when the server sends no new_card_id.
		NewCardID = JSONUtils.ToJSONInt(json, "new_card_id", 0);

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

		// Items stays null without user_items; entries with a null Key are skipped, and i is reset
		// to 0 because it is reused from the card loop.
		if( json.HasField( "user_items" ) )
		{
			Items = new List<ServiceItemData>();
			i = 0;
			JSONObject items = json["user_items"];
			foreach( JSONObject obj in items.list )
			{
				if( obj.Key != null )
				{
					Items.Add( new ServiceItemData( Convert.ToInt32( items.keys[i] ), obj ) );
				}
				i++;
			}
		}

		Decks = JSONUtils.ToJSONList<ServiceDeckData>( json, "user_decks" );
	}
}
