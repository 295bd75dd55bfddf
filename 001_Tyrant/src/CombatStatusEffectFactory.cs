using UnityEngine;

/// <summary>
/// Maps a server status flag to the effect that shows it. The flags share the ids of the skills
/// that cause them. Callers never receive null.
/// </summary>
public static class CombatStatusEffectFactory
{
    public static ICombatStatusEffect Create(BattleUIController controller, string statusFlag)
    {
        switch(statusFlag)
        {
        case "rally":
            return new CombatStatusEffect(statusFlag, "Rally");
        case "weaken":
            return new CombatStatusEffect(statusFlag, "Weaken");
        case "poison":
            return new CombatStatusEffect(statusFlag, "Poison");
        case "enfeeble":
            return new CombatStatusEffect(statusFlag, "Enfeeble");
        case "protect":
            return new CombatStatusEffect(statusFlag, "Protect");
        default:
            // An empty flag falls through silently, while an unknown one is logged. Both get the
            // no-op effect.
            if (!string.IsNullOrEmpty(statusFlag))
            {
                Debug.LogError("unknown status: " + statusFlag);
            }

            return new CombatStatusEffectDefault();
        }
    }
}
