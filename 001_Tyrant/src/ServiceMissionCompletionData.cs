/*
 * Parses one mission's completion record. The JSON key is the mission id, and the fields give the
 * completion count, whether an item was found, a level and three star values.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceMissionCompletionData : ServiceData
{
	public ServiceMissionCompletionData ()
	{
	}
	
	public ServiceMissionCompletionData (JSONObject json)
	{
		Map(json);
	}
	
	public int MissionID { get; set; }
	public bool FoundItem { get; set; }
	public int Completions { get; set; }
	public int Level { get; set; }
	public int Star1 { get; set; }
	public int Star2 { get; set; }
	public int Star3 { get; set; }
	
	/// <summary>
	/// The mission counts as completed once "number" is above zero.
	/// </summary>
	public bool IsCompleted {
		get { return (Completions > 0); }
	}
	
	public override void Map (JSONObject json)
	{
		base.Map(json);
		
		MissionID = DataExtensions.ToInt(json.Key);
		Completions = JSONUtils.ToJSONInt(json, "number", 0);
		// Any positive "found_item" counts as true.
		FoundItem = (JSONUtils.ToJSONInt(json, "found_item", 0) > 0);
		// Level comes from the "complete" field, not a field named "level".
		Level = JSONUtils.ToJSONInt(json, "complete", 0);
		Star1 = JSONUtils.ToJSONInt(json, "star1", 0);
		Star2 = JSONUtils.ToJSONInt(json, "star2", 0);
		Star3 = JSONUtils.ToJSONInt(json, "star3", 0);
	}

	public override string ToString ()
	{
		return string.Format ("[ServiceMissionCompletionData: MissionID={0}, Completions={1}, Level={2}]", MissionID, Completions, Level);
	}
}
