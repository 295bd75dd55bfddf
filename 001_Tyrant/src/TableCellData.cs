/// <summary>
/// One cell of a table row. Every cell also carries its column's header: the table titles its
/// columns from the first row's cells.
/// </summary>
public class TableCellData {
    public int      MaxChars;
    public string   CellValue;
    public string   ColumnName;
    public string   Icon;
    public bool     Sortable;
    public string   RankType;
    public bool     ActiveSort;
    public string   BoardID;
}
