/*
 * Card set with an icon name and a visibility flag.
 */
namespace Tyrant.Data;

public class CardSet : GameModel
{
    public CardSet()
    {
    }

    public string Icon { get; set; }

    public bool Visible { get; set; }
}
