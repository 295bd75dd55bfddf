/*
 * Maps a battle reward from JSON. Map reads the card list, the counts and ratings, the message and
 * the star list, and then decodes the single-entry item object into Item.
 */
using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// One entry of a battle's "rewards". Item is (item id, count), with id 0 for no item, read from
/// an object such as {"12": 1}.
/// </summary>
public class ServiceRewardData : ServiceData
{
	/// <summary>
	/// Only this constructor gives Cards, Message and Stars non-null starting values; the JSON
	/// constructor leaves them to Map.
	/// </summary>
	public ServiceRewardData ()
	{
		Cards = new List<int> ();
		Message = string.Empty;
		Stars = new List<ServiceStarData> ();
	}
	
	public ServiceRewardData (JSONObject json)
	{
		Map (json);
	}

	public List<int> Cards { get; set; }
	public int Gold { get; set; }
	public KeyValuePair<int, int> Item { get; set; }
	public int ArenaRating { get; set; }
	public int TrophyRating { get; set; }
	public int SP { get; set; }
	public int WarPoints { get; set; }
	public string Message { get; set; }
	public List<ServiceStarData> Stars { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		Cards = JSONUtils.ToJSONIntList (json, "cards");
		Gold = JSONUtils.ToJSONInt (json, "gold", 0);
		ArenaRating = JSONUtils.ToJSONInt (json, "arena_rating", 0);
		TrophyRating = JSONUtils.ToJSONInt (json, "trophy_rating", 0);
		SP = JSONUtils.ToJSONInt (json, "sp", 0);
		WarPoints = JSONUtils.ToJSONInt (json, "war_points", 0);
		Message = JSONUtils.ToJSONString (json, "message", string.Empty);
		Stars = JSONUtils.ToJSONList<ServiceStarData> (json, "stars");
		
		// Reset first so that a second Map on the same object cannot keep an old item. When the
		// object has more than one key, only the first pair is kept.
		Item = new KeyValuePair<int, int> (0, 0);
		JSONObject item = json.GetField ("item");
		if (item && item.keys != null && item.keys.Count > 0) {
			Item = new KeyValuePair<int, int> (DataExtensions.ToInt (item.keys [0]), JSONUtils.OwnToJSONInt (item.list [0], 0));
		}
	}
}
