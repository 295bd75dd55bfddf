using Tyrant.Utils;

/// <summary>
/// One mission star of a reward: its number and whether this battle earned it.
/// </summary>
public class ServiceStarData : ServiceData
{
	public ServiceStarData ()
	{
	}
	
	public ServiceStarData (JSONObject json)
	{
		Map (json);
	}

	public int Star { get; set; }
	public bool Achieved { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		Star = JSONUtils.ToJSONInt (json, "star", 0);
		Achieved = JSONUtils.ToJSONBool (json, "achieved", false);
	}
}
