using UnityEngine;

/// <summary>
/// Sits on a sortable header cell of a Table, whose button sends "onItemTapped" here: a button
/// passes nothing with its message, so this is what tells the table which header was tapped.
/// </summary>
public class TableHeaderCell : MonoBehaviour {
    public Table            table;
    public TableCellData    cell;

    public void onItemTapped() {
        table.SortTapped(cell);
    }
}
