/*
 * Parses one combat record from the server: battle identifiers, both sides' commanders and decks,
 * the enemy, the ordered turns with a card map, and, when present, the outcome and rewards. Nested
 * entries are parsed by ServiceCombatCardMapData, ServiceCombatTurnData and ServiceRewardData
 * through JSONUtils.ToJSONList. Map replaces every list, but it changes the outcome flags only
 * when "winner" is present. Equals treats two records as the same battle state when the ids, the
 * host, whether there is an outcome, and the turns all match; turns are compared with
 * ServiceCombatTurnData's == operator.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class ServiceCombatData : ServiceData
{
	/// <summary>
	/// The parameterless constructor starts every list empty; the JSON constructor does not run it
	/// and relies on Map to assign the lists.
	/// </summary>
	public ServiceCombatData ()
	{
		Turns = new List<ServiceCombatTurnData> ();
		AttackDeck = new List<ServiceCombatCardMapData> ();
		DefendDeck = new List<ServiceCombatCardMapData> ();
		CardMap = new List<ServiceCombatCardMapData> ();
		
		Rewards = new List<ServiceRewardData>();
	}
	
	public ServiceCombatData (JSONObject json)
	{
		Map (json);
	}
	
	public long BattleID { get; set; }
	public int HostID { get; set; }
	public bool HostIsAttacker { get; set; }

	public int AttackCommanderID { get; set; }
	public List<ServiceCombatCardMapData> AttackDeck { get; set; }

	public int DefendCommanderID { get; set; }
	public List<ServiceCombatCardMapData> DefendDeck { get; set; }

	public int EnemySize { get; set; }
	public int EnemyID { get; set; }
	public string EnemyName { get; set; }
	public int MissionID { get; set; }

	public List<ServiceCombatTurnData> Turns { get; set; }
	public List<ServiceCombatCardMapData> CardMap { get; set; }

	public string EndTime { get; set; }
	public bool IsWinner { get; set; }
	public bool IsLoser { get; set; }
	public bool HasOutcome { get; set; }

	public bool HasRewards { get; set; }
	public List<ServiceRewardData> Rewards { get; set; }
	
	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		Debug.LogWarning("parsing combat data: " + json.ToString());
		
		// Battle Meta Data
		BattleID = JSONUtils.ToJSONLong (json, "battle_id", 0);
		HostID = JSONUtils.ToJSONInt (json, "host_id", 0);
		HostIsAttacker = JSONUtils.ToJSONBool (json, "host_is_attacker", false);
		
		// Attacker Data
		AttackCommanderID = JSONUtils.ToJSONInt (json, "attack_commander", 0);
		AttackDeck = JSONUtils.ToJSONList<ServiceCombatCardMapData>(json, "attack_deck");
		
		// Defender Data
		if (json.HasField ("defend_deck")) {
			DefendDeck = JSONUtils.ToJSONList<ServiceCombatCardMapData>(json, "defend_deck");
		} else {
			DefendDeck = new List<ServiceCombatCardMapData>();
		}
		DefendCommanderID = JSONUtils.ToJSONInt (json, "defend_commander", 0);
		
		EnemySize = JSONUtils.ToJSONInt (json, "enemy_size", 0);
		EnemyName = JSONUtils.ToJSONString (json, "enemy_name", string.Empty);
		EnemyID = JSONUtils.ToJSONInt (json, "enemy_id", 0);
		
		// Turn data
		Turns = JSONUtils.ToJSONList<ServiceCombatTurnData> (json, "turn");
		CardMap = JSONUtils.ToJSONList<ServiceCombatCardMapData> (json, "card_map");
		
		// Battle Ending Data
		if (json.HasField ("winner")) {
			HasOutcome = true;
			IsWinner = JSONUtils.ToJSONBool (json, "winner", false);
			IsLoser = !IsWinner;
		}
		
		if (json.HasField ("rewards")) {
			HasRewards = true;
			Rewards = JSONUtils.ToJSONList<ServiceRewardData>(json, "rewards");
		} else {
			HasRewards = false;
			Rewards = new List<ServiceRewardData>();
		}
	}

	public bool InLiveBattle {
		get { return false; }
	}

	public bool MissionExists {
		get { return MissionID > 0; }
	}

	public override string ToString ()
	{
		return string.Format ("[ServiceCombatData: BattleID={0}, HostID={1}, HostIsAttacker={2}, AttackCommanderID={3}, AttackDeck={4}, DefendCommanderID={5}, EnemySize={6}, MissionID={7}, Turns={8}, CardMap={9}, EndTime={10}, IsWinner={11}, IsLoser={12}, InLiveBattle={13}, MissionExists={14}]", BattleID, HostID, HostIsAttacker, AttackCommanderID, AttackDeck, DefendCommanderID, EnemySize, MissionID, Turns, CardMap, EndTime, IsWinner, IsLoser, InLiveBattle, MissionExists);
	}

	#region IEquatable<ServiceCombatData>

	/// <summary>
	/// Defers to the base class; the typed overload below is chosen only when the argument's static
	/// type is ServiceCombatData.
	/// </summary>
	public override bool Equals (object obj)
	{
		return base.Equals (obj);
	}

	/// <summary>
	/// Compares battle id, host, whether there is an outcome, and the turns; decks, rewards and the
	/// winner are not compared. The turns must match in count and pairwise in order, so two 3-turn
	/// records differ if turn 2 has a different number of plays.
	/// </summary>
	public bool Equals(ServiceCombatData other) {
		if (other == null) {
			return false;
		}

		bool turnsEqual = (Turns.Count == other.Turns.Count);

		int turnIndex = 0;
		if (turnsEqual) {
			foreach (var turn in Turns) {
				if (turn != other.Turns[turnIndex]) {
					turnsEqual = false;
					break;
				} else {
					turnsEqual = true;
				}

				++turnIndex;
			}
		}

		return (BattleID == other.BattleID &&
			HostID == other.HostID &&
				HasOutcome == other.HasOutcome &&
				turnsEqual);
	}

	#endregion // IEquatable<ServiceCombatData>
}
