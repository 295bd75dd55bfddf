/*
 * Plain data for one skill visual: which effect to play, how long it lasts, and whether it loops.
 */
using UnityEngine;

/// <summary>
/// Effect metadata class
/// </summary>
public class CombatEffect {
	public string SkillID { get; set; }
	public int Amount { get; set; }
	public string EffectName { get; set; }
	public float Duration { get; set; }
	public bool LoopForever { get; set; }
	public bool PlayImmediate { get; set; }
}
