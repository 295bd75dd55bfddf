/*
 * A list of card IDs grouped under one ID, which ReinforceMapper reads from commander_id.
 */
using System.Collections.Generic;
namespace Tyrant.Data;
public class ReinforceGroup : GameModel
{
    public ReinforceGroup()
    {
        cards = new System.Collections.Generic.List<int>();
    }

    public List<int> cards { get; set; }

}
