using UnityEngine;

/// <summary>
/// Shows a status on a card with a looping effect and a status display, both keyed by the flag.
/// Enfeeble and protect also carry their value on the card; rally and weaken were applied by
/// their skill, and their temporary attack buff is cleared when the status stops.
/// </summary>
public class CombatStatusEffect : ICombatStatusEffect
{
    protected readonly string _statusFlag;
    protected readonly string _effectName;

    public CombatStatusEffect(string statusFlag, string effectName)
    {
        _statusFlag = statusFlag;
        _effectName = effectName;
    }

    public void DoEffect(CombatCard target, int value)
    {
        // The status may name a card that is not on the field.
        if(target == null)
            return;

        CombatEffect effect = new CombatEffect()
        {
            SkillID = _statusFlag,
            Amount = 0,
            EffectName = _effectName,
            Duration = 1.0f,
            LoopForever = true,
            PlayImmediate = false
        };
        target.DoEffect(effect);

        // The display sits under the card center, so the card clears it with its other effects.
        StatusEffectDisplay display = new GameObject().AddComponent<StatusEffectDisplay>();
        display.SkillID = _statusFlag;
        display.transform.parent = target.CardCenter;
        target.AddStatusDisplay(display);

        switch(_statusFlag)
        {
        case "enfeeble":
            target.AddEnfeeble(value);
            break;
        case "protect":
            target.AddProtect(value);
            break;
        }
    }

    public void StopEffect(CombatCard target, int value)
    {
        // The card may have left the field before its status ends.
        if(target == null)
            return;

        target.StopEffect(_statusFlag);
        target.RemoveStatusDisplay(_statusFlag);
        foreach(StatusEffectDisplay display in target.gameObject.GetComponentsInChildren<StatusEffectDisplay>())
        {
            if(display.SkillID == _statusFlag)
                Object.Destroy(display.gameObject);
        }

        switch(_statusFlag)
        {
        case "enfeeble":
            target.ResetEnfeeble();
            break;
        case "protect":
            target.ResetProtect();
            break;
        case "rally":
        case "weaken":
            target.ResetAttackBuff();
            break;
        }
    }
}
