/*
 * Holds market listings; it has no Map override or JSON constructor, so every property must be set
 * by assignment.
 */
using System.Collections.Generic;

public class ServiceMarketData : ServiceData
{
	public ServiceMarketData() {}
	
	public string EliteCost { get; set; }
	public string EliteCard { get; set; }
	public string EliteBonus { get; set; }
	public List<ServiceCardForSaleData> CardsForSale { get; set; }
	public string CardsForSaleStartTime { get; set; }
	public List<ServiceCardForSaleData> PromoCards { get; set; }
	public string UserUpgrades { get; set; }
}
