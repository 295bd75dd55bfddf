/*
 * Plays the visual and sound for an armored block. It adds no behaviour for targets or the actor,
 * and its two animation hooks are empty.
 */
using UnityEngine;
using Tyrant.Session;
using Tyrant.Utils;
using Tyrant.Data;

public class CombatSkillArmored : CombatSkill
{
    public CombatSkillArmored(BattleUIController controller, string skillID) : base(controller, skillID)
    {
    }

    public override void DoBlock(CombatCard blockCard, string skillID, int value)
    {
        // With animations off nothing runs, not even the warning. A null or inactive block card,
        // such as a block entry whose card UID is not on the field, only logs a warning.
        if(_controller.SkipAnimations)
            return;

		if(blockCard == null || blockCard.IsActive == false)
        {
            Debug.LogWarning("unknown block card requested: " + skillID + ", " + value);
            return;
        }

        CombatEffect effect = new CombatEffect()
        {
            SkillID = _skillID,
            Amount = 0,
            EffectName = "Armored",
            Duration = 1.0f,
            LoopForever = false,
            PlayImmediate = false
        };
        
        blockCard.DoEffect(effect);
        Managers.Audio.PlaySound("Armored");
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
