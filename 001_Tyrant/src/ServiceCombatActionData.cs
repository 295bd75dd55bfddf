/*
 * Describes one combat action read from JSON: the acting card, skill, target IDs, a value, and
 * nested lists of blocks and status effects. ToString flattens the three lists through private
 * text properties.
 */
using System.Collections.Generic;
using Tyrant.Utils;

public class ServiceCombatActionData : ServiceData
{
	public int CardUID { get; set; }
	public string SkillID { get; set; }
	public List<int> Targets { get; set; }
	public int Value { get; set; }
	public List<ServiceCombatBlockData> Block { get; set; }
	public List<ServiceCombatStatusData> Status { get; set; }

	/// <summary>
	/// Joins each entry's ToString with no separator and needs Status to be non-null.
	/// </summary>
	private string StatusText
	{
		get
		{
			string text = string.Empty;
			foreach( ServiceCombatStatusData data in Status )
			{
				text += data.ToString();
			}
			return text;
		}
	}
	private string BlockText
	{
		get
		{
			string text = string.Empty;
			foreach( ServiceCombatBlockData data in Block )
			{
				text += data.ToString();
			}
			return text;
		}
	}
	/// <summary>
	/// Numbers run together with no separator, so targets [3, 12] print as "312".
	/// </summary>
	private string TargetText
	{
		get
		{
			string text = string.Empty;
			foreach( int data in Targets )
			{
				text += data.ToString();
			}
			return text;
		}
	}
	
	// Dummy Constructor
	public ServiceCombatActionData(){}
	public ServiceCombatActionData( JSONObject json )
	{
		Map( json );
	}

	public override void Map( JSONObject json )
	{
		base.Map( json );

		CardUID = JSONUtils.ToJSONInt( json, "card_uid", 0 );
		// SkillID defaults to the string "0", while the block class defaults its skill to an empty
		// string.
		SkillID  = JSONUtils.ToJSONString(json, "skill_id", "0");
		Targets = JSONUtils.ToJSONIntList( json, "targets"  );
		Value = JSONUtils.ToJSONInt( json, "value", 0 );
		Block = JSONUtils.ToJSONList<ServiceCombatBlockData>( json, "block" );
		Status = JSONUtils.ToJSONList<ServiceCombatStatusData>( json, "status" );
	}

	public override string ToString()
	{
		return string.Format( "[ServiceCombatActionData: CardUID={0}, SkillID={1}, Targets={2}, Value={3}, Block={4}, Status={5}]", CardUID, SkillID, TargetText, Value, BlockText, StatusText );
	}
}
