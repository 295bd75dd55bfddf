/*
 * Paged grid of the cards in one reinforcement group; each Refresh reloads it from scratch and
 * orders it from highest to lowest rarity.
 */
using Tyrant.Utils;
using Tyrant.Data;

public class ReinforcementsGrid : PagedGrid
{
    #region Private Fields

    private int _groupID;

    #endregion


    #region Public Methods

    public void Refresh(int groupID)
    {
        _groupID = groupID;

        // Clears the previous group's cards before loading the new one.
        EmptyData();

        // get all the items from the group
        var group = Managers.Item.GetReinforceGroupByID(_groupID);

        foreach (var card_id in group.cards)
        {
            AddData(Managers.Card.GetCardByID(card_id));
        }

        // sort the list based on the rarity
        _dataSource.Sort(new System.Comparison<DataObject>(CompareRarity));
    }

    #endregion


    #region Private Methods

    private static int CompareRarity(DataObject a, DataObject b)
    {
        // Comparing b to a gives descending order: rarities 1, 3, 2 end up 3, 2, 1. Both entries
        // must be Card.
        return ((Card)b).Rarity.CompareTo(((Card)a).Rarity);
    }

    #endregion
}
