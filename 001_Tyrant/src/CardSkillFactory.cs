/*
 * Maps a skill ID string to the combat skill object that plays it during battle. Each call builds
 * a new instance bound to the given controller and keeping the ID. CombatSkill.DoSkill also calls
 * it once per block entry, so every block gets a fresh skill object.
 */
using UnityEngine;

using Tyrant.Data;
using Tyrant.Session;
using Tyrant.Utils;

public static class CardSkillFactory
{


    public static ICombatSkill Create(BattleUIController controller, string skillID)
    {
        // Matching is exact and case-sensitive, so "Rally" with a capital R is not matched. The
        // "wall" case returns the default skill without the error log that the default branch
        // writes.
        switch(skillID)
        {
        case "0":
			return new CombatSkillAttack(controller, skillID);
		case "rally":
			return new CombatSkillRally(controller, skillID);
		case "berserk":
			return new CombatSkillBerserk(controller, skillID);
		case "evade":
			return new CombatSkillEvade(controller, skillID);
		case "leech":
			return new CombatSkillLeech(controller, skillID);
		case "heal":
			return new CombatSkillHeal(controller, skillID);
		case "strike":
			return new CombatSkillStrike(controller, skillID);
		case "siege":
			return new CombatSkillSiege(controller, skillID);
		case "poison":
			return new CombatSkillPoison(controller, skillID);
		case "counter":
			return new CombatSkillCounter(controller, skillID);
		case "weaken":
			return new CombatSkillWeaken(controller, skillID);
		case "pierce":
			return new CombatSkillPierce(controller, skillID);
		case "armored":
			return new CombatSkillArmored(controller, skillID);
		case "enfeeble":
			return new CombatSkillEnfeeble(controller, skillID);
		case "enhance":
			return new CombatSkillEnhance(controller, skillID);
		case "protect":
			return new CombatSkillProtect(controller, skillID);
		case "wall":
			return new CombatSkillDefault(controller, skillID);                   
        default:
            // A null or empty ID falls through silently to the default skill. Any other unmatched
            // ID is logged as an error first.
            if (!string.IsNullOrEmpty(skillID))
            {
                Debug.LogError("unknown skill: " + skillID);
            }

            return new CombatSkillDefault(controller, skillID);
        }
    }
}
