using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// One row of a ranking board, an object of column key to value. RankingValues lists the columns
/// in the order of the board's ranking types, then any key the types don't name, in row order.
/// </summary>
public class ServiceRankingData : ServiceData
{
	public ServiceRankingData ()
	{
		RankingValues = new List<KeyValuePair<string, string>> ();
	}
	
	public ServiceRankingData (JSONObject json, List<ServiceRankingTypeData> types)
	{
		Map (json);
		
		RankingValues = new List<KeyValuePair<string, string>> ();
		if (!json) {
			return;
		}
		
		foreach (ServiceRankingTypeData type in types) {
			if (json.HasField (type.ColKey)) {
				RankingValues.Add (new KeyValuePair<string, string> (type.ColKey, JSONUtils.ToJSONString (json, type.ColKey, string.Empty)));
			}
		}
		foreach (string key in json.keys) {
			if (!types.Exists (t => t.ColKey == key)) {
				RankingValues.Add (new KeyValuePair<string, string> (key, JSONUtils.ToJSONString (json, key, string.Empty)));
			}
		}
	}

	public List<KeyValuePair<string, string>> RankingValues { get; set; }
}
