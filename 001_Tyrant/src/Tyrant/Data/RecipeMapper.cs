/*
 * Reads fusion_recipe elements into Recipe objects. Each recipe takes its ID from card_id, and
 * each resource element adds a card ID and count pair.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data;

public class RecipeMapper : IDataMapper
{

    public List<GameModel> Map(XmlDocument doc)
    {
        List<GameModel> recipes = new List<GameModel>();

        foreach (XmlNode node in doc.DocumentElement.SelectNodes("fusion_recipe")) {
            Recipe model = Map(node as XmlElement) as Recipe;
            recipes.Add(model);
        }
        return recipes;
    }

    public GameModel Map(XmlElement element) {

        Recipe recipe= new Recipe();
        recipe.ID = element.NodeToInt("card_id");
        // card_req sets the starting required card, with 0 passed as the default. A resource
        // marked with display_req below overrides it, and the last marked resource wins.
        recipe.requiredCard = element.NodeToInt("card_req", 0);
        recipe.resources= new List<KeyValuePair<int, int> >();
        foreach (XmlNode node in element.SelectAllNodes("resource"))
		{
            recipe.resources.Add(new KeyValuePair<int, int>(node.OwnAttributeToInt("card_id"), node.OwnAttributeToInt("number")));
            if(node.OwnAttributeToInt("display_req")>0){
                recipe.requiredCard = node.OwnAttributeToInt("card_id");
            }
        }
        // Sorts resources by count in ascending order, so (10, 3), (11, 1) becomes (11, 1), (10,
        // 3). List.Sort is not stable, so pairs with equal counts may swap places.
        recipe.resources.Sort(CompareValues);
        return recipe;
    }

    static int CompareValues(KeyValuePair<int, int> a, KeyValuePair<int, int> b){
        return a.Value.CompareTo(b.Value);
    }
}
