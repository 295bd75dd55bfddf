/*
 * Reads an arena status update holding matchmaking info and battle state.
 */
using Tyrant.Utils;

public class UpdateArenaResponse : GameServiceResponse
{
	public ServiceMatchmakingData MatchmakingData { get; set; }
	public ServiceCombatData BattleData { get; set; }

	public UpdateArenaResponse() { }
	public UpdateArenaResponse( JSONObject json ) : base( json )
	{
        // Each property falls back to an empty object when its field is missing, so neither is
        // null afterward.
        MatchmakingData = json.HasField("matchmaking_info") ? new ServiceMatchmakingData( json["matchmaking_info"] ) : new ServiceMatchmakingData();
        BattleData = json.HasField("battle_data") ? new ServiceCombatData( json["battle_data"] ) : new ServiceCombatData();
    }
}
