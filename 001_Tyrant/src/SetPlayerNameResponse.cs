/*
 * Reads the reply to a name change, which carries the updated user data.
 */
using Tyrant.Utils;


public class SetPlayerNameResponse : GameServiceResponse
{
	public ServiceUserData UserData { get; set; }

	public SetPlayerNameResponse() { }
	public SetPlayerNameResponse( JSONObject json ) : base( json )
	{
		this.UserData = new ServiceUserData( json["user_data"] );
	}
	
	
}
