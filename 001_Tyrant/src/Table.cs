using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Paged table of text cells built from _dataSource. Row 0 holds the column headers, taken from
/// the first data row's cells; the rows below show one page of RowsPerPage data rows. Pages are
/// numbered from 1. Tapping a sortable header broadcasts "RANKINGS_SORT_SELECTED" with the cell's
/// board and rank type.
/// </summary>
[AddComponentMenu("Tyrant/UI/Table")]
public class Table : MonoBehaviour {
    public int              RowsPerPage = 10;
    public float            RowHeight = 30;
    public float            ColumnWidth = 120;
    public tk2dSprite       GridLine;
    public SpinningGears    WaitingGears;
    public tk2dButton       PrevPageButton;
    public tk2dButton       NextPageButton;

    protected List<TableRowData>    _dataSource;
    // One slot per shown row, header first; each holds that row's cells, created on first use.
    protected List<tk2dTextMesh>[]  _rows;
    protected int                   _pageIndex = 1;

    private bool _gridLinesCreated;

    private int PageCount {
        get { return Mathf.Max(1, (_dataSource.Count + RowsPerPage - 1) / RowsPerPage); }
    }

//  virtual
    protected virtual void Awake() {
        _dataSource = new List<TableRowData>();
        _rows = new List<tk2dTextMesh>[RowsPerPage + 1];
    }


    protected virtual void Start() {
        RefreshPageButtons();
    }


    protected virtual void Update() {
    }


    protected virtual void OnDestroy() {
    }


    /// <summary>
    /// Redraws the current page, moved back to the last page when the data has shrunk.
    /// </summary>
    public virtual void Refresh() {
        _pageIndex = Mathf.Clamp(_pageIndex, 1, PageCount);
        DisplayDataForPage(_pageIndex);
        RefreshPageButtons();
    }


    /// <summary>
    /// Draws one vertical line left of every column but the first, copied from GridLine.
    /// </summary>
    protected virtual void CreateVerticalGridLines() {
        if(GridLine == null) { return; }
        for(int colIndex = 1; colIndex < _dataSource[0].CellData.Count; colIndex++) {
            tk2dSprite line = (tk2dSprite)Instantiate(GridLine);
            line.transform.parent = transform;
            line.transform.localPosition = new Vector3(colIndex * ColumnWidth, 0, 0);
        }
    }


    /// <summary>
    /// Called once for each data cell when it is created; rowIndex is the zero-based index of its
    /// row in _dataSource.
    /// </summary>
    protected virtual void CreateColumnDecorator(int colIndex, int rowIndex, tk2dTextMesh col, float rowMiddle) {
    }


    /// <summary>
    /// Called for a data cell reused for another row.
    /// </summary>
    protected virtual void RefreshColumnDecorator(int colIndex, int rowIndex, tk2dTextMesh col) {
    }


    protected void DisplayDataForPage(int page) {
        if(!_gridLinesCreated && _dataSource.Count > 0) {
            _gridLinesCreated = true;
            CreateVerticalGridLines();
        }

        DisplayRow(0, _dataSource.Count > 0 ? _dataSource[0].CellData : null, -1);

        int firstIndex = (page - 1) * RowsPerPage;
        for(int slot = 1; slot < _rows.Length; slot++) {
            int rowIndex = firstIndex + slot - 1;
            DisplayRow(slot, rowIndex < _dataSource.Count ? _dataSource[rowIndex].CellData : null, rowIndex);
        }
    }


    protected void RefreshPageButtons() {
        if(PrevPageButton != null) {
            PrevPageButton.gameObject.SetActive(_pageIndex > 1);
        }
        if(NextPageButton != null) {
            NextPageButton.gameObject.SetActive(_pageIndex < PageCount);
        }
    }


    public void PrevPageTapped() {
        if(_pageIndex <= 1) { return; }
        _pageIndex--;
        DisplayDataForPage(_pageIndex);
        RefreshPageButtons();
    }


    public void NextPageTapped() {
        if(_pageIndex >= PageCount) { return; }
        _pageIndex++;
        DisplayDataForPage(_pageIndex);
        RefreshPageButtons();
    }


    /// <summary>
    /// Sent by a header cell's button.
    /// </summary>
    public void SortTapped(TableCellData cell) {
        if(!cell.Sortable) { return; }
        Messenger<string, string>.Broadcast("RANKINGS_SORT_SELECTED", cell.BoardID, cell.RankType);
    }


    /// <summary>
    /// Shows the cells in the row slot, creating the cells it lacks and hiding the ones left over.
    /// A null list hides the whole row.
    /// </summary>
    private void DisplayRow(int slot, List<TableCellData> cells, int rowIndex) {
        if(_rows[slot] == null) {
            _rows[slot] = new List<tk2dTextMesh>();
        }
        List<tk2dTextMesh> row = _rows[slot];
        int cellCount = cells != null ? cells.Count : 0;

        for(int colIndex = 0; colIndex < Mathf.Max(cellCount, row.Count); colIndex++) {
            if(colIndex >= cellCount) {
                row[colIndex].gameObject.SetActive(false);
                continue;
            }

            TableCellData cell = cells[colIndex];
            bool created = colIndex >= row.Count;
            if(created) {
                row.Add(CreateCell(slot, colIndex));
            }
            tk2dTextMesh col = row[colIndex];
            col.gameObject.SetActive(true);
            col.text = CutToMaxChars(slot == 0 ? cell.ColumnName : cell.CellValue, cell.MaxChars);
            col.Commit();

            if(slot == 0) {
                RefreshHeader(col, cell);
            } else if(created) {
                CreateColumnDecorator(colIndex, rowIndex, col, RowHeight / 2);
            } else {
                RefreshColumnDecorator(colIndex, rowIndex, col);
            }
        }
    }


    private tk2dTextMesh CreateCell(int slot, int colIndex) {
        GameObject cell = new GameObject("Cell " + slot + "," + colIndex);
        cell.transform.parent = transform;
        cell.transform.localPosition = new Vector3(colIndex * ColumnWidth, -slot * RowHeight, 0);
        return cell.AddComponent<tk2dTextMesh>();
    }


    /// <summary>
    /// The active sort column is shown green. A sortable header gets a button whose tap reaches
    /// SortTapped with the header's current cell.
    /// </summary>
    private void RefreshHeader(tk2dTextMesh col, TableCellData cell) {
        col.color = cell.ActiveSort ? Color.green : Color.white;

        TableHeaderCell header = col.GetComponent<TableHeaderCell>();
        if(header == null && cell.Sortable) {
            header = col.gameObject.AddComponent<TableHeaderCell>();
            header.table = this;

            tk2dButton button = col.gameObject.AddComponent<tk2dButton>();
            button.viewCamera = Camera.main;
            button.buttonDownSprite = string.Empty;
            button.buttonUpSprite = string.Empty;
            button.buttonPressedSprite = string.Empty;
            button.targetScale = 1;
            button.targetObject = col.gameObject;
            button.messageName = "onItemTapped";
        }
        if(header != null) {
            header.cell = cell;
        }
    }


    private static string CutToMaxChars(string text, int maxChars) {
        if(text == null || maxChars <= 0 || text.Length <= maxChars) {
            return text;
        }
        return text.Substring(0, maxChars);
    }
}
