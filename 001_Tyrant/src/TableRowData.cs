using System.Collections.Generic;

/// <summary>
/// One row of a table, its cells in column order.
/// </summary>
public class TableRowData {
    public List<TableCellData> CellData = new List<TableCellData>();

    public bool ContainsCellValue(string value) {
        foreach(TableCellData cell in CellData) {
            if(cell.CellValue == value) {
                return true;
            }
        }
        return false;
    }
}
