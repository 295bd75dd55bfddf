/*
 * Maps a warning reply's text from "message", with the empty string passed as fallback.
 */
using Tyrant.Utils;

public class ServiceWarningData : ServiceData
{
	public ServiceWarningData ()
	{
	}
	
	public ServiceWarningData (JSONObject json)
	{
		Map (json);
	}

	public string Message { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		Message = JSONUtils.ToJSONString (json, "message", string.Empty);
	}
}
