/*
 * Holds a card ID and premium cost, both kept as strings.
 */
using Tyrant.Utils;

public class ServiceCardForSaleData : ServiceData
{
	public string CardID { get; set; }
	public string PremiumCost { get; set; }

	// Dummy constructor
	public ServiceCardForSaleData(){}
}
