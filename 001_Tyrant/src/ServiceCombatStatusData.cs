/*
 * Holds one status change on a card during combat: the card's unique id, a flag string and an
 * integer value, read from "card_uid", "status_flag" and "value", with 0 or an empty string as the
 * defaults passed in.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceCombatStatusData : ServiceData
{
	public ServiceCombatStatusData ()
	{
	}
	
	public ServiceCombatStatusData (JSONObject json)
	{
		Map (json);
	}
	
	public int CardUID { get; set; }
	public string StatusFlag { get; set; }
	public int StatusValue { get; set; }
	
	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		CardUID = JSONUtils.ToJSONInt (json, "card_uid", 0);
		StatusFlag = JSONUtils.ToJSONString (json, "status_flag", string.Empty);
		StatusValue = JSONUtils.ToJSONInt (json, "value", 0);
	}
	
	public override string ToString ()
	{
		return string.Format ("[ServiceCombatStatusData: CardUID={0}, StatusFlag={1}, StatusValue={2}]", CardUID, StatusFlag, StatusValue);
	}
}
