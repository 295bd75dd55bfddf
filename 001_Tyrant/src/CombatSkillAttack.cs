/*
 * Resolves a basic attack on each target. It applies the damage and kills the card when TakeDamage
 * returns zero or less. Unless animations are skipped, it plays the attack animation on both actor
 * and target.
 */
using UnityEngine;
using Tyrant.Session;
using Tyrant.Utils;
using Tyrant.Data;

public class CombatSkillAttack : CombatSkill
{
    public CombatSkillAttack(BattleUIController controller, string skillID) : base(controller, skillID)
    {
    }

    protected override void DoActionOnCard(ServiceCombatActionData action, CombatCard actor, CombatCard target)
    {
        base.DoActionOnCard(action, actor, target);

        if(target == null)
        {
            Debug.LogWarning("skill attack target not found");
            return;
        }

        // When the UID is negative, the same amount also comes off OpponentArea's health. For
        // example, value 5 on UID -1 calls AdjustHealth(-5) before the card takes the same 5.
        int ownerUID = target.UniqueID;
        if (ownerUID < 0)
		{
            _controller.OpponentArea.AdjustHealth(-action.Value);
        }
        // The kill goes through the area that GetOwnerArea returns for the target's UID.
        if (target.TakeDamage(action.Value) <= 0)
        {
            _controller.GetOwnerArea(ownerUID).KillCard(ownerUID);
        }
    }

    protected override void PlayActorAnimation(CombatCard actor)
    {
        if (actor == null)
        {
            Debug.LogError("skill attack actor animation, actor not found");
            return;
        }

        CombatEffect effect = new CombatEffect()
        {
			SkillID = _skillID,
            Amount = 0,
            EffectName = _controller.IsEnemyTurn ? "BasicAttackActorFlipped" : "BasicAttackActor",
            Duration = 1.0f,
            LoopForever = false,
            PlayImmediate = false
        };
        actor.DoEffect(effect);
    }

    protected override void PlayTargetAnimation(CombatCard target)
    {
        if (target == null)
        {
            Debug.LogError("skill attack target animation, target not found");
            return;
        }

        CombatEffect effect = new CombatEffect()
        {
            SkillID = _skillID,
            Amount = 0,
            EffectName = "BasicAttackTarget",
            Duration = 1.0f,
            LoopForever = false,
            PlayImmediate = false
        };
        target.DoEffect(effect);

        // Random.Range with int bounds excludes the upper bound, so the sound is one of mgun01 to
        // mgun04.
        int rand = UnityEngine.Random.Range(1,5);
        Managers.Audio.PlaySound("mgun0" + rand);
    }
}
