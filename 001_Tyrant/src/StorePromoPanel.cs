/*
 * Pages a list of promo item data through a fixed row of StorePromoItem slots. Refresh stores the
 * data and resets to page zero. RefreshPage fills or hides the slots for the current page and
 * shows each arrow only when a page exists in that direction. The arrow taps play a sound and step
 * the page.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Tyrant/Store/Promo Panel")]
public class StorePromoPanel : MonoBehaviour {
    public int ItemsPerPage = 3;
    public StorePromoItem[] Items;
    public AudioClip ArrowTappedSound;
    public tk2dButton PreviousPageArrow;
    public tk2dButton NextPageArrow;

    protected int _currentPage;
    protected int _totalPages;
    protected StoreController _controller;
    protected List<ServicePromoItemData> _items;

    private void Start() {

    }

    public void Refresh(StoreController controller, List<ServicePromoItemData> items) {
        _controller = controller;
        _items = items;
        _currentPage = 0;
        _totalPages = _items.Count / ItemsPerPage;
        _totalPages = Mathf.FloorToInt(_items.Count / ItemsPerPage);

        // _totalPages holds the last page index. For example, 7 items at 3 per page gives 2,
        // meaning pages 0 to 2. 6 items gives 2 - 1 = 1, and 2 items gives 0.
        if (_totalPages > 0) {
            _totalPages += _items.Count % ItemsPerPage > 0 ? 0 : -1;
        }

        RefreshPage();
    }

    protected void RefreshPage() {
        int startIdx = _currentPage * ItemsPerPage;
        int slotIdx = 0;
        // Items needs at least ItemsPerPage slots, because slotIdx runs from 0 to ItemsPerPage -
        // 1.
        for (int i = startIdx; i < startIdx + ItemsPerPage; i++) {
            if (i >= _items.Count) {
                Items[slotIdx].gameObject.SetActive(false);
            } else {
                Items[slotIdx].gameObject.SetActive(true);
                Items[slotIdx].Refresh(_controller, _items[i]);
            }
            slotIdx++;
        }

        PreviousPageArrow.gameObject.SetActive(_currentPage > 0);
        NextPageArrow.gameObject.SetActive(_currentPage < _totalPages);
    }

    public void PreviousPageTapped() {
        Managers.Audio.PlaySound(ArrowTappedSound);
        _currentPage -= 1;
        RefreshPage();
    }

    public void NextPageTapped() {
        Managers.Audio.PlaySound(ArrowTappedSound);
        _currentPage += 1;
        RefreshPage();
    }
}
