/*
 * Holds one war bond store product: its product ID, the number of war bonds it grants, its cost as
 * text, and its display fields.
 */
using UnityEngine;

using Tyrant.Utils;


public class WarBondData : DataObject
{
	
	public string ProductID {get; set;}
    public int WarBondAmount {get; set;}
    public string WarBondCost {get; set;}
    public string WarBondIcon { get; set; }
    public int Hidden { get; set; }
    public string Discount { get; set; }
    public string SpecialIcon { get; set; }
    public string WebPicture { get; set; }
}
