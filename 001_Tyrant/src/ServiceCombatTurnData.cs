/*
 * Parses one combat turn. The turn's JSON key is the turn number, and its fields hold the turn's
 * phases as lists: begin statuses, draws, plays, upkeep, actions and end statuses, plus integer
 * removal lists for the attacking and defending sides. Each list is parsed by its own Service
 * class through JSONUtils. The Has properties report whether a phase has entries, and equality
 * compares only the turn number and the size of each phase list.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class ServiceCombatTurnData : ServiceData
{
	public ServiceCombatTurnData ()
	{
		BeginData = new List<ServiceCombatStatusData> ();
		Draws = new List<ServiceCombatDrawData> ();
		Plays = new List<ServiceCombatPlayData> ();
		Actions = new List<ServiceCombatActionData> ();
		Upkeep = new List<ServiceCombatUpkeepData> ();
		EndData = new List<ServiceCombatStatusData> ();
		AttackRemovals = new List<int>();
		DefendRemovals = new List<int>();
	}
	
	/// <summary>
	/// Unlike the parameterless constructor, this one creates no lists, so without a "removal"
	/// field AttackRemovals and DefendRemovals stay null.
	/// </summary>
	public ServiceCombatTurnData (JSONObject json)
	{
		Map (json);
	}
	
	public int Turn { get; set; }
	
	public List<ServiceCombatStatusData> BeginData { get; set; }
	public List<ServiceCombatDrawData> Draws { get; set; }
	public List<ServiceCombatPlayData> Plays { get; set; }
	public List<ServiceCombatActionData> Actions { get; set; }
	public List<ServiceCombatUpkeepData> Upkeep { get; set; }
	public List<ServiceCombatStatusData> EndData { get; set; }
	public List<int> AttackRemovals { get; set; }
	public List<int> DefendRemovals { get; set; }
	
	/// <summary>
	/// Each Has property reads Count, so its list must be non-null.
	/// </summary>
	public bool HasBeginData {
		get {
			return (BeginData.Count > 0);
		}
	}
	
	public bool HasDraws {
		get {
			return (Draws.Count > 0);
		}
	}
	
	public bool HasPlays {
		get {
			return (Plays.Count > 0);
		}
	}
	
	public bool HasActions {
		get {
			return (Actions.Count > 0);
		}
	}
	
	public bool HasUpkeep {
		get {
			return (Upkeep.Count > 0);
		}
	}

	public bool HasEndData {
		get {
			return (EndData.Count > 0);
		}
	}
	
	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		Turn = DataExtensions.ToInt (json.Key);
		
		BeginData = JSONUtils.ToJSONList<ServiceCombatStatusData> (json, "begin");
		Draws = JSONUtils.ToJSONList<ServiceCombatDrawData> (json, "draws");
		Plays = JSONUtils.ToJSONList<ServiceCombatPlayData> (json, "plays");
		Upkeep = JSONUtils.ToJSONList<ServiceCombatUpkeepData> (json, "upkeep");
		Actions = JSONUtils.ToJSONList<ServiceCombatActionData> (json, "actions");
		EndData = JSONUtils.ToJSONList<ServiceCombatStatusData> (json, "end");
		
		// "removal" is a nested object that holds two integer lists, "attack_kill" and
		// "defend_kill".
		if (json.HasField("removal")) {
			AttackRemovals = JSONUtils.ToJSONIntList(json.GetField("removal"), "attack_kill");
			DefendRemovals = JSONUtils.ToJSONIntList(json.GetField("removal"), "defend_kill");
		}
	}

	public override string ToString ()
	{
		return string.Format ("[ServiceCombatTurnData: Turn={0}, BeginData={1}, Draws={2}, Plays={3}, Actions={4}, Upkeep={5}, EndData={6}, AttackRemovals={7}, DefendRemovals={8}]", Turn, BeginData, Draws, Plays, Actions, Upkeep, EndData, AttackRemovals, DefendRemovals);
	}

	#region IEquatable implementation
	/// <summary>
	/// Compares the turn number and the counts of the six phase lists, not their contents or the
	/// removals; two turn-3 records with two draws each are equal even if different cards were
	/// drawn.
	/// </summary>
	public bool Equals (ServiceCombatTurnData other)
	{
		return Turn == other.Turn
			&& BeginData.Count == other.BeginData.Count
			&& Draws.Count == other.Draws.Count
			&& Plays.Count == other.Plays.Count
			&& Upkeep.Count == other.Upkeep.Count
			&& Actions.Count == other.Actions.Count
			&& EndData.Count == other.EndData.Count;
	}
	#endregion

	/// <summary>
	/// ServiceCombatData.Equals compares its turns through this operator, so it follows the
	/// count-based rule above.
	/// </summary>
	public static bool operator ==(ServiceCombatTurnData a, ServiceCombatTurnData b) {
		return a.Equals(b);
	}

	public static bool operator !=(ServiceCombatTurnData a, ServiceCombatTurnData b) {
		return !(a == b);
	}
}
