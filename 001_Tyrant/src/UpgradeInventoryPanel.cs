/*
 * Paged card panel with two tabs: inventory mode lists owned cards that are not in a deck, and
 * deck mode lists the cards in decks. LoadCards picks the source by _deckMode and then filters,
 * sorts and pages the cards. Init reloads and selects the first card, while Refresh reloads and
 * keeps the current selection or jumps to CardToSelect. Each selection made through SelectCard is
 * broadcast as INVENTORY_CARD_SELECTED and reported to the tutorial; when the list is empty, null
 * is broadcast instead. Touch gestures select the card under the finger, and a tap on the selected
 * card toggles its detail view.
 */
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Deck Editor/Upgrade Inventory Panel")]
public class UpgradeInventoryPanel : PagedCardPanel
{
    public tk2dSprite TabInventory;
    public tk2dSprite TabDeck;
    public string TabInventoryOffSpriteName;
    public string TabInventoryOnSpriteName;
    public string TabDeckOffSpriteName;
    public string TabDeckOnSpriteName;
    public AudioClip TabSound;
    public tk2dTextMesh cardCountLabel;

    protected bool _deckMode;

    //used if we come back from a popup, to select the card we've chosen.
    public int CardToSelect = 0;

    public bool DeckMode { get { return _deckMode; } }
    public bool InventoryMode { get { return !_deckMode; } }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        RefreshNavButtons();

        // Opens on the deck tab when no card lies outside the decks. Because _deckMode starts
        // false, TabDeckTapped goes through, and its Init loads the deck cards.
        if (Managers.Deck.GetInventoryWithoutDeck(true).Count == 0)
        {
            TabDeckTapped();
        }
        else
        {
            Init();
        }

    }

	protected override void OnDestroy()
    {
        base.OnDestroy();

    }

    protected void Init()
    {
        UpdateCount();
        LoadCards();
        RefreshCards();
        RefreshNavButtons();

        if (_filteredCardData.Count > 0)
        {
            SelectCard(_cardVisuals[0]);
        }
        else
        {
            Messenger<UICard>.Broadcast("INVENTORY_CARD_SELECTED", null);
        }
    }

    public override void Refresh()
    {
        UpdateCount();
        LoadCards();
        
        // Visuals are built only the first time; later refreshes reuse them.
        if (_cardVisuals == null)
            RefreshCards();

        RefreshNavButtons();

        if (_filteredCardData.Count > 0)
        {
            if (CardToSelect > 0)
            {
                // Looks for the requested card ID in the filtered list and turns its position into
                // a slot on the current page.
                for (int i = 0; i < _filteredCardData.Count; ++i)
                {
                    if (CardToSelect == _filteredCardData[i].ID)
                    {
                        int selected = i;

                        if (_currentPage > 0)
                        {
                            // For example, page 1 with CardPageSize 10 and i = 13 gives 13 % 10 =
                            // 3. On page 0 the index is used as is.
                            selected = i % (_currentPage * CardPageSize);
                        }

                        // can't be bigger that the cells we have
                        if (selected < _cardVisuals.Length)
                        {
                            _selectedIndex = selected;
                        }

                        break;
                    }
                }

                // Clear it once we do the selection
                CardToSelect = 0;
            }

            // Clamps the remembered slot to the last card. It stops when nothing is selected (-1)
            // or the slot lies beyond the visuals.
            int itemToPick = Mathf.Min( _selectedIndex, _filteredCardData.Count -1 );
            if ( itemToPick < 0 || _cardVisuals.Length <= itemToPick )
                return;

            // If the slot is hidden, such as the slot after the last card on a shortened page,
            // selection steps back to the previous slot.
            if ( !_cardVisuals[itemToPick].gameObject.activeSelf )
            {
                --itemToPick;
            }

            SelectCard(_cardVisuals[itemToPick]);
        }
        else
        {
            Messenger<UICard>.Broadcast("INVENTORY_CARD_SELECTED", null);
        }
    }

    public void UpdateCount()
    {
        // Shows the number of owned cards against the player's capacity, e.g. "120/250".
        cardCountLabel.text = "" + Managers.Deck.GetTotalCardsOwned(false) + "/" + Managers.Player.MaxCards;
    }

    protected override void LoadCards()
    {
        Debug.Log("inventory loading data...");

        if(_deckMode)
        {
            _cardData = Managers.Card.BuildFromCardData(Managers.Deck.GetAllDeckCards(true), true);
        }
        else
        {
            _cardData = Managers.Card.BuildFromCardData(Managers.Deck.GetInventoryWithoutDeck(true), true );
        }

        // The order matters, because DeterminePages counts the filtered list.
        ApplyFilters();
        SortCards();
        DeterminePages();
    }

    protected override int GetInventoryQuantityForCard(int cardID)
    {
        if (_deckMode)
        {
            return Managers.Deck.GetMaxInDeck(cardID);
        }
        else
        {
            return Managers.Deck.GetNumInInventory(cardID);
        }
    }

    protected override void SelectCard(UICard card)
    {
        base.SelectCard(card);

        Messenger<UICard>.Broadcast("INVENTORY_CARD_SELECTED", card);

        Managers.Tutorial.SendEvent("selectedUpgradeCard", "" + card.CardID);
    }

    protected virtual bool AddCard(UICard card)
    {
        return true;
    }

    protected virtual void RemoveSelected()
    {
    }

    protected override void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        if (_isLocked)
        {
            return;
        }

        UICard card = ScreenUtil.PickCard(this.gameObject, startPos);
        if (card == null)
        {
            return;
        }

        SelectCard(card);

        card.CloseDetail();

        // Records which finger owns the drag and keeps the selected visual's world position as the
        // drag origin.
        _dragFingerIndex = fingerIndex;

        _startDragPos = _cardVisuals[_selectedIndex].transform.position;
    }

    protected override void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (_isLocked)
        {
            return;
        }

        UICard card = ScreenUtil.PickCard(this.gameObject, fingerPos);
        if(card != null)
        {
            // Staying over the selected card does nothing, so the select sound plays only when the
            // finger reaches a different card.
            if (card.UniqueID == _selectedIndex) 
                return;

            SelectCard(card);
            Managers.Audio.PlaySound(CardSelectedSound);
        }
    }

    protected override void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        // Ends only a drag in progress, releasing the finger and clearing the dragging flag.
        if (_isLocked || !_isDragging)
        {
            return;
        }

        _dragFingerIndex = -1;
        _isDragging = false;
    }

    protected override void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        if (_isLocked)
        {
            return;
        }

        InventoryCard card = (InventoryCard)ScreenUtil.PickCard(this.gameObject, fingerPos);
        if (card != null)
        {
            // A first tap selects a card. A second tap on the same card shows its level buttons
            // and toggles its detail view.
            if (card.UniqueID == _selectedIndex)
            {
                Managers.Audio.PlaySound(CardDetailSound);
                card.ShowLevelButtons = true;
                card.ToggleDetail();
            }
            else
            {
                Managers.Audio.PlaySound(CardSelectedSound);
                SelectCard(card);
            }
        }
    }

    public override void RefreshCards()
    {
        base.RefreshCards();
        RefreshNavButtons();
    }

    public void TabInventoryTapped()
    {
        // Tapping the active tab is ignored, so the sound, sprite swap and reload happen only on a
        // real switch.
        if (!_deckMode)
            return;

        Managers.Audio.PlaySound(TabSound);
        Managers.Sprite.SwapSprite(TabInventory, TSprite.UI, TabInventoryOnSpriteName);
        Managers.Sprite.SwapSprite(TabDeck, TSprite.UI, TabDeckOffSpriteName);
        _deckMode = false;
        Init();
    }

    public void TabDeckTapped()
    {
        if (_deckMode)
        {
            return;
        }

        Managers.Audio.PlaySound(TabSound);
        Managers.Sprite.SwapSprite(TabInventory, TSprite.UI, TabInventoryOffSpriteName);
        Managers.Sprite.SwapSprite(TabDeck, TSprite.UI, TabDeckOnSpriteName);
        _deckMode = true;
        Init();
    }
}
