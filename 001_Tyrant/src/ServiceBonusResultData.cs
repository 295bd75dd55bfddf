/*
 * Holds a bonus result made of one main bonus and a list of rewards.
 */
using System.Collections.Generic;
using Tyrant.Utils;

public class ServiceBonusResultData : ServiceData
{
	public ServiceBonusData Bonus { get; set; }
	public List<ServiceBonusData> Rewards { get; set; }

	// Dummy Constructor
	public ServiceBonusResultData()
	{
		Bonus = new ServiceBonusData();
		Rewards = new List<ServiceBonusData>();
	}
	
	/// <summary>
	/// Does not chain to the parameterless constructor, so Bonus stays null when json is null or
	/// has no bonus field, and Rewards stays null for a null json.
	/// </summary>
	public ServiceBonusResultData( JSONObject json )
	{
		Map( json );
	}

	public override void Map( JSONObject json )
	{
		base.Map( json );
		
		if( json == null )
		{
			return;
		}

		if( json.HasField("bonus") )
		{
			Bonus = new ServiceBonusData( json["bonus"] );
		}

		Rewards = JSONUtils.ToJSONList<ServiceBonusData>( json, "rewards" );
	}
}
