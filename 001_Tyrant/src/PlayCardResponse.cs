/*
 * Wraps the server reply to playing a card: optional user data, the updated card list and the
 * battle state.
 */
using System.Collections.Generic;
using Tyrant.Utils;
using System;

public class PlayCardResponse : GameServiceResponse
{
	public ServiceUserData UserData { get; set; }
	public List<ServiceCardData> Cards  { get; set; }
	public ServiceCombatData BattleData { get; set; }

	public bool HasUserData{ get{ return UserData != null;} }

	public PlayCardResponse() { }
	public PlayCardResponse( JSONObject json ) : base( json )
	{
		if( json.HasField("user_data") )
		{
			this.UserData = new ServiceUserData( json["user_data"] );
		}

		// Cards stays null when user_cards is absent; i reads keys in step with values and
		// advances past skipped entries too.
		if( json.HasField( "user_cards" ) )
		{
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
		}

		// A missing battle_data yields an empty combat object, so BattleData is never null after
		// this constructor.
		if( json.HasField( "battle_data" ) )
		{
			BattleData = new ServiceCombatData( json["battle_data"] );
		}
		else
		{
			BattleData = new ServiceCombatData();
		}
	}

}
