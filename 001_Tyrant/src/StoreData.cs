/*
 * Describes one store grid entry: display texts, the cost and its icon, images, timing, discount,
 * bundle, and the pack or promo ID that a tap acts on.
 */
using Tyrant.Utils;

public class StoreData : DataObject {
	
	public string ProductID { get; set; }
	public string ItemTitle { get; set; }
	public string Cost { get; set; }
	public string CostIcon { get; set; }
	public string ItemImage { get; set; }
	public string WebImage { get; set; }
	public string AnimImage { get; set; }
	public long EndTime { get; set; }
	public string DiscountString { get; set; }
	public string Bundle { get; set; }
	
	public string SpecialIcon { get; set; }
	
	public bool IsWarBondPackage { get; set; }
	/// <summary>
	/// The controller leaves both IDs at 0 for the war bond entry.
	/// </summary>
	public int PromoID { get; set; }
	public int PackID { get; set; }
	
}
