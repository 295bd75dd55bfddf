/*
 * Shows a list of DataObject entries one page at a time in a gridRows by gridCols block of
 * GridElement slots, with optional arrows to move between pages. Data changes and page moves only
 * set _dirty. Update then refills the slots and arrows at most once per frame, so several AddData
 * calls in one frame cost a single refresh. Start creates the data list and the slots only if they
 * are still null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/UI/PagedGrid")]
public class PagedGrid : MonoBehaviour
{
    public GridElement gridElement;

    public tk2dButton prevArrow;
    public tk2dButton nextArrow;
    public tk2dButton beginArrow;
    public tk2dButton endArrow;

    public int gridRows = 4;
    public int gridCols = 4;
    public int cellWidth = 100;
    public int cellHeight = 100;

    protected List<GridElement> _elements;
    protected List<DataObject> _dataSource;
    protected int _page;
    protected int _maxPage;
    protected bool _dirty;

    protected virtual void Start()
    {
        if (_dataSource == null)
        {
            _dataSource = new List<DataObject>();
            _page = 0;
            _maxPage = 0;
        }

        if (_elements == null)
        {
            _elements = new List<GridElement>();
            CreateGridSlots();   
        }

        UpdateArrows();
    }

    protected virtual void Update()
    {
        if (!_dirty)
        {
            return;
        }

        _dirty = false;

        UpdateElements();
        UpdateArrows();
    }

    public void ForceUpdate()
    {
        _dirty = true;
    }

    protected virtual void CreateGridSlots()
    {
        // Without a template no slots are made, and the grid shows nothing.
        if (gridElement == null)
        {
            return;
        }

        for (int row = 0; row < gridRows; row++)
        {
            for (int col = 0; col < gridCols; col++)
            {
                GridElement tempSlot;

                //0,0 already exists so use it instead of instantiating new
                if (row == 0 && col == 0)
                {
                    tempSlot = gridElement;
                }
                else
                {
                    tempSlot = Instantiate(gridElement) as GridElement;
                }

                tempSlot.transform.parent = transform;
                // Columns run to the right and rows run down (negative y). With 100 by 100 cells,
                // row 1, column 2 sits at (200, -100).
                tempSlot.transform.localPosition = new Vector3(cellWidth * col, cellHeight * -row, 0).ToWholeVector();
                tempSlot.transform.localScale = Vector3.one;
                // Slots stay hidden until UpdateElements gives them data.
                tempSlot.gameObject.SetActive(false);

                _elements.Add(tempSlot);
            }
        }
    }

    public void AddData(DataObject data)
    {
        _dataSource.Add(data);
        _dirty = true;
    }

    public void EmptyData()
    {
        _dataSource = new List<DataObject>();
        _dirty = true;
    }

    protected virtual void UpdateElements()
    {
        // Integer division of (count minus one) by the page size gives the last page index. With 4
        // by 4 slots, 16 items give 0 and 17 give 1. 0 items give -1/16, which truncates to 0.
        _maxPage = (_dataSource.Count - 1) / (gridRows * gridCols);

        // Slots are filled in order from the page's first index. On page 1 of 17 items only the
        // first slot shows (index 16) and the other 15 are hidden.
        int curDexNum = _page * (gridRows * gridCols);

        foreach (var elem in _elements)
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

    protected virtual void UpdateArrows()
    {
        if (prevArrow != null)
        {
            // Arrow visibility uses _maxPage from the last UpdateElements. Before the first
            // refresh that value is 0, so all arrows are hidden.
            prevArrow.gameObject.SetActive(_page > 0);
        }

        if (beginArrow != null)
        {
            beginArrow.gameObject.SetActive(_page > 0);
        }

        if (nextArrow != null)
        {
            nextArrow.gameObject.SetActive(_page < _maxPage);
        }

        if (endArrow != null)
        {
            endArrow.gameObject.SetActive(_page < _maxPage);
        }
    }

    public void OnPrevArrow()
    {
        // Clamping keeps the page within 0.._maxPage, so pressing next on the last page leaves the
        // page unchanged.
        _page = Mathf.Clamp(_page - 1, 0, _maxPage);
        _dirty = true;
    }

    public void OnNextArrow()
    {
        _page = Mathf.Clamp(_page + 1, 0, _maxPage);
        _dirty = true;
    }

    public void OnBeginArrow()
    {
        _page = 0;
        _dirty = true;
    }

    public void OnEndArrow()
    {
        _page = _maxPage;
        _dirty = true;
    }
}
