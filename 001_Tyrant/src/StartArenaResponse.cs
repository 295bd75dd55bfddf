/*
 * Reads the reply to starting an arena match: matchmaking info and battle state.
 */
using Tyrant.Utils;

public class StartArenaResponse : GameServiceResponse
{
	public ServiceMatchmakingData MatchmakingData { get; set; }
	public ServiceCombatData BattleData { get; set; }

	public StartArenaResponse() { }
	public StartArenaResponse( JSONObject json ) : base( json )
	{
		// Missing fields yield empty objects, so neither property is null afterward.
		MatchmakingData = json.HasField("matchmaking_info") ? new ServiceMatchmakingData( json["matchmaking_info"] ) : new ServiceMatchmakingData();
        BattleData = json.HasField("battle_data") ? new ServiceCombatData( json["battle_data"] ) : new ServiceCombatData();
	}
}
