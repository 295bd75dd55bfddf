/*
 * Parses a matchmaking status for a user: the user id, rating and start time, plus the host and
 * battle ids. The host and battle ids together decide whether a match exists.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceMatchmakingData : ServiceData
{
	public ServiceMatchmakingData ()
	{
	}
	
	public ServiceMatchmakingData (JSONObject json)
	{
		Map (json);
	}
	
	public string UserID { get; set; }
	public int UserRating { get; set; }
	public int StartTime { get; set; }
	public int HostID { get; set; }
	public long BattleID { get; set; }
	
	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		UserID = JSONUtils.ToJSONString (json, "user_id", string.Empty);
		UserRating = JSONUtils.ToJSONInt (json, "user_rating", 0);
		
		StartTime = JSONUtils.ToJSONInt (json, "time", 0);
		
		HostID = JSONUtils.ToJSONInt (json, "host_id", 0);
		BattleID = JSONUtils.ToJSONLong (json, "battle_id", 0);
	}

	/// <summary>
	/// Both ids must be positive; for example, host_id 12 with battle_id 0 gives false.
	/// </summary>
	public bool MatchFound {
		get {
			return (HostID > 0 && BattleID > 0);
		}
	}

	public override string ToString ()
	{
		return string.Format ("[ServiceMatchmakingData: UserID={0}, UserRating={1}, StartTime={2}, HostID={3}, BattleID={4}, MatchFound={5}]", UserID, UserRating, StartTime, HostID, BattleID, MatchFound);
	}
}
