/*
 * Counter resolves a counter action the same way as a basic attack. Each target loses the action
 * value, and a target whose TakeDamage result is zero or less is killed through its owner area.
 * Only the target shows the Counter effect and sound.
 */
using UnityEngine;
using Tyrant.Session;
using Tyrant.Utils;
using Tyrant.Data;

public class CombatSkillCounter : CombatSkill
{
    public CombatSkillCounter(BattleUIController controller, string skillID) : base(controller, skillID)
    {
    }

    protected override void DoActionOnCard(ServiceCombatActionData action, CombatCard actor, CombatCard target)
    {
        base.DoActionOnCard(action, actor, target);

        // Unlike the attack skill, a null target is logged as an error rather than a warning.
        if(target == null)
        {
            Debug.LogError("skill counter target not found");
            return;
        }

        int victimUID = target.UniqueID;
        // A negative UID also takes the value off OpponentArea's health; for example, value 2
        // gives AdjustHealth(-2).
        if (victimUID < 0)
        {
            _controller.OpponentArea.AdjustHealth(-action.Value);
        }
        if (target.TakeDamage(action.Value) <= 0)
        {
            _controller.GetOwnerArea(victimUID).KillCard(victimUID);
        }
    }

    protected override void PlayActorAnimation(CombatCard actor)
    {
        // intentionally null
    }

    protected override void PlayTargetAnimation(CombatCard target)
    {
        if(target == null || target.IsActive == false)
            return;

        CombatEffect effect = new CombatEffect()
        {
            SkillID = _skillID,
            Amount = 0,
            EffectName = "Counter",
            Duration = 1.0f,
            LoopForever = false,
            PlayImmediate = false
        };

        target.DoEffect(effect);
        Managers.Audio.PlaySound("Counter");
    }
}
