/*
 * Shows one deck as a grid of cards plus a separate commander card, and lets the player drag deck
 * cards out to the InventoryPanel or tap them to open a detail copy of the card. LoadCards reads
 * the deck from Managers.Deck, builds card objects, filters and sorts them and looks up the
 * commander. RefreshCards then redraws the commander slot before handing the grid to the base
 * panel. A drag runs through DragBegin, DragMove and DragEnd; a drop over the inventory tweens the
 * card there, and AnimateCardComplete removes it from the local list and the deck manager and
 * refreshes the inventory. SetMode swaps the side menus and toggles DisableGestures, which feeds
 * _isLocked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Tyrant;
using Tyrant.UI;
using Tyrant.Utils;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Deck Editor/Deck Panel")]
public class DeckPanel: CardPanel
{
	/// <summary>
	/// UniqueID given to the detail popup card so SelectCard can tell a tap on the popup from a tap
	/// on a real slot; because it is negative, DragBegin's range check also keeps the popup from
	/// being dragged.
	/// </summary>
	protected const int DETAIL_CARD_UID = -2000;
	
	public UICard Commander;
	public InventoryCard DetailCard;
	public DeckSideMenu HomeMenu;
	public DeckSideMenu EditMenu;
	public InventoryPanel Inventory;
	
	protected int _deckID;
	protected Card _commanderCard;
	protected TDeckMode _mode;
	
	/// <summary>
	/// -1 means no detail popup is open; otherwise it holds the UniqueID of the card whose detail
	/// is showing, so a second tap on that card closes it.
	/// </summary>
	protected int _selectedDetailUID = -1;
	
	/// <summary>
	/// Drag handlers return early while this is true; the tap handler checks only IsPopupOpen, so
	/// taps still work in Home mode.
	/// </summary>
	protected bool _isLocked {
		get { return DisableGestures || Managers.ScreenMgr.IsPopupOpen || Managers.Tutorial.InTutorial; }
	}
	
	
	#region Properties
	
	public int DeckID { get { return _deckID; } }
	/// <summary>
	/// 0 when no commander is loaded.
	/// </summary>
	public int CommanderID { get { return _commanderCard != null ? _commanderCard.ID : 0; } }
	/// <summary>
	/// Exposes the filtered list, not the full _cardData; the one-card minimum and the tutorial
	/// counts both use this.
	/// </summary>
	public List<Card> Cards { get { return _filteredCardData; } }
	public TDeckMode Mode { get { return _mode; } }
	
	#endregion
	
	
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
	
	/// <summary>
	/// Runs from Awake after base.Awake, so the current deck is loaded before Start; both cards
	/// start hidden until RefreshCards decides whether to show the commander.
	/// </summary>
	protected void Init()
	{
		Commander.Hide();
		DetailCard.Hide();
		DetailCard.UniqueID = DETAIL_CARD_UID;
		
		SetDeck(Managers.Deck.CurrentDeckID);
	}
	
	#endregion
	
	#region Mode Handling
	
	/// <summary>
	/// Only Edit mode leaves gestures enabled; Home and every other mode disable them, and any mode
	/// other than Edit and Home hides both menus.
	/// </summary>
	public void SetMode(TDeckMode mode)
	{
		_mode = mode;
		
		if (_mode == TDeckMode.Edit)
		{
			HomeMenu.Deactivate();
			EditMenu.Activate();
			
			DisableGestures = false;
		}
		else if (_mode == TDeckMode.Home)
		{
			HomeMenu.Activate();
			EditMenu.Deactivate();
			
			DisableGestures = true;
		}
		else
		{
			HomeMenu.Deactivate();
			EditMenu.Deactivate();
			
			DisableGestures = true;
		}
	}
	
	#endregion
	
	#region Deck Loading
	
	public void SetDeck(int deckID)
	{
		_deckID = deckID;
		LoadCards();
		RefreshCards();
	}
	
	public override void Refresh()
	{
		LoadCards();
		RefreshCards();
	}
	
	/// <summary>
	/// The deck's cards are built with BuildFromCardData (false here, InventoryPanel passes true),
	/// filtered into _filteredCardData and sorted. The commander is looked up separately by ID, and
	/// the selection is reset so an old index cannot point into the new list.
	/// </summary>
	protected override void LoadCards()
	{
		ServiceDeckData data = Managers.Deck.GetDeckByID(_deckID);
		_cardData = Managers.Card.BuildFromCardData(data.Cards, false);
		ApplyFilters();
		SortCards();
		_commanderCard = Managers.Card.GetCardByID(data.CommanderID);
		_selectedIndex = -1;
	}
	
	#endregion

	#region Card Manipulation
	
	/// <summary>
	/// Commanders fly to the commander slot; other cards go to the slot just past the full card
	/// list, e.g. with 7 cards in _cardData the target is _cardSlots[7].
	/// </summary>
	public virtual Vector3 GetDropTarget(UICard card)
	{
		if (card.CardData.IsCommander)
			return Commander.transform.position;
		
		return _cardSlots[_cardData.Count].transform.position;
	}
	
	/// <summary>
	/// Commander cards are always accepted because they replace _commanderCard; other cards are
	/// refused, with a message, once the filtered list reaches MaxCards.
	/// </summary>
	public virtual bool WillAcceptCard(UICard card)
	{
		if (!card.CardData.IsCommander && _filteredCardData.Count >= MaxCards)
		{
			Managers.ScreenMgr.Say(string.Empty, "Your deck is currently full!");
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Rechecks WillAcceptCard, so a card that became unacceptable during the tween is still
	/// refused. It changes only this panel; InventoryPanel.AnimateCardComplete updates
	/// Managers.Deck after a true result.
	/// </summary>
	public virtual bool AddCard(UICard card)
	{
		if (!WillAcceptCard(card))
			return false;
		
		if (card.CardData.IsCommander)
		{
			_commanderCard = card.CardData;
		}
		else
		{
			//Add card to bottom of deck
			_filteredCardData.Add(card.CardData);
		}
		
		RefreshCards();
		
		return true;
	}
	
	/// <summary>
	/// _selectedIndex is a visual index and must be converted before removing from the filtered
	/// list.
	/// </summary>
	protected virtual void RemoveSelected()
	{
		int index = VisualIndexToDataIndex(_selectedIndex);
		_filteredCardData.RemoveAt(index);
		RefreshCards();
	}
	
	#endregion
		
	#region Card Selection
	
	/// <summary>
	/// A tap on the detail popup only closes it and skips base selection. For real cards, tapping
	/// the card whose detail is open closes it, and any other card opens its detail.
	/// </summary>
	protected override void SelectCard(UICard card)
	{
		#region Detail Card (this is a bit hackish but it makes things much easier)
		
		if (card.UniqueID == DETAIL_CARD_UID)
		{
			_selectedDetailUID = -1;
			_selectedIndex = -1;
			DetailCard.Hide();
			return;
		}
		
		#endregion
		
		base.SelectCard(card);
		
		if (card.UniqueID == _selectedDetailUID)
		{
			_selectedDetailUID = -1;
			_selectedIndex = -1;
			DetailCard.Hide();
		}
		else
		{
			OpenDetailCard(card);
		}
	}
	
	/// <summary>
	/// The last card in the deck can't be removed: with one card or fewer it snaps back and a
	/// message is shown.
	/// </summary>
	protected void TransferSelectedToInventory()
	{
		if (Cards.Count <= 1)
		{
			RejectSelected();
			Managers.ScreenMgr.Say("Deck", "You must have at least one card in your Deck.");
			return;
		}
		
		AnimateCardToInventory(Inventory.GetDropTarget(SelectedCard));
	}
	
	#endregion
	
	#region Animations
	
	/// <summary>
	/// iTween calls AnimateCardComplete on this object by name after 0.15 s, so renaming that
	/// method breaks the callback.
	/// </summary>
	protected void AnimateCardToInventory(Vector3 slotPosition)
	{
		Hashtable options = new Hashtable();
		options.Add("position", slotPosition);
		options.Add("time", 0.15f);
		options.Add("easetype", "linear");
		options.Add("oncompletetarget", gameObject);
		options.Add("oncomplete", "AnimateCardComplete");
		iTween.MoveTo(SelectedCard.gameObject, options);
	}
	
	protected void AnimateCardComplete()
	{
		// Read before RemoveSelected redraws the panel.
		int cardID = SelectedCard.CardID;
		
		Managers.Audio.PlaySound(DropAcceptedSound);
		RemoveSelected();
		Managers.Deck.RemoveCardFromDeck(_deckID, cardID);
		Inventory.Refresh();
		
		// Sends the count left after the removal.
		Managers.Tutorial.SendEvent("numDeckCards", _filteredCardData.Count.ToString());
		
		_isDragging = false;
	}
	
	#endregion
	
	#region Touch Handlers
	
	protected override void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		if (Managers.ScreenMgr.IsPopupOpen) return;//disable this shit if a detail popup has opened up
		
		UICard card = ScreenUtil.PickCard(gameObject, fingerPos);
		
		if (card != null)
		{
			Debug.LogWarning("deck card tapped: " + card.UniqueID);
			SelectCard(card);
		}
	}
	
	/// <summary>
	/// The detail popup is closed on every drag attempt, even when no card is picked.
	/// </summary>
	protected override void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		if (_isLocked)
			return;
		
		#region Detail Card (this is a bit hackish but it makes things much easier)
		
		_selectedDetailUID = -1;
		_selectedIndex = -1;
		DetailCard.Hide();
		
		#endregion
		
		UICard card = ScreenUtil.PickCard(gameObject, fingerPos, true, false);
		
		if (card == null)
			return;
		
		// Rejects the detail card's -2000 and any ID that has no entry in _cardVisuals.
		if (card.UniqueID < 0 || card.UniqueID > _cardVisuals.Length - 1)
			return;
		
		// With _selectedDetailUID just reset, SelectCard opens the detail popup; the Hide at the
		// end of this method closes it again.
		SelectCard(card);
		_dragFingerIndex = fingerIndex;
		
		// Saved so RejectSelected can snap the card back.
		_startDragPos = _cardVisuals[_selectedIndex].transform.position;
		
		//Close info popup to prevent conflict
		SelectedCard.CloseDetail();
		
		_isDragging = true;
		
		DetailCard.Hide();
	}
	
	protected override void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (_isLocked)
			return;
		
		if (_selectedIndex < 0 || fingerIndex != _dragFingerIndex)
		{
			return;
		}	
		
		Vector3 worldPos = ScreenUtil.ToWorldPos(fingerPos);
		_cardVisuals[_selectedIndex].transform.position = ScreenUtil.ToWholeVector(new Vector3(worldPos.x, worldPos.y, -850f));
	}
	
	/// <summary>
	/// Only the finger that started the drag can end it; a drop anywhere but the inventory sends
	/// the card back.
	/// </summary>
	protected override void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (_isLocked || !_isDragging)
			return;
		
		if (_selectedIndex < 0 || fingerIndex != _dragFingerIndex)
		{
			return;
		}
		
		_dragFingerIndex = -1;
		
		bool isOverInventory = ScreenUtil.IsOverContainer(Inventory.gameObject, fingerPos);
		
		if (isOverInventory)
		{
			TransferSelectedToInventory();
		}
		else
		{
			//Not dropped in inventory, put it back
			RejectSelected();
		}
	}
	
	#endregion
	
	/// <summary>
	/// The commander is drawn with ShowInventoryOwned off, and the detail popup is hidden on every
	/// redraw.
	/// </summary>
	public override void RefreshCards()
	{
		if (_commanderCard != null)
		{
			Commander.ShowInventoryOwned = false;
			Commander.LoadCard(_commanderCard);
			Commander.Show();
		}
		else
			Commander.Hide();
		
		DetailCard.Hide();//hack-ish
		
		base.RefreshCards();
	}
	
	#region Detail Card Popup
	
	/// <summary>
	/// Popup height is the frame's untrimmed half-height × 2 × scale; if card y + height passes
	/// ScreenHeight it is moved up by the excess. Example: card y 600, height 300, screen 768 gives
	/// bottom 900 and an offset of −132, so the popup sits at y 468. The second pass uses bounds
	/// measured after LoadCard and OpenDetail.
	/// </summary>
	private void OpenDetailCard(UICard card)
	{
		float untrimmedHeight = DetailCard.FrameSlot.GetUntrimmedBounds().extents.y * 2f * DetailCard.transform.localScale.y;
		
		float bottomMostYPos = card.transform.position.y + untrimmedHeight;
		
		float bottomDifference = bottomMostYPos > Managers.ScreenMgr.ScreenHeight ? Managers.ScreenMgr.ScreenHeight - bottomMostYPos : 0f;
		
		DetailCard.transform.position = ScreenUtil.ToWholeVector(new Vector3(card.transform.position.x, card.transform.position.y + bottomDifference, -900f));
		
		DetailCard.LoadCard(DETAIL_CARD_UID, card.CardID);
		DetailCard.Show();
		DetailCard.OpenDetail();
		
		untrimmedHeight = DetailCard.FrameSlot.GetUntrimmedBounds().extents.y * 2f * DetailCard.transform.localScale.y;
		
		bottomMostYPos = card.transform.position.y + untrimmedHeight;
		
		bottomDifference = bottomMostYPos > Managers.ScreenMgr.ScreenHeight ? Managers.ScreenMgr.ScreenHeight - bottomMostYPos : 0f;
		
		DetailCard.transform.position = ScreenUtil.ToWholeVector(new Vector3(card.transform.position.x, card.transform.position.y + bottomDifference, -900f));
		
		_selectedDetailUID = card.UniqueID;
	}
	
	#endregion
	
	#region Card Reject
	
	/// <summary>
	/// Needs a valid _selectedIndex; it returns the visual to its drag start, redraws and ends the
	/// drag.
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
