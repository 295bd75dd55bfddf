/*
 * Fallback skill that shows nothing on the actor or the targets. DoSkill still runs its block,
 * status and action-card steps. The factory returns it for "wall", for empty IDs and for unknown
 * IDs.
 */
using UnityEngine;
using Tyrant.Session;
using Tyrant.Utils;
using Tyrant.Data;

public class CombatSkillDefault : CombatSkill
{
    public CombatSkillDefault(BattleUIController controller, string skillID) : base(controller, skillID)
    {
    }

    protected override void DoActionOnCard(ServiceCombatActionData action, CombatCard actor, CombatCard target)
    {
    }

    protected override void PlayActorAnimation(CombatCard actor)
    {
        // intentionally null
    }

    protected override void PlayTargetAnimation(CombatCard target)
    {
        // intentionally null
    }
}
