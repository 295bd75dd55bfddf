/*
 * Holds one card play from a combat turn: the played card's unique id from "card_uid", and the
 * entries under "status", each parsed as combat status data.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class ServiceCombatPlayData : ServiceData
{
	public ServiceCombatPlayData ()
	{
	}
	
	public ServiceCombatPlayData (JSONObject json)
	{
		Map (json);
	}
	
	public int CardUID { get; set; }
	public List<ServiceCombatStatusData> Status { get; set; }
	
	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		CardUID = JSONUtils.ToJSONInt (json, "card_uid", 0);
		Status = JSONUtils.ToJSONList<ServiceCombatStatusData> (json, "status");
	}
}
