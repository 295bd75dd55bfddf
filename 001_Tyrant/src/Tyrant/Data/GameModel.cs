/*
 * Abstract base for the game data models, supplying a shared integer ID, name and description, and
 * a ToString that subclasses such as Card extend.
 */
using Tyrant.Utils;

namespace Tyrant.Data;

public abstract class GameModel : DataObject
{
    protected GameModel()
    {
    }

    public int ID { get; set; }

    public string Name { get; set; }

    public string Desc { get; set; }

    public override string ToString()
    {
        return string.Format("[GameModel: ID={0}, Name={1}, Desc={2}]", ID, Name, Desc);
    }
}
