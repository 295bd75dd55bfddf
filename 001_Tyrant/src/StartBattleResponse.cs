/*
 * Reads the reply to starting a battle and decides whether a match was found.
 */
using Tyrant.Utils;
using UnityEngine;

public class StartBattleResponse : GameServiceResponse
{
	public ServiceUserData UserData { get; set; }
	public ServiceCombatData BattleData { get; set; }
	/// <summary>
	/// True only with a battle object whose host and battle IDs are both positive.
	/// </summary>
	public bool MatchFound { get{ return BattleData != null && BattleData.HostID > 0 && BattleData.BattleID > 0;} }

	public bool HasUserData{ get{ return UserData != null;} }

	public StartBattleResponse() { }
	public StartBattleResponse( JSONObject json ) : base( json )
	{
		// Logs the full reply JSON to Unity's console before parsing.
		Debug.Log("start battle response: " + json);
		if( json.HasField("user_data") )
		{
			this.UserData = new ServiceUserData( json["user_data"] );
		}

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
