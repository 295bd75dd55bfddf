/*
 * Fusion recipe holding the result card as its ID, a required card, and card ID and count pairs
 * that RecipeMapper reads.
 */
using System.Collections.Generic;

namespace Tyrant.Data;

public class Recipe : GameModel
{
    public Recipe()
    {
        requiredCard = 0;
        resources = new List<KeyValuePair<int, int>>();
    }

    public int requiredCard { get; set; }

    public List<KeyValuePair<int, int>> resources { get; set; }

}
