/*
 * Per-level card data for a given rarity: a salvage value, an SP cost and an item cost held as one
 * integer pair.
 */
using System.Collections.Generic;

namespace Tyrant.Data;

public class CardLevel : GameModel
{
    public CardLevel()
    {
    }

    public int Level { get; set; }

    public int Rarity { get; set; }

    public int Salvage { get; set; }

    public int SPCost { get; set; }

    public KeyValuePair<int, int> ItemCost { get; set; }
}
