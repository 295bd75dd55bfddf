using UnityEngine;
using Tyrant.Session;
using Tyrant.Utils;
using Tyrant.Data;

public class CombatSkillStrike : CombatSkill
{
    public CombatSkillStrike(BattleUIController controller, string skillID) : base(controller, skillID)
    {
    }

    protected override void DoActionOnCard(ServiceCombatActionData action, CombatCard actor, CombatCard target)
    {
        base.DoActionOnCard(action, actor, target);

        if(target == null)
            return;

        int ownerUID = target.UniqueID;
        // As with the plain attack, a negative unique id also lowers the opponent area's health.
        if (ownerUID < 0)
        {
            _controller.OpponentArea.AdjustHealth(-action.Value);
        }
        if (target.TakeDamage(action.Value) <= 0)
        {
            _controller.GetOwnerArea(ownerUID).KillCard(ownerUID);
        }
    }

    // The effect and the sound the skill plays on its target.
    protected virtual string TargetEffect
    {
        get { return "Strike"; }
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
            EffectName = TargetEffect,
            Duration = 1.0f,
            LoopForever = false,
            PlayImmediate = false
        };

        target.DoEffect(effect);
        Managers.Audio.PlaySound(TargetEffect);
    }
}
