/*
 * Skill definition holding a string skill key in SkillTypeID, descriptions for different target
 * scopes, animation and sound names, and two cardValue strings.
 */
namespace Tyrant.Data;

public class SkillType : GameModel
{
    public SkillType()
    {
    }

    public string SkillTypeID { get; set; }

    public string Anim { get; set; }

    public bool AnimFlipY { get; set; }

    public string TargetAnim { get; set; }

    public string LoopAnim { get; set; }

    public string Sound { get; set; }

    public string CardValueCost { get; set; }

    public string CardValuePassive { get; set; }

    public string DescAll { get; set; }

    public string DescFaction { get; set; }

    public string DescAllFaction { get; set; }
}
