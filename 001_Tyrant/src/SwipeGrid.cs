/*
 * Extends the paged grid so pages can be changed by dragging sideways. Next to the current page it
 * keeps a full set of slots one page width to the left for the previous page, and another set one
 * page width to the right for the next page. A drag moves the whole grid with the finger. When the
 * drag ends, the grid moves forward or back a page, or just snaps back, with a half-second tween
 * during which scrolling blocks new drags. Every grid hears the same static FingerGestures events,
 * so a shared static _top picks the one grid that reacts to drags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/UI/SwipeGrid")]
public class SwipeGrid : PagedGrid
{
    private const int _swipeDist = 50;

    protected List<SwipeElement> _prevElements;
    protected List<SwipeElement> _nextElements;

    public bool scrolling = false;

    /// <summary>
    /// Width of one page (cellWidth times gridCols): the distance between the current page and each
    /// side page.
    /// </summary>
    private int _offset;

    private Vector3 _startPos;
    private Vector2 _startFinger;

    private FingerGestures.SwipeDirection _direction;

    /// <summary>
    /// Shared by all grids and chosen by CheckForTop. Only this grid acts on drags.
    /// </summary>
    private static SwipeGrid _top;
    /// <summary>
    /// Elects the grid that handles drags: the one with the lowest world z among enabled grids whose
    /// world y lies in 0..768.
    /// </summary>
    public static void CheckForTop()
    {
        // Starting from null means that if no grid passes the checks, no grid responds to drags.
        // Among grids that do pass, the lowest z wins (z 2 beats z 5) and ties keep the first one
        // found.
        _top = null;

        var grids = FindObjectsOfType(typeof(SwipeGrid)) as SwipeGrid[];
        for (int i = 0; i < grids.Length; i++)
        {
            if (_top == null || _top.transform.position.z > grids[i].transform.position.z)
            {
                if (grids[i].enabled && grids[i].transform.position.y >= 0)
                {
                    if (grids[i].transform.position.y <= 768)
                    {
                        _top = grids[i];
                    }
                }
            }
        }
    }

    protected virtual void OnEnable()
    {
        FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;

        if (_top != this)
        {
            CheckForTop();
        }
    }

    protected virtual void OnDisable()
    {
        // Mirrors OnEnable so a disabled grid receives none of the static gesture events, and
        // gives up the top slot.
        FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;

        if (_top == this)
        {
            CheckForTop();
        }
    }

    protected override void Start()
    {
        // The side lists must exist before base.Start runs, because it calls the overridden
        // CreateGridSlots, which fills them.
        if (_prevElements == null)
        {
            _prevElements = new List<SwipeElement>();
        }

        if (_nextElements == null)
        {
            _nextElements = new List<SwipeElement>();
        }

        base.Start();
    }

    protected override void CreateGridSlots()
    {
        base.CreateGridSlots();
        // With 4 columns of width 100 this is 400, so previous-page slots sit at x -400..-100 and
        // next-page slots at x 400..700.
        _offset = cellWidth * gridCols;
       
        for (int row = 0; row < gridRows; row++)
        {
            for (int col = 0; col < gridCols; col++)
            {
                // Side slots are new clones of the template, so the template must be a
                // SwipeElement.
                SwipeElement tempSlot = Instantiate(gridElement) as SwipeElement;

                tempSlot.transform.parent = transform;
                tempSlot.transform.localPosition = new Vector3(cellWidth * col - _offset, cellHeight * -row, 0).ToWholeVector();
                tempSlot.transform.localScale = Vector3.one;
                tempSlot.gameObject.SetActive(false);

                _prevElements.Add(tempSlot);
                tempSlot.SetSideElement(true);
            }
        }

        for (int row = 0; row < gridRows; row++)
        {
            for (int col = 0; col < gridCols; col++)
            {
                SwipeElement tempSlot = Instantiate(gridElement) as SwipeElement;

                tempSlot.transform.parent = transform;
                tempSlot.transform.localPosition = new Vector3(cellWidth * col + _offset, cellHeight * -row, 0).ToWholeVector();
                tempSlot.transform.localScale = Vector3.one;
                tempSlot.gameObject.SetActive(false);

                _nextElements.Add(tempSlot);
                tempSlot.SetSideElement(true);
            }
        }
    }

    protected override void UpdateElements()
    {
        base.UpdateElements();

        // Only the lower bound is checked, which relies on every earlier page being full. On page
        // 0 the start is negative (-16 for 4 by 4), so all previous-page slots are hidden.
        int curDexNum = (_page - 1) * (gridRows * gridCols);

        foreach (var elem in _prevElements)
        {
            if (curDexNum >= 0)
            {
                elem.gameObject.SetActive(true);
                elem.UpdateElement(curDexNum, _dataSource[curDexNum]);
                curDexNum++;
            }
            else
            {
                elem.gameObject.SetActive(false);
            }
        }

        // Next-page slots fill from the first index of the following page until the data runs out.
        // For example, 20 items on page 0 show indices 16 to 19 and hide the other 12 slots.
        curDexNum = (_page + 1) * (gridRows * gridCols);

        foreach (var elem in _nextElements)
        {
            if (curDexNum < _dataSource.Count)
            {
                elem.gameObject.SetActive(true);
                elem.UpdateElement(curDexNum, _dataSource[curDexNum]);
                curDexNum++;
            }
            else
            {
                elem.gameObject.SetActive(false);
            }
        }
    }

    protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        if (scrolling || _top != this || Managers.Tutorial.InTutorial)
        {
            return;
        }

        var swipePos = ScreenUtil.ToWorldPos(fingerPos);
        _startFinger = swipePos;
        _startPos = transform.localPosition;
    }

    protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        // With a single page or while settling the grid does not follow the finger. Otherwise only
        // x tracks the drag.
        if (_maxPage == 0 || scrolling || _top != this || Managers.Tutorial.InTutorial)
        {
            return;
        }

        var swipePos = ScreenUtil.ToWorldPos(fingerPos);
        // Only x follows the finger. Starting from x 0, a finger moving from world x 300 to 220
        // puts the grid at -80.
        transform.localPosition = new Vector3(_startPos.x + (swipePos.x - _startFinger.x), _startPos.y, _startPos.z).ToWholeVector();
    }

    protected void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (scrolling || _top != this || Managers.Tutorial.InTutorial)
        {
            return;
        }

        var swipePos = ScreenUtil.ToWorldPos(fingerPos);

        // A swipe needs more than 50 units of travel. Starting at 300, ending at 240 is Left and
        // ending at 260 is None.
        if (swipePos.x - _swipeDist > _startFinger.x)
        {
            _direction = FingerGestures.SwipeDirection.Right;
        }
        else if (swipePos.x + _swipeDist < _startFinger.x)
        {
            _direction = FingerGestures.SwipeDirection.Left;
        }
        else
        {
            _direction = FingerGestures.SwipeDirection.None;
        }


        if (_direction == FingerGestures.SwipeDirection.Left) // Scroll to the right
        {
            if (_page == _maxPage)
            {
                _direction = FingerGestures.SwipeDirection.None;
            }
            else
            {
                // Moving the grid one page to the right puts the main slots where the next-page
                // slots were, for example from -80 to 320. Once the next Update loads the new page
                // into the main slots, the tween back to the start slides it into place.
                transform.localPosition = new Vector3(transform.localPosition.x + _offset, _startPos.y, _startPos.z);
                OnNextArrow();
            }
        }

        if (_direction == FingerGestures.SwipeDirection.Right) // Scroll to the left
        {
            // On the first page a right swipe is cancelled, just as a left swipe is on the last
            // page, and the grid only snaps back.
            if (_page == 0)
            {
                _direction = FingerGestures.SwipeDirection.None;
            }
            else
            {
                transform.localPosition = new Vector3(transform.localPosition.x - _offset, _startPos.y, _startPos.z);
                OnPrevArrow();
            }
        }

        // Every drag end, even without a page change, tweens the grid back to its start over 0.5
        // s. scrolling stays true until iTween calls OnMoveComplete by name.
        var dic = new Hashtable();
        dic.Add("position", _startPos);
        dic.Add("isLocal", true);
        dic.Add("time", 0.5);
        dic.Add("easetype", "easeOutQuad");
        dic.Add("oncomplete", "OnMoveComplete");

        iTween.MoveTo(gameObject, dic);
        scrolling = true;
    }

    void OnMoveComplete()
    {
        scrolling = false;
    }

    protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        SwipeElement tapped = PickElement(fingerPos);

        // Taps do not check _top or scrolling. Requiring the element to sit under this grid's
        // transform keeps each grid to its own slots, and elements with buttonEnabled false ignore
        // taps.
        if (tapped != null && tapped.buttonEnabled && tapped.transform.IsChildOf(transform))
        {
            tapped.OnTapped();
        }
    }

    private SwipeElement PickElement(Vector2 screenPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity);

        int i = 0;
        SwipeElement hitElem = null;
        // The z threshold starts at 0, so only hits with negative world z are considered, and the
        // hit with the lowest z wins; for example, -5 beats -2.
        Vector3 highestPos = Vector3.zero;

        while (i < hits.Length)
        {
            RaycastHit hit = hits[i];
            var testPos = hit.collider.transform.position;

            if (testPos.z < highestPos.z)
            {
                // If the lowest-z collider has no SwipeElement, the result is null, even when
                // another hit has one.
                hitElem = hit.collider.GetComponent<SwipeElement>();
                highestPos = testPos;
            }

            ++i;
        }

        return hitElem;
    }
}
