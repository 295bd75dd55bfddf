/*
 * Turns one keyed JSON entry into two card numbers: the entry's key becomes the card's unique id,
 * and the entry's own value becomes its card id.
 */
using UnityEngine;
using Tyrant.Utils;

/// <summary>
/// Service combat card map data.
/// </summary>
public class ServiceCombatCardMapData : ServiceData
{
	public ServiceCombatCardMapData ()
	{
	}
	
	public ServiceCombatCardMapData (JSONObject json)
	{
		Map (json);
	}
	
	public int CardUID { get; set; }
	public int CardID { get; set; }
	
	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		CardUID = DataExtensions.ToInt (json.Key);
		CardID = JSONUtils.OwnToJSONInt (json, 0);
	}

	public override string ToString ()
	{
		return string.Format ("[ServiceCombatCardMapData: CardUID={0}, CardID={1}]", CardUID, CardID);
	}
}
