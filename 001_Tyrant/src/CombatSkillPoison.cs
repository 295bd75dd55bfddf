using UnityEngine;
using Tyrant.Session;
using Tyrant.Utils;
using Tyrant.Data;

// Deals damage as a strike does, under its own effect and sound.
public class CombatSkillPoison : CombatSkillStrike
{
    public CombatSkillPoison(BattleUIController controller, string skillID) : base(controller, skillID)
    {
    }

    protected override string TargetEffect
    {
        get { return "Poison"; }
    }
}
