/*
 * Fills the paged rewards grid with the cards of IDs 1 through 4, then sorts them by Rarity,
 * highest first.
 */
using System;
using Tyrant;
using Tyrant.Data;

public class WarRewardsGrid : PagedGrid {
		
	private int _groupID;
	
	public void Refresh() {

		EmptyData();
		for (int i = 1; i < 5; i++) {
			AddData(Managers.Card.GetCardByID(i));
		}

		_dataSource.Sort(CompareRarity);
	}

	private static int CompareRarity(Tyrant.Utils.DataObject a, Tyrant.Utils.DataObject b)
	{
		return (b as Card).Rarity.CompareTo((a as Card).Rarity);
	}

}
