using UnityEngine;
using Tyrant.Session;
using Tyrant.Utils;
using Tyrant.Data;

// A skill that deals its damage as the plain attack does, with an effect and a sound of its own.
public class CombatSkillStrike : CombatSkillAttack
{
    public CombatSkillStrike(BattleUIController controller, string skillID) : base(controller, skillID)
    {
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
