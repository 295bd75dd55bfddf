/// <summary>
/// Effect kinds Skill, CombatBG and MapBG; a default value is Skill.
/// </summary>
public enum TEffect
{
	Skill,
	CombatBG,
	MapBG
}
