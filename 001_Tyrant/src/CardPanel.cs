/*
 * Base for deck editor card grids: it builds a fixed page of card slots and visuals, then lays the
 * filtered card list out into them. Subclasses supply the card list, the gesture handlers and
 * Refresh. The base turns _cardData into _filteredCardData through ApplyFilters and SortCards, and
 * RefreshCards places, loads and shows or hides each visual. Slots are created lazily on the first
 * RefreshCards and reused after that. Selecting a card by its visual slot index lifts it and
 * pushes the cards after it sideways.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Deck Editor/Card Panel")]
public abstract class CardPanel : MonoBehaviour
{
    #region Scene References

    public Transform            CardTemplate;
    public Transform            CardAnchor;

    public AudioClip            CardSelectedSound;

    public AudioClip            DropAcceptedSound;
    public AudioClip            DropRejectedSound;

    public AudioClip            CardDetailSound;

    public bool                 DisableGestures;

    public TFilterRarity        FilterRarity;
    public TFilterFaction       FilterFaction;
    public TFilterUnitType      FilterUnitType;

    public FilterPopup          FilterSettings;
    public FilterDisplay        CurrentFilter;

    #endregion


    #region Prefab Fields

    public int                  CardsPerRow     = 5;
    public int                  RowHeight       = 100;
    public int                  CardPageSize    = 10; // number of cards to show at the same time
    public int                  MaxCards        = 10;
    public Vector3              CardOffset      = new Vector3(20, 0, -15);
    public Vector3              SelectedOffset  = new Vector3(200, 20, -800);
    
    public string               TutorialCardPrefix = "card";

    /// <summary>
    /// The filter display is shown once the unfiltered list holds at least this many cards, or
    /// while any filter is set.
    /// </summary>
    public int                  FilterMinCards  = 12;
    
    #endregion


    #region Protected Fields

    protected bool              _isDragging;
    /// <summary>
    /// Starts at -1, meaning no finger is tracked yet.
    /// </summary>
    protected int               _dragFingerIndex = -1;

    protected Transform[]       _cardSlots;
    /// <summary>
    /// Parallel to _cardSlots: index i of both arrays belongs to the same page position, and each
    /// visual's UniqueID is set to that index.
    /// </summary>
    protected UICard[]          _cardVisuals;

    protected List<Card>        _cardData;
    protected List<Card>        _filteredCardData;

    /// <summary>
    /// A visual slot index, not an index into the card data; SelectCard stores the tapped visual's
    /// UniqueID here.
    /// </summary>
    protected int               _selectedIndex;

    protected bool              _slotsCreated;

    protected Vector3           _startDragPos;

    protected FilterPopup       _filterSettings;

    #endregion


    #region Properties

    public bool FilterActive
    {
        // True as soon as any one of the three filters is set to something other than All.
        get { return FilterRarity != TFilterRarity.All || FilterFaction != TFilterFaction.All || FilterUnitType != TFilterUnitType.All; }
    }

    public UICard SelectedCard
    {
        get 
        { 
            // Returns null when the index is negative or not below the filtered card count;
            // otherwise returns the visual in that slot.
            return _selectedIndex < 0 || _selectedIndex >= _filteredCardData.Count 
                    ? null 
                    : _cardVisuals[_selectedIndex]; 
        }
    }
    
    public bool IsDragging
    {
        get { return _isDragging; }
    }

    protected bool _isLocked
    {
        // Gestures count as locked while DisableGestures is ticked or any popup is open.
        get { return DisableGestures || Managers.ScreenMgr.IsPopupOpen; }
    }

    #endregion


    #region View Events

    protected virtual void Awake()
    {
        Messenger.AddListener("CARD_INVENTORY_UPDATED", OnInventoryUpdated);
    }

    protected virtual void Start()
    {
        return;
    }

    protected virtual void OnDestroy()
    {
        Messenger.RemoveListener("CARD_INVENTORY_UPDATED", OnInventoryUpdated);
    }

    protected virtual void OnEnable()
    {
        // Gesture handlers are attached only while the component is enabled, so a disabled panel
        // gets no drag or tap events.
        FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }

    #endregion


    #region Protected Methods

    protected abstract void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos);

    protected abstract void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta);

    protected abstract void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos);

    protected abstract void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos);

    protected abstract void LoadCards();

    protected virtual void OnInventoryUpdated()
    {
        Refresh();
    }

    protected virtual void ApplyFilters()
    {
        if (_cardData == null) return;

        // The base applies no filter. Both fields then refer to the same list, so sorting
        // _filteredCardData reorders _cardData too.
        _filteredCardData = _cardData;
    }

    protected virtual void RefreshFilterDisplay()
    {
        if (CurrentFilter == null) return;

        CurrentFilter.Refresh(this);
    }

    protected virtual int VisualIndexToDataIndex(int visualIndex)
    {
        // Clamps into 0..Count, so with 8 filtered cards an index of 12 gives 8 and -3 gives 0.
        return Mathf.Clamp(visualIndex, 0, _filteredCardData.Count);
    }

    protected virtual void SelectCard(UICard card)
    {
        // The tapped visual's UniqueID is its slot index, so the selection follows the page
        // position rather than a card ID.
        if (card.UniqueID != _selectedIndex)
            _selectedIndex = card.UniqueID;

        // Closes the selected card's detail, then RefreshCards lays the page out again around the
        // new selection.
        if (SelectedCard != null) SelectedCard.CloseDetail();
        RefreshCards();
    }

    protected virtual void SortCards()
    {
        // Ascending order of SortField.
        _filteredCardData.Sort(delegate(Card x, Card y)
        {
            return x.SortField.CompareTo(y.SortField);
        });
    }

    protected virtual void CreateCardSlots()
    {
        // One slot transform and one card visual per page position; both arrays are sized by
        // CardPageSize.
        _cardSlots          = new Transform[CardPageSize];
        _cardVisuals        = new UICard[CardPageSize];

        float colX          = 0;
        float colY          = 0;
        
        for (int i = 0; i < CardPageSize; ++i)
        {
            // The empty slot object only records the resting position; RefreshCards reads it back
            // to place the visual.
            GameObject slot     = new GameObject();
            slot.name = "slot " + i;
            slot.transform.parent = CardAnchor;

            Transform go        = Instantiate(CardTemplate) as Transform;
            go.transform.parent = CardAnchor;

            // With the default values, x grows by 20 per column, y by 100 per row and z by -15 per
            // card, so card 7 (column 2, row 1) sits at (40, 100, -105) before rounding.
            Vector3 pos         = ScreenUtil.ToWholeVector(new Vector3(CardOffset.x * colX, (RowHeight * colY), (CardOffset.z * i)));
            slot.transform.localPosition = pos;
            go.transform.localPosition = pos;

            UICard card         = go.GetComponent<UICard>();
            card.UniqueID       = i;

            _cardSlots[i]       = slot.transform;
            _cardVisuals[i]     = card;
            
            // With CardsPerRow 5, after card index 4 the column resets to 0 and the row moves to
            // 1.
            if ((i + 1) % CardsPerRow == 0)
            {
                colX = 0;
                colY += 1;
            }
            else
                colX += 1f;
        }

        _slotsCreated = true;
    }

    protected virtual int AdjustCardIndex(int index)
    {
        // Identity in the base; subclasses can override it to map a visual slot to a different
        // data index.
        return index;
    }
    
    #endregion


    #region Public Methods

    public virtual void OpenFilterSettingsTapped()
    {
        if (FilterSettings == null)
            return;

        Managers.Audio.PlaySound(CardDetailSound);

        // create the settings panel
        if (_filterSettings == null)
        {
            // Instantiated on first use and reused on later taps.
            _filterSettings = (FilterPopup)Instantiate(FilterSettings);
        }

        _filterSettings.OpenPopup(this);
    }

    public virtual void RefreshCards()
    {
        // Nothing is laid out until a card list exists.
        if (_filteredCardData == null) return;

        if (!_slotsCreated)
        {
            CreateCardSlots();
        }

        // Horizontal shift added to every card placed after the selected one.
        float xDisplaced = 0f;
        
        for (int i = 0; i < _cardSlots.Length; ++i)
        {
            // Slot positions that map past the end of the filtered list hide their visual.
            int cardIndex = AdjustCardIndex(i);
            
            _cardVisuals[i].CloseDetail();

            if (cardIndex < _filteredCardData.Count)
            {
                // World position of the slot, so the result does not depend on where the visual
                // was left last time.
                Vector3 pos     = _cardSlots[i].transform.position;
                
                Vector3 wpos    = ScreenUtil.ToWholeVector(new Vector3(pos.x + xDisplaced, pos.y, pos.z));
                _cardVisuals[i].transform.position = wpos;

                // The base reports 0; subclasses supply real quantities.
                _cardVisuals[i].Quantity = GetInventoryQuantityForCard(_filteredCardData[cardIndex].ID);

                // Reloads only when the slot now holds a different card ID; otherwise the loaded
                // card is just refreshed.
                if (_cardVisuals[i].CardID != _filteredCardData[cardIndex].ID)
                {
                    _cardVisuals[i].LoadCard(_filteredCardData[cardIndex].ID);
                }
                else
                {
                    _cardVisuals[i].Refresh(false);
                }

                // The prefix "card" with card ID 42 gives the tutorial element name "card42".
                _cardVisuals[i].SetTutorialElement(TutorialCardPrefix + _cardVisuals[i].CardID, TPromptOrientation.PointingUp);

                if (i == _selectedIndex)
                {
                    // The selected card is raised by SelectedOffset.y and set to depth
                    // SelectedOffset.z. Every later card is then shifted right by
                    // SelectedOffset.x, 200 by default.
                    _cardVisuals[i].transform.position = ScreenUtil.ToWholeVector(new Vector3(pos.x, pos.y + SelectedOffset.y, SelectedOffset.z));
                    xDisplaced = SelectedOffset.x;
                }

                _cardVisuals[i].Show();
            }
            else
            {
                _cardVisuals[i].Hide();
            }
        }

        // Uses the unfiltered count, so the filter control stays visible while a filter narrows
        // the list below FilterMinCards.
        if(CurrentFilter != null)
            CurrentFilter.gameObject.SetActive(FilterActive || _cardData.Count >= FilterMinCards);
    }

    protected virtual int GetInventoryQuantityForCard(int cardID)
    {
        return 0;
    }

    public abstract void Refresh();

    #endregion
}
