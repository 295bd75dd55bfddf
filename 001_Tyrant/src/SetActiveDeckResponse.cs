/*
 * Reads the reply to setting the active deck: user data and the deck list.
 */
using System.Collections.Generic;
using Tyrant.Utils;

public class SetActiveDeckResponse : GameServiceResponse
{
	public ServiceUserData UserData { get; set; }
	public List<ServiceDeckData> Decks { get; set; }
	
	public SetActiveDeckResponse() { }
	public SetActiveDeckResponse( JSONObject json ) : base( json )
	{
		// user_data is read without a HasField check.
		this.UserData = new ServiceUserData( json["user_data"] );
	    Decks = JSONUtils.ToJSONList<ServiceDeckData>( json, "user_decks" );
	}
}
