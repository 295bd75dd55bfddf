using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Synapse;
using System;
using Tyrant.Data;

///////////////////////////////////////////////////////////////////////////////////////////////
// DeckManager.cs - USED TO RETRIEVE/DISPATCH CARD/DECK DATA
///////////////////////////////////////////////////////////////////////////////////////////////
// IMPORTANT INFO: This class is in charge of managing the user's card/deck inventory
///////////////////////////////////////////////////////////////////////////////////////////////

[AddComponentMenu("Tyrant/Managers/Deck Manager")]
public class DeckManager : GameManager
{
	//keep a map that indicates the highest commander card id
	protected Dictionary<int, Card> _commanderLevelMap;

	protected List<ServiceCardData> _InventoryCards = null;	// inventory
	protected int _currentDeckID = 0;						// current deck id
	protected Card _currentDeckCommander = null;			// current deck commander
	protected List<ServiceCardData> _currentDeck = null;	// current deck
	protected List<ServiceDeckData> _Decks = null;			// cached decks
	protected List<ServiceCardData> _neverOwnedCards = null;

	public int MaxDeckCards = 10;	// max deck cards
	public int MaxDecks = 6;		// max decks

	// commonly used data
	public List<ServiceCardData> Inventory
	{
		// When the inventory is null this returns a new empty list, so anything added through it
		// is not kept.
		get { return _InventoryCards ?? new List<ServiceCardData>(); }
	}
	public int CurrentDeckID
	{
		get { return _currentDeckID; }
	}
	public Card CurrentDeckCommander
	{
		get { return _currentDeckCommander ?? new Card(); }
	}
	public List<ServiceCardData> CurrentDeck
	{
		// Falls back to the whole inventory when there is no current deck list.
		get { return _currentDeck ?? _InventoryCards; }
	}
	public List<ServiceDeckData> Decks
	{
		get { return _Decks; }
	}

	public override void Startup ()
	{
		_InventoryCards = new List<ServiceCardData>();
		_Decks = new List<ServiceDeckData>();
		_currentDeck = new List<ServiceCardData>();
		_currentDeckCommander = new Card();
		_neverOwnedCards = new List<ServiceCardData>();
		_commanderLevelMap = new Dictionary<int, Card>();

		// if we were able to load data from disk, dispatch update now
		OnInitialDataUpdated();

		// The direct call above picks up data already loaded; this listener covers later server
		// updates.
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

		_status = TManagerStatus.Started;
	}

	public override void Shutdown ()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Shutdown;
	}

	// stuff we want to dispatch from the server
	private void OnInitialDataUpdated()
	{
		InitResponse response = Managers.Initialization.LastResponse;

		UpdateInventory(response.Cards);
		UpdateDecks(response.Decks);
	}
	
	// calculate what the user has in his decks but NOT in his inventory
	public List<ServiceCardData> GetAllDeckCards(bool incCommander=true)
	{
		// Each distinct card ID appears once with Quantity 1, no matter how many copies or decks
		// use it. The inventory is not consulted.
		List<ServiceCardData> cards = new List<ServiceCardData>();

		foreach(ServiceDeckData deck in _Decks)
		{
			// cards
			foreach(ServiceCardData card in deck.Cards)
			{
				// skip entries we already have
				if(cards.Any(c => c.CardID == card.CardID))
					continue;

				ServiceCardData cardData = new ServiceCardData();
				cardData.CardID = card.CardID;
				cardData.Quantity = 1;

				cards.Add(cardData);
			}

			// commander
			if(incCommander && !cards.Any(c => c.CardID == deck.CommanderID))
			{
				ServiceCardData cardData = new ServiceCardData();
				cardData.CardID = deck.CommanderID;
				cardData.Quantity = 1;

				cards.Add(cardData);
			}
		}

		return cards;
	}

	// ignores cards that are in decks
	public List<ServiceCardData> GetInventoryWithoutDeck(bool incCommander=true)
	{
		// Decks share the same owned cards, so only the largest single-deck use is subtracted, not
		// the sum. Example: own 3, deck A uses 2, deck B uses 1, remaining is 1. The card is
		// listed once with Quantity 1.
		List<ServiceCardData> cards = new List<ServiceCardData>();

		foreach(ServiceCardData card in _InventoryCards)
		{
			// card is placed in a deck
			int maxPlaced = GetMaxInDeck(card.CardID);
				
			// show other stuff
			int remaining = card.Quantity - maxPlaced;

			// no commanders allowed
			if(incCommander==false && card.IsCommander)
				remaining = 0;

			// copy available cards
			if(remaining > 0)
			{
				ServiceCardData cardData = new ServiceCardData();
				cardData.CardID = card.CardID;
				cardData.Quantity = 1;
				
				cards.Add(cardData);
			}
		}

		return cards;
	}

	// returns how many cards are available for the given deck
	public List<ServiceCardData> GetInventoryForDeck(int deckID)
	{
		// determine our deck
		ServiceDeckData deck = _Decks.FirstOrDefault(d => d.DeckID == deckID);
		if(deck == null)
		{
			Debug.LogError("invalid deck id: " + deckID);
			return null;
		}

		// Every inventory card is kept even when its Quantity comes out zero or negative. Example:
		// own 2, this deck uses 3, Quantity is -1.
		List<ServiceCardData> cards = new List<ServiceCardData>();
		
		foreach(ServiceCardData card in _InventoryCards)
		{
			// determine cost
			ServiceCardData cardData = new ServiceCardData();
			cardData.CardID = card.CardID;
			
			int cost = GetNumInDeck(deck, card.CardID);
			cardData.Quantity = card.Quantity - cost;
			
			cards.Add(cardData);
		}

		return cards;
	}
	
	// determines the max cards with the given deck id in all our decks
	public int GetMaxInDeck(int cardID)
	{
		// Takes the busiest deck's count, capped at the owned count. Example: a deck holds 4 and 2
		// are owned, so the result is 2.
		int max = 0;
		int placed = 0;

		foreach(ServiceDeckData deck in _Decks)
		{
			placed = GetNumInDeck(deck, cardID);
			if(placed > max)
			{
				max = placed;
			}
		}

		// what can we have?
		// some decks may have had this card, but.. da da daaaa... none of these decks are "valid"
		int inventory = GetInventoryForCard(cardID).Quantity;
		return Math.Min(max, inventory);
	}

	public int GetNumInDeck(ServiceDeckData deck, int cardID)
	{
		// Sums every matching entry, so duplicate entries for one card add up. The commander slot
		// counts as one more copy.
		int count = 0;

		foreach(ServiceCardData card in deck.Cards)
		{
			if(card.CardID == cardID)
			{
				count += card.Quantity;
			}
		}

		// add commander cards to card counts
		if(deck.CommanderID == cardID)
			count++;

		return count;
	}

	// determines the cards not in inventory
	public int GetNumInInventory(int cardID)
	{
		// how many do we have
		// - how many are in decks
		// Never negative, because GetMaxInDeck is capped at the owned count.
		return GetInventoryForCard(cardID).Quantity - GetMaxInDeck(cardID);
	}
	
	/// <summary>
	/// Changes only the local deck and sends nothing to the server. The new commander needs at
	/// least one copy beyond what the busiest deck uses.
	/// </summary>
	public void SwapDeckCommanders(int deckID, int cardID)
	{
		// determine our deck
		ServiceDeckData deck = _Decks.FirstOrDefault(d => d.DeckID == deckID);
		if(deck == null)
		{
			Debug.LogError("invalid deck id: " + deckID);
			return;
		}

		// already got the same card
		if(deck.CommanderID == cardID)
			return;

		// do we have it?
		if(GetNumInInventory(cardID) <= 0)
		{
			Debug.Log("player does not have commander: " + cardID);
			return;
		}

		// check if this card is a commander
		Card card = Managers.Card.GetCardByID(cardID);
		if(card == null || card.IsCommander == false)
		{
			Debug.LogError("invalid commader card id: " + cardID);
			return;
		}

		// do the swap
		deck.CommanderID = cardID;
	}
	
	/// <summary>
	/// Local change only. The card is flagged IsNew whether it is new or an extra copy.
	/// </summary>
	public void AddNewCard(int cardID)
	{
		ServiceCardData itemsCard = _InventoryCards.FirstOrDefault(c => c.CardID == cardID);
		
		//there is no cards at all, thats awkward
		if(itemsCard == null)
		{
			Inventory.Add(new ServiceCardData(){
				CardID = cardID,
				Quantity = 1,
				IsNew = true
			});
		}
		else
		{
			itemsCard.Quantity++;
			itemsCard.IsNew = true;
		}
	}
	
	public ServiceCardData AddCardToDeck(int deckID, int cardID)
	{
		// determine our deck
		ServiceDeckData deck = _Decks.FirstOrDefault(d => d.DeckID == deckID);
		if(deck == null)
		{
			Debug.LogError("invalid deck id: " + deckID);
			return null;
		}

		//check if this card is a commander
		Card card = Managers.Card.GetCardByID(cardID);
		if(card.IsCommander)
		{
			// The returned object is not stored in the deck. It is returned even when the swap is
			// refused.
			Managers.Deck.SwapDeckCommanders(deckID, cardID);
			return new ServiceCardData(){ CardID = cardID, Quantity = 1 };
		}

		ServiceCardData deckCard = deck.Cards.FirstOrDefault(c => c.CardID == cardID);
		bool alreadyAdded = (deckCard != null);
		deckCard = deckCard ?? new ServiceCardData(){ CardID = cardID, Quantity = 1 };
		
		//if card is already added update the count else add a new one
		if(!alreadyAdded)
		{
			deck.Cards.Add(deckCard);
		}
		else
		{
			deckCard.Quantity++;
		}

		return deckCard;
	}
	
	public ServiceCardData RemoveCardFromDeck(int deckID, int cardID)
	{
		// determine our deck
		ServiceDeckData deck = _Decks.FirstOrDefault(d => d.DeckID == deckID);
		if(deck == null)
		{
			Debug.LogError("invalid deck id: " + deckID);
			return null;
		}

		// determine data
		ServiceCardData card = deck.Cards.FirstOrDefault(c => c.CardID == cardID);
		if(card == null)
		{
			Debug.LogError("invalid card id: " + cardID);
			return null;
		}
		// The last copy takes the entry out of the deck.
		card.Quantity--;
		if(card.Quantity <= 0)
			deck.Cards.Remove(card);

		return card;
	}
	
	// checks whether a card is available in the deck or not
	public bool IsCardInDeck(int cardID)
	{
		// max placed - determine how many i have total
		int maxPlaced = 0;
		foreach(ServiceDeckData deck in _Decks)
		{
			int placed = GetNumInDeck(deck, cardID);
			if(placed > maxPlaced)
			{
				maxPlaced = placed;
			}
		}

		// determine how many I have
		ServiceCardData cardData = GetInventoryForCard(cardID);

		// do we have available cards?
		int remaining = cardData.Quantity - maxPlaced;
		// This count is not capped at the owned count. A card never owned (Quantity 0) also
		// returns true.
		return (remaining <= 0);
	}

	// returns the CardData for the given card id
	public ServiceCardData GetInventoryForCard(int cardID)
	{
		foreach(ServiceCardData card in _InventoryCards)
		{
			if(card.CardID == cardID)
			{
				return card;
			}
		}
		// Unowned cards get a fresh zero-quantity object that is not in the inventory, so changes
		// to it are lost.
		return new ServiceCardData(){ CardID = cardID, Quantity = 0 };
	}

	// determines how many a player still have available with this deck
	public ServiceCardData GetInventoryForCard(int deckID, int cardID)
	{
		// determine our deck
		ServiceDeckData deck = _Decks.FirstOrDefault(d => d.DeckID == deckID);
		if(deck == null)
		{
			Debug.LogError("invalid deck id: " + deckID);
			return null;
		}

		foreach(ServiceCardData card in _InventoryCards)
		{
			if(card.CardID == cardID)
			{
				// determine how many are already in use
				ServiceCardData newCard = new ServiceCardData();
				newCard.CardID = card.CardID;

				int deckCount = GetNumInDeck(deck, cardID);
				// Counts only this deck's use, commander included. It can go negative.
				newCard.Quantity = card.Quantity - deckCount;
				return newCard;
			}
		}

		return new ServiceCardData(){ CardID = cardID, Quantity = 0 };
	}

	// determines whether this is a new card or new total possession card
	public bool IsNeverOwnedCard(int cardID)
	{
		return _neverOwnedCards.Any(c => c.CardID == cardID);
	}

	public bool WouldBeNeverOwned(int cardID)
	{
		// do we have the card?
		bool contains = _InventoryCards.Any(c => c.CardID == cardID);
		// Any inventory entry counts as owned, even one with Quantity 0.
		return contains == false;
	}

	// sets the current collection
	public void UpdateInventory(List<ServiceCardData> cards)
	{
		// Must run before _InventoryCards is replaced, since it diffs the old list against the new
		// one.
		DetermineNewCards(_InventoryCards, cards);

		_InventoryCards = cards;

		// Fires before the commander map is rebuilt, so listeners calling GetCommanderLevel still
		// see the previous map.
		Messenger.Broadcast("CARD_INVENTORY_UPDATED");

		//update our commander map
		_commanderLevelMap.Clear();
		foreach(ServiceCardData card in cards)
		{
			Card cardD = Managers.Card.GetCardByID(card.CardID);

			//skipif not valid or not a commander
			if(cardD == null || !cardD.IsCommander || card.Quantity <= 0)
			{
				continue;
			}
			
			// The map is keyed by ParentID and keeps the highest-Level owned commander for each
			// parent.
			int parent_id = cardD.ParentID;
		
			//found higher one
			if(cardD.Level > GetCommanderLevel(parent_id).Level)
			{
				SetCommanderLevel(parent_id, cardD);
			}
		}
	}

	//return the level of the commander we have
	public Card GetCommanderLevel(int card_id)
	{
		Card found;
		
		//if null, make a dummy
		if(_commanderLevelMap.TryGetValue(card_id, out found))
		{
			return found;
		}
		
		// Unknown IDs get a Level 0 placeholder that is not stored in the map.
		return new Card(){ Level = 0 };
	}
	
	//keep track of the highest level commander we have
	public void SetCommanderLevel(int card_id, Card card)
	{
		_commanderLevelMap[card_id] = card;
	}

	// deck statuses
	public void UpdateDecks(List<ServiceDeckData> decks)
	{
		_Decks = decks ?? new List<ServiceDeckData>();

		//update my current deck!
		if(_Decks.Count > 0)
		{
			foreach(ServiceDeckData deck in _Decks)
			{
				// If no deck matches the active ID, the current deck fields keep their previous
				// values.
				if(deck.DeckID == Managers.Player.ActiveDeckID)
				{
					_currentDeck = deck.Cards;
					_currentDeckCommander = Managers.Card.GetCardByID(deck.CommanderID);
					_currentDeckID = deck.DeckID;
					break;
				}
			}
		}

		Messenger.Broadcast("DECK_UPDATED");
	}

	// determines the new cards the player has
	public List<ServiceCardData> GetNewCards()
	{
		// create and return the new list
		return _InventoryCards.Where(c => c.IsNew).ToList();
	}

	public ServiceDeckData GetDeckByID(int deckID)
	{
		// determine our deck
		return _Decks.FirstOrDefault(d => d.DeckID == deckID);
	}

	// determines the new cards from the inventory diffs
	private void DetermineNewCards(List<ServiceCardData> oldData, List<ServiceCardData> newData)
	{
		// Reset on every call. On the first load the old list is empty, so nothing is flagged new
		// or never-owned.
		_neverOwnedCards = new List<ServiceCardData>();

		if(oldData == null || newData == null || oldData.Count == 0 || newData.Count == 0)
		{
			return;
		}
		
		foreach(ServiceCardData card in newData)
		{
			// determine my card data
			ServiceCardData oldCard = oldData.FirstOrDefault(c => c.CardID == card.CardID);
			// A missing old entry becomes -1, so any new quantity counts as an increase. Example:
			// absent then 1 is new and never-owned. 2 then 3 is new only. 0 then 1 is new but not
			// never-owned.
			oldCard = oldCard ?? new ServiceCardData(){ Quantity = -1 };
			
			// greater? that's new!
			if(oldCard.Quantity < card.Quantity)
			{
				// IsNew is only ever set here, never cleared.
				card.IsNew = true;
			}

			// brand new! :D
			if(oldCard.Quantity == -1)
			{
				_neverOwnedCards.Add(card);
			}
		}
	}
	
	// determines how many cards we have
	public int GetTotalCardsOwned(bool incCommander=true)
	{
		int total = 0;
		foreach(ServiceCardData item in _InventoryCards)
		{
			if(!incCommander && item.IsCommander)
				continue;

			total += item.Quantity;
		}
		return total;
	}

	// force refresh
	public void RefreshInventory()
	{
		if(Managers.Card.Status == TManagerStatus.Started)
		{
			StartCoroutine(_service.GetUserCards(OnInventoryRefreshed));
		}
		else
		{
			Debug.LogWarning("Cannot refresh inventory until card manager is ready!");
		}
	}
	private void OnInventoryRefreshed(GetUserCardsReponse response)
	{
		UpdateInventory(response.Cards);
	}

	// force refresh
	public void RefreshDecks()
	{
		if(Managers.Card.Status == TManagerStatus.Started)
		{
			StartCoroutine(_service.GetUserDecks(OnDeckRefreshed));
		}
		else
		{
			Debug.LogWarning("Cannot refresh deck until card manager is ready!");
		}
	}
	private void OnDeckRefreshed(GetUserDecksReponse response)
	{
		UpdateDecks(response.Decks);
	}
	
	//commander id, a list of the card_ids that goout in the deck (be it inventory or not)
	public void SetDeckCards(int deckID, int commanderID, List<Card> cards, bool makeActive) {
		//snip the list if too long?
		if(cards.Count > MaxDeckCards)
		{
			Debug.LogWarning("max deck size hit: " + cards.Count);
			return;
		}

		// Only IDs are sent. Repeated Card entries send repeated IDs.
		List<int> cardids = new List<int>();
		foreach(Card card in cards)
		{
			cardids.Add(card.ID);
		}
		
		StartCoroutine(_service.SetDeckCards(deckID, commanderID, cardids, makeActive, OnDeckSet));
	}
	private void OnDeckSet(SetDeckResponse response)
	{
		// The failure message is shown, but any cards and decks in the response are still applied.
		if(!response.Response.Result)
		{
			Managers.ScreenMgr.Say("Set Deck", response.Response.ResultMessage);
		}

		// update our decks?
		if(response.Cards != null)
			UpdateInventory(response.Cards);
		if(response.Decks != null)
			UpdateDecks(response.Decks);
	}

	public void SetActiveDeck(int deckID)
	{
		StartCoroutine(_service.SetActiveDeck(deckID, OnActiveDeckSet));
	}
	private void OnActiveDeckSet(SetActiveDeckResponse response)
	{
		Managers.Player.UpdateUserData(response.UserData);
		// Player data goes first because UpdateDecks reads Managers.Player.ActiveDeckID to choose
		// the current deck.
		UpdateDecks(response.Decks);
	}
}
