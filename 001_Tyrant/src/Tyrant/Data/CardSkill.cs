/*
 * A single skill on a card, made of a SkillID string plus the X, Y, S and All values.
 */
namespace Tyrant.Data;

public class CardSkill
{
    public CardSkill()
    {
    }

    public string SkillID { get; set; }

    public int X { get; set; }

    public int Y { get; set; }

    public string S { get; set; }

    public int All { get; set; }
}
