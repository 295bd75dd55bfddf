/*
 * Fills a store upgrade's typed properties from a server JSON object; Map reads each key through
 * JSONUtils, so a missing or null key leaves 0 or false.
 */
using Tyrant.Utils;

/// <summary>
/// One store upgrade, such as a deck slot, in one currency.
/// </summary>
public class ServiceUpgradeData : ServiceData
{
	public ServiceUpgradeData ()
	{
	}
	
	public ServiceUpgradeData (JSONObject json)
	{
		Map (json);
	}

	public int UpgradeID { get; set; }
	public int GoldCost { get; set; }
	public int WarBondCost { get; set; }
	public bool CanPurchase { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		UpgradeID = JSONUtils.ToJSONInt (json, "upgrade_id", 0);
		GoldCost = JSONUtils.ToJSONInt (json, "gold_cost", 0);
		WarBondCost = JSONUtils.ToJSONInt (json, "wb_cost", 0);
		// A flag sent as a number reads true only above 0.
		CanPurchase = JSONUtils.ToJSONBool (json, "can_purchase", false);
	}
}
