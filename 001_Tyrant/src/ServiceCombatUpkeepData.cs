/*
 * Represents a turn's upkeep entries, parsed by the same Map as combat action data and adding
 * nothing of its own.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceCombatUpkeepData : ServiceCombatActionData
{
	public ServiceCombatUpkeepData ()
	{
	}
	
	public ServiceCombatUpkeepData (JSONObject json) : base(json)
	{
	}
	
	public override void Map (JSONObject json)
	{
		base.Map (json);
	}
}
