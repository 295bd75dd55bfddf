/*
 * Base for replaying one server combat action on the battle UI. DoSkill first highlights the
 * actor, pans the camera to it and plays the actor animation. It then handles each target, then
 * each block through a skill from CardSkillFactory, then each status through
 * CombatStatusEffectFactory, and last removes a spent action card. Subclasses change the target
 * step through DoActionOnCard and the block step through DoBlock, and they supply the two
 * animation hooks.
 */
using UnityEngine;
using Tyrant.Session;
using Tyrant.Server.Data;
using Tyrant.Utils;
using Tyrant.Data;

public abstract class CombatSkill : ICombatSkill
{
    protected readonly BattleUIController _controller;
    protected readonly string _skillID;

    public CombatSkill(BattleUIController controller, string skillID)
    {
        _controller = controller;
        _skillID = skillID;
    }

    /// <summary>
    /// Looked up again on every read. An unknown ID yields a fresh empty SkillType, so callers
    /// never get null.
    /// </summary>
    protected SkillType Skill
    {
        get
        {
            SkillType skillType = Managers.Card.GetSkillTypeByID(_skillID);
            return skillType == null ? new SkillType() : skillType;
        }
    }

    public virtual void DoSkill(ServiceCombatActionData action)
    {
        Debug.Log("skill " + Skill.SkillTypeID + " with actor: " + action.CardUID + " and value: " + action.Value);

        CombatCard actor = _controller.GetCard(action.CardUID);

        if(actor == null)
        {
            Debug.Log("cannot find skill actor");
        }
        else
        {
            if(!_controller.SkipAnimations)
                actor.Highlight(true);

            // The pan runs even when animations are skipped. Only the highlight and the actor
            // animation depend on SkipAnimations.
            _controller.FieldPanel.PanTo(actor);

            if(!_controller.SkipAnimations)
                PlayActorAnimation(actor);
        }

        // Targets, blocks and statuses are still processed when the actor lookup failed, with
        // actor passed on as null.
        foreach(int targetUID in action.Targets)
        {
            CombatCard target = _controller.GetCard(targetUID);
            DoActionOnCard(action, actor, target);
        }

        foreach(ServiceCombatBlockData block in action.Block)
        {
            CombatCard blockCard = _controller.GetCard(block.CardUID);
            ICombatSkill skill = CardSkillFactory.Create(_controller, block.SkillID);
            skill.DoBlock(blockCard, block.SkillID, block.Value);
        }

        foreach(ServiceCombatStatusData status in action.Status)
        {
            ICombatStatusEffect effect = CombatStatusEffectFactory.Create(_controller, status.StatusFlag);
            CombatCard target = _controller.GetCard(status.CardUID);
            effect.DoEffect(target, status.StatusValue);
        }

        if(actor != null)
        {
            Card card = Managers.Card.GetCardByID(actor.CardID);

            // An action card is killed only while _controller.AtLastAction is true.
            if(card.IsAction && _controller.AtLastAction)
            {
                actor.KillCard();
            }
        }
    }

    public virtual void DoBlock(CombatCard blockCard, string skillID, int value)
    {
        //do nothing by default
    }

    protected virtual void DoActionOnCard(ServiceCombatActionData action, CombatCard actor, CombatCard target)
    {
        // Only this visual part is skipped. Overrides call base first and then apply their stat
        // changes, so those changes still happen with animations off. A target is highlighted and
        // animated only when the value is positive, or for "strike" at any value; for example,
        // value 0 on "poison" shows nothing.
        if(_controller.SkipAnimations)
            return;

        if(target != null)
        {
            if(action.Value > 0 || action.SkillID == "strike")
            {
                target.Highlight(true);
                PlayTargetAnimation(target);
            }
        }
    }

    protected abstract void PlayActorAnimation(CombatCard actor);
    protected abstract void PlayTargetAnimation(CombatCard target);
}
