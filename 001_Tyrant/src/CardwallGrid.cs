/*
 * Refills the card wall with one entry per qualifying card, using for each the highest upgrade the
 * player has owned.
 */
using System;
using System.Collections.Generic;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

public class CardwallGrid : SwipeGrid {
		
	public void Refresh() {

		EmptyData();
		List<Card> cards = Managers.Card.GetAllCards();
		
		foreach (Card card in cards) {
			
			if (card.TotalUpgrades >= Managers.Card.GetPrevUpgrades(card.ID).Count)
			{
				continue; 
			}
			
			if (Managers.Card.IsVisibleSet(card.CardSet) ||
				!Managers.Deck.WouldBeNeverOwned(card.ParentID))
			{
				// Find the max upgrade which has been owned
				Card best = card;
				// The walk stops at the base card, where ParentID equals ID, so a chain never
				// owned still adds its base card.
				while (best.ParentID != best.ID && Managers.Deck.WouldBeNeverOwned(best.ID) )
				{
					// Look at the previous upgrade card
					best = Managers.Card.GetCardByID(best.UpgradeParentID);
				}
				
				AddData(best);
			}
		}
	}

}
