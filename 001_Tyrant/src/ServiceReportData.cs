using Tyrant.Utils;

/// <summary>
/// One battle report. The entry holds its "time" (game seconds, kept as text for revenge calls)
/// and a "data" object with the rest.
/// </summary>
public class ServiceReportData : ServiceData
{
	public ServiceReportData ()
	{
	}
	
	public ServiceReportData (JSONObject json)
	{
		Map (json);
	}

	public string user_id { get; set; }
	public string name { get; set; }
	public string time { get; set; }
	public bool victory { get; set; }
	public int rating { get; set; }
	public int sp { get; set; }
	public int item { get; set; }
	public bool revenge { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		time = JSONUtils.ToJSONString (json, "time", string.Empty);
		
		JSONObject data = json.GetField ("data");
		user_id = JSONUtils.ToJSONString (data, "user_id", string.Empty);
		name = JSONUtils.ToJSONString (data, "name", string.Empty);
		victory = JSONUtils.ToJSONBool (data, "victory", false);
		rating = JSONUtils.ToJSONInt (data, "rating", 0);
		sp = JSONUtils.ToJSONInt (data, "sp", 0);
		item = JSONUtils.ToJSONInt (data, "item", 0);
		revenge = JSONUtils.ToJSONBool (data, "revenge", false);
	}
}
