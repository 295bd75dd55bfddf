/*
 * Paged grid of the cards the player can still add to the deck shown in Deck, dragged into that
 * DeckPanel. Refresh updates the count label, reloads the inventory for Deck.DeckID, creates slots
 * once and reselects a card. A drop over a deck that accepts the card tweens it there, then
 * AnimateCardComplete calls Deck.AddCard, records the change in Managers.Deck, sends tutorial
 * events and refreshes. Gesture handlers ignore input while Deck.IsDragging, so only one panel
 * drags at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Tyrant;
using Tyrant.UI;
using Tyrant.Data;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Deck Editor/Inventory Panel")]
public class InventoryPanel: PagedCardPanel
{
	public DeckPanel Deck;
	public tk2dTextMesh cardCountLabel;
	
	
	#region Initialization
	
	protected override void Awake()
	{
		base.Awake();
		Init();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	protected void Init()
	{
		Refresh();
	}
	
	public override void Refresh()
	{
		UpdateCount();
		
		LoadCards();
		
		if (!_slotsCreated)
			CreateCardSlots();
		
		if ((_filteredCardData != null) && (_filteredCardData.Count > 0))
		{
			// The old selection is clamped to the last filtered card, e.g. index 5 with 3 cards
			// selects visual 2.
			SelectCard(_cardVisuals[Mathf.Min(_selectedIndex, _filteredCardData.Count - 1)]);
		}
		else
		{
			RefreshCards();
		}
		
		RefreshNavButtons();
	}

	public void UpdateCount() {
        // Shows total owned (GetTotalCardsOwned called with false) over Managers.Player.MaxCards.
        cardCountLabel.text = "" + Managers.Deck.GetTotalCardsOwned(false) + "/" + Managers.Player.MaxCards;
    }
    
    protected override void LoadCards()
	{
		List<ServiceCardData> cardData;
		
		Debug.Log("inventory loading data...");
		
		// With no deck or DeckID 0 it returns early, leaving the previous cards and pages in
		// place.
		if (Deck == null || Deck.DeckID == 0)
			return;
		
		cardData = Managers.Deck.GetInventoryForDeck(Deck.DeckID);
	    
	    _cardData = Managers.Card.BuildFromCardData(cardData, true);
		
	    ApplyFilters();
		SortCards();
		DeterminePages();
	}
	
	#endregion
	#region Card Manipulation
	
	public virtual Vector3 GetDropTarget(UICard card)
	{
		// Slot index is clamped to the last slot, e.g. 20 cards with 12 slots gives slot 11; only
		// that slot's y is used, while x stays the card's and z is −920.
		int emptySlot = Mathf.Min(_cardData.Count, _cardSlots.Length - 1);
		Vector3 slotPosition = _cardSlots[emptySlot].transform.position;
		return new Vector3(card.transform.position.x, slotPosition.y, -920f);
	}
	
	protected override int GetInventoryQuantityForCard(int cardID)
	{
		// Quantity comes from the inventory record scoped to this deck.
		return Managers.Deck.GetInventoryForCard(Deck.DeckID, cardID).Quantity;
	}
		
	protected virtual void SelectCard(int cardID)
	{
	}
	
	protected override void SelectCard(UICard card)
	{
		base.SelectCard(card);
		// Broadcast after base selection so listeners see the updated selection.
		Messenger<UICard>.Broadcast("INVENTORY_CARD_SELECTED", card);
	}
	
	protected virtual bool AddCard(UICard card)
	{
		return false;
	}
	
	protected virtual void RemoveSelected()
	{
	}
	
	protected void TransferSelectedToDeck()
	{
		AnimateCardToDeckSlot(Deck.GetDropTarget(SelectedCard));
	}
	
	#endregion
	#region Animations
	
	protected void AnimateCardToDeckSlot(Vector3 slotPosition)
	{
		Hashtable options = new Hashtable();
		options.Add("position", slotPosition);
		options.Add("time", 0.1f);
		options.Add("easetype", "linear");
		options.Add("oncompletetarget", gameObject);
		options.Add("oncomplete", "AnimateCardComplete");
		iTween.MoveTo(SelectedCard.gameObject, options);
	}
	
	protected void AnimateCardComplete()
	{
		// Managers.Deck is only updated when the panel accepts the card; _isDragging is cleared
		// either way.
		if (Deck.AddCard(SelectedCard))
		{
			Managers.Deck.AddCardToDeck(Deck.DeckID, SelectedCard.CardID);
			Managers.Audio.PlaySound(DropAcceptedSound);
			
			Managers.Tutorial.SendEvent("cardInDeck", SelectedCard.CardID.ToString());
			
			// Deck.Cards already includes the card just added.
			Managers.Tutorial.SendEvent("numDeckCards", Deck.Cards.Count.ToString());
			Managers.Tutorial.SendEvent("addedCard", "1");
			
			Refresh();
		}
		
		_isDragging = false;
	}
	
	#endregion
	
	#region Touch Handlers
	
	protected override void FingerGestures_OnFingerDragBegin(int fingerIndex, 
	                                                         Vector2 fingerPos,
	                                                         Vector2 startPos)
	{
		if (_isLocked || Deck.IsDragging)
			return;
		
		// Picks at startPos, where the finger went down, not at the current position.
		UICard card = ScreenUtil.PickCard(gameObject, startPos);
		
		if (card == null)
			return;
		
		SelectCard(card);
		card.CloseDetail();
		_dragFingerIndex = fingerIndex;
		
		_startDragPos = _cardVisuals[_selectedIndex].transform.position;
		
		_isDragging = true;
	}
	
	protected override void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (_isLocked || Deck.IsDragging)
			return;
		
		UICard card = ScreenUtil.PickCard(gameObject, fingerPos);
		
		// The card only follows the finger once it leaves the inventory's own area.
		if (!ScreenUtil.IsOverContainer(gameObject, fingerPos) && Deck != null)
		{
			if (_selectedIndex < 0 || fingerIndex != _dragFingerIndex)
			{
				return;
			}	
			
			SelectedCard.CloseDetail();
			_isDragging = true;
			Vector3 worldPos = ScreenUtil.ToWorldPos(fingerPos);
			_cardVisuals[_selectedIndex].transform.position = ScreenUtil.ToWholeVector(new Vector3(worldPos.x, worldPos.y, -850f));
		}
	}
	
	protected override void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (_isLocked || !_isDragging || Deck.IsDragging)
			return;
		
		if (_selectedIndex < 0 || fingerIndex != _dragFingerIndex)
		{
			return;
		}
		
		_dragFingerIndex = -1;
		
		bool isOverDeck = ScreenUtil.IsOverContainer(Deck.gameObject, fingerPos);
		
		// Both checks are needed: WillAcceptCard shows the deck-full message, and the card then
		// snaps back.
		if (isOverDeck && Deck.WillAcceptCard(SelectedCard))
		{
			TransferSelectedToDeck();
		}
		else
		{
			//Not dropped in deck, put it back
			RejectSelected();
		}
	}
	
	protected override void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		if (_isLocked || Deck.IsDragging)
			return;
		
		UICard card = ScreenUtil.PickCard(gameObject, fingerPos);
		
		if (card != null)
		{
			// A tap on the already selected card (its UniqueID equal to _selectedIndex) toggles
			// its detail; a tap on any other card selects it.
			if (card.UniqueID == _selectedIndex)
			{
				Managers.Audio.PlaySound(CardDetailSound);
				card.ToggleDetail();
			}	
			else
			{
				Managers.Audio.PlaySound(CardSelectedSound);
				SelectCard(card);
			}
		}
	}
	
	#endregion
	
	#region Card Reject
	
	/// <summary>
	/// Same snap-back as DeckPanel: needs a valid _selectedIndex, restores the drag start position,
	/// redraws and ends the drag.
	/// </summary>
	protected void RejectSelected()
	{
		Managers.Audio.PlaySound(DropRejectedSound);
		
		_cardVisuals[_selectedIndex].transform.position = _startDragPos;
		
		RefreshCards();
		
		_isDragging = false;
	}
	
	#endregion
}
