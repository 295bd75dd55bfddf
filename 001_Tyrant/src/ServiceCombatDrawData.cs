/*
 * Holds one card draw from a combat turn; the JSON value itself, not a named field, is read as the
 * drawn card's unique id.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceCombatDrawData : ServiceData
{
	public ServiceCombatDrawData ()
	{
	}
	
	public ServiceCombatDrawData (JSONObject json)
	{
		Map (json);
	}
	
	public int CardUID { get; set; }
	
	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		CardUID = JSONUtils.OwnToJSONInt(json, 0);
	}
	
	public override string ToString ()
	{
		return string.Format ("[ServiceCombatDrawData: CardUID={0}]", CardUID);
	}
}
