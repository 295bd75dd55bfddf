/*
 * Holds a promotional card offer, reading the card id from "card_id" and the cost from "wb_cost",
 * each with 0 as the default.
 */
using Tyrant.Utils;

public class ServicePromoCardData : ServiceData
{
	public ServicePromoCardData ()
	{
	}
	
	public ServicePromoCardData (JSONObject json)
	{
		Map (json);
	}

	public int CardID { get; set; }
	public int Cost { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		CardID = JSONUtils.ToJSONInt (json, "card_id", 0);
		Cost = JSONUtils.ToJSONInt (json, "wb_cost", 0);
	}
}
