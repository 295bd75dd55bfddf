/*
 * Abstract card panel that splits the filtered card list into pages of CardPageSize. ApplyFilters
 * narrows _cardData by unit type, rarity and faction, and DeterminePages turns the filtered count
 * into a zero-based last page index. AdjustCardIndex offsets each visual slot by the current page.
 * Arrow taps move the page, clear the selection, redraw the cards and nav buttons, and then select
 * the first visual slot if any cards remain.
 */
using UnityEngine;
using System;
using System.Linq;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Deck Editor/Paged Card Panel")]
public abstract class PagedCardPanel : CardPanel
{
    public AudioClip ArrowTappedSound;
    public tk2dButton PrevPageButton;
    public tk2dButton NextPageButton;

    protected int _currentPage;
    protected int _totalPages;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

	protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    // Apply filters to our card data
    protected override void ApplyFilters()
    {
        // Each of the three groups passes everything when its filter is None, and a card must pass
        // all three groups.
        _filteredCardData = _cardData.Where(
            c => (FilterUnitType == TFilterUnitType.None ||
            (FilterUnitType == TFilterUnitType.Commander && c.IsCommander) ||
            (FilterUnitType == TFilterUnitType.Assault && c.IsAssault) ||
            (FilterUnitType == TFilterUnitType.Structure && c.IsStructure)) &&

            (FilterRarity == TFilterRarity.None || 
            (FilterRarity == TFilterRarity.Common && c.Rarity == (int)TRarity.Common) ||
            (FilterRarity == TFilterRarity.Rare && c.Rarity == (int)TFilterRarity.Rare) ||
            (FilterRarity == TFilterRarity.Epic && c.Rarity == (int)TFilterRarity.Epic) ||
            (FilterRarity == TFilterRarity.Legendary && c.Rarity == (int)TFilterRarity.Legendary) ||
            (FilterRarity == TFilterRarity.Vindicator && c.Rarity == (int)TFilterRarity.Vindicator)) &&

            (FilterFaction == TFilterFaction.None ||
             (FilterFaction == TFilterFaction.Bloodthirsty && c.Type == (int)TFaction.Bloodthirsty) ||
             (FilterFaction == TFilterFaction.Imperial && c.Type == (int)TFaction.Imperial) ||
             (FilterFaction == TFilterFaction.Raider && c.Type == (int)TFaction.Raider) ||
             (FilterFaction == TFilterFaction.Righteous && c.Type == (int)TFaction.Righteous) ||
             (FilterFaction == TFilterFaction.Xeno && c.Type == (int)TFaction.Xeno) ||
             (FilterFaction == TFilterFaction.Progenitor && c.Type == (int)TFaction.Progenitor))
        ).ToList();

        RefreshFilterDisplay();
    }

    protected override int VisualIndexToDataIndex ( int visualIndex )
    {
        return Mathf.Clamp ( AdjustCardIndex(visualIndex), 0, _filteredCardData.Count - 1 );
    }

    protected virtual void DeterminePages()
    {
        // _totalPages ends up as the last page index, not a page count. With CardPageSize 10, 25
        // cards give 2 (pages 0 to 2), 20 cards give 2 - 1 = 1, and 5 or 0 cards give 0.
        _totalPages = Mathf.FloorToInt(_filteredCardData.Count / CardPageSize);

        if (_totalPages > 0)
        {
            _totalPages += _filteredCardData.Count % CardPageSize > 0 ? 0 : -1;
        }

        // Pulls the current page back when filtering leaves fewer pages.
        _currentPage = Mathf.Min(_currentPage, _totalPages);
    }

    protected override int AdjustCardIndex(int index)
    {
        // For example, page 2 with CardPageSize 10 maps visual slot 3 to data index 23.
        return index + _currentPage * CardPageSize;
    }

    public override void RefreshCards()
    {
        base.RefreshCards();
        RefreshNavButtons();
    }

    public virtual void PreviousArrowTapped()
    {
        Managers.Audio.PlaySound(ArrowTappedSound);
        PreviousPage();

        if (_filteredCardData.Count > 0)
        {
            SelectCard(_cardVisuals[0]);
        }
    }

    public virtual void NextArrowTapped()
    {
        Managers.Audio.PlaySound(ArrowTappedSound);
        NextPage();
        if (_filteredCardData.Count > 0)
        {
            SelectCard(_cardVisuals[0]);
        }
    }

    protected virtual void PreviousPage()
    {
        if (_currentPage > 0)
        {
            _currentPage--;
        }

        // The selection is cleared before RefreshCards so no slot stays highlighted from the old
        // page.
        _selectedIndex = -1;

        RefreshCards();
    }

    protected virtual void NextPage()
    {
        // The bound is inclusive because _totalPages is the last page index.
        if (_currentPage < _totalPages)
        {
            _currentPage++;
        }

        _selectedIndex = -1;

        RefreshCards();
    }

    protected virtual void RefreshNavButtons()
    {
        if (PrevPageButton != null)
        {
            // Previous is hidden on the first page.
            PrevPageButton.gameObject.SetActive(_currentPage > 0);
        }
        if (NextPageButton != null)
        {
            // Before any card data is loaded, the next button is hidden.
            if(_filteredCardData == null)
                NextPageButton.gameObject.SetActive(false);
            else
                NextPageButton.gameObject.SetActive(_currentPage < _totalPages);
        }
    }
}
