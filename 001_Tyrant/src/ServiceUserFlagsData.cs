/*
 * Maps the player's settings from the "flags" object. The three switches are read as bools, and
 * speed and tutorial as ints, with false or 0 as fallbacks.
 */
using Tyrant.Utils;

/// <summary>
/// The player settings under user_data's "flags", named as setUserFlag names them.
/// </summary>
public class ServiceUserFlagsData : ServiceData
{
	public ServiceUserFlagsData ()
	{
	}
	
	public ServiceUserFlagsData (JSONObject json)
	{
		Map (json);
	}

	public bool AutoPilotOn { get; set; }
	public bool SoundOn { get; set; }
	public bool MusicOn { get; set; }
	/// <summary>
	/// Speed and Tutorial keep the server's integer as it is, with no range check here.
	/// </summary>
	public int Speed { get; set; }
	public int Tutorial { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		AutoPilotOn = JSONUtils.ToJSONBool (json, "autopilot", false);
		SoundOn = JSONUtils.ToJSONBool (json, "sound", false);
		MusicOn = JSONUtils.ToJSONBool (json, "music", false);
		Speed = JSONUtils.ToJSONInt (json, "speed", 0);
		Tutorial = JSONUtils.ToJSONInt (json, "tutorial", 0);
	}
}
