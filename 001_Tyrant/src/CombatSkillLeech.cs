using UnityEngine;
using Tyrant.Session;
using Tyrant.Utils;
using Tyrant.Data;

// Deals damage as a strike does, under its own effect and sound.
public class CombatSkillLeech : CombatSkillStrike
{
    public CombatSkillLeech(BattleUIController controller, string skillID) : base(controller, skillID)
    {
    }

    protected override string TargetEffect
    {
        get { return "Leech"; }
    }

    protected override void DoActionOnCard(ServiceCombatActionData action, CombatCard actor, CombatCard target)
    {
        base.DoActionOnCard(action, actor, target);

        // The actor regains the damage it dealt.
        if (target != null && actor != null)
        {
            actor.Heal(action.Value);
        }
    }
}
