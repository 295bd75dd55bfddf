/*
 * Weaken skill: after the base step, DoActionOnCard lowers attack through the same BuffAttack call
 * that Rally uses. The animation hooks play a one-second "Weaken" effect and sound on an active
 * target only, with nothing on the actor.
 */
using UnityEngine;
using Tyrant.Session;
using Tyrant.Utils;
using Tyrant.Data;

public class CombatSkillWeaken : CombatSkill
{
    public CombatSkillWeaken(BattleUIController controller, string skillID) : base(controller, skillID)
    {
    }

    protected override void DoActionOnCard(ServiceCombatActionData action, CombatCard actor, CombatCard target)
    {
        base.DoActionOnCard(action, actor, target);

        if(target == null)
            return;

        // The value is negated, so an action value of 3 becomes BuffAttack(-3, false), where Rally
        // would pass +3.
        target.BuffAttack(-action.Value, false);
    }

    protected override void PlayActorAnimation(CombatCard actor)
    {
        // intentionally null
    }

    protected override void PlayTargetAnimation(CombatCard target)
    {
        // An absent or inactive target gets no effect.
        if(target == null || target.IsActive == false)
            return;

        CombatEffect effect = new CombatEffect()
        {
            SkillID = _skillID,
            Amount = 0,
            EffectName = "Weaken",
            Duration = 1.0f,
            LoopForever = false,
            PlayImmediate = false
        };

        target.DoEffect(effect);
        Managers.Audio.PlaySound("Weaken");
    }
}
