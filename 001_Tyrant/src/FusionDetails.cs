using System.Collections.Generic;

using UnityEngine;

using Tyrant.Data;

/// <summary>
/// Lists a recipe's resources, one text line each: the card's name and the copies owned against
/// the copies required, e.g. "Raider 1/2". The line is green when enough copies are free of
/// decks, white when enough are owned only counting those in decks, and red otherwise, as
/// FusionManager's CanMakeSurely and CanMakeConfirm count them.
/// </summary>
public class FusionDetails : MonoBehaviour
{
    public float LineHeight = 30;

    protected List<tk2dTextMesh> _lines = new List<tk2dTextMesh>();

    public void RefreshWith(Recipe recipe)
    {
        EmptyData();

        for (int i = 0; i < recipe.resources.Count; i++)
        {
            int cardID = recipe.resources[i].Key;
            int required = recipe.resources[i].Value;
            int owned = Managers.Deck.GetInventoryForCard(cardID).Quantity;

            if (i == _lines.Count)
            {
                GameObject line = new GameObject("Resource " + i);
                line.transform.parent = transform;
                line.transform.localPosition = new Vector3(0, -i * LineHeight, 0);
                _lines.Add(line.AddComponent<tk2dTextMesh>());
            }

            tk2dTextMesh label = _lines[i];
            label.gameObject.SetActive(true);
            label.text = Managers.Card.GetCardByID(cardID).Name + " " + owned + "/" + required;
            if (Managers.Deck.GetNumInInventory(cardID) >= required)
            {
                label.color = Color.green;
            }
            else if (owned >= required)
            {
                label.color = Color.white;
            }
            else
            {
                label.color = Color.red;
            }
            label.Commit();
        }
    }

    public void EmptyData()
    {
        foreach (tk2dTextMesh label in _lines)
        {
            label.gameObject.SetActive(false);
        }
    }
}
