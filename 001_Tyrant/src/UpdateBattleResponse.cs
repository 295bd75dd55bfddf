/*
 * Adds no fields; the base response parses the whole reply.
 */
using Tyrant.Utils;

public class UpdateBattleResponse : GameServiceResponse
{
	public UpdateBattleResponse() { }
	public UpdateBattleResponse( JSONObject json ) : base( json ) {}
}
