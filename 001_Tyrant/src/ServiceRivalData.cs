/*
 * Maps one rival from JSON. The scalar fields come straight from their keys. items is rebuilt as a
 * fresh list with one ServiceItemData per key of the "items" object, each built from the key
 * parsed as an int and the value at the same index.
 */
using System;
using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// One hunting target. Its items are an object keyed by item id, as "user_items" is.
/// </summary>
public class ServiceRivalData : ServiceData
{
	public ServiceRivalData ()
	{
	}
	
	public ServiceRivalData (JSONObject json)
	{
		Map (json);
	}

	public string user_id { get; set; }
	public string name { get; set; }
	public int commander { get; set; }
	public int gold { get; set; }
	public int sp { get; set; }
	public int rating { get; set; }
	public List<ServiceItemData> items { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		user_id = JSONUtils.ToJSONString (json, "user_id", string.Empty);
		name = JSONUtils.ToJSONString (json, "name", string.Empty);
		commander = JSONUtils.ToJSONInt (json, "commander", 0);
		gold = JSONUtils.ToJSONInt (json, "gold", 0);
		sp = JSONUtils.ToJSONInt (json, "sp", 0);
		rating = JSONUtils.ToJSONInt (json, "rating", 0);
		
		items = new List<ServiceItemData> ();
		JSONObject itemsJson = json.GetField ("items");
		if (itemsJson && itemsJson.keys != null) {
			for (int i = 0; i < itemsJson.keys.Count; i++) {
				// The key at index i is paired with the value at index i of list, and
				// Convert.ToInt32 throws on a key that is not a whole number.
				items.Add (new ServiceItemData (Convert.ToInt32 (itemsJson.keys [i]), itemsJson.list [i]));
			}
		}
	}
}
