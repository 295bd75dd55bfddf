/*
 * Has no fields of its own; the base response parses the whole reply.
 */
using Tyrant.Utils;


public class SetUserFlagResponse : GameServiceResponse
{
	public SetUserFlagResponse() { }
	public SetUserFlagResponse( JSONObject json ) : base( json ) {}
}
