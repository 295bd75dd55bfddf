/*
 * Maps the store banner from JSON. It runs the base mapping first and then reads each key, passing
 * a fallback of 0 or the empty string.
 */
using Tyrant.Utils;

/// <summary>
/// The "store_banner". A positive PackID or PromoID names what a tap buys.
/// </summary>
public class ServiceStoreBannerData : ServiceData
{
	public ServiceStoreBannerData ()
	{
	}
	
	public ServiceStoreBannerData (JSONObject json)
	{
		Map (json);
	}

	public string Name { get; set; }
	public string Picture { get; set; }
	public string Discount { get; set; }
	public long EndTime { get; set; }
	public int PackID { get; set; }
	public int PromoID { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		Name = JSONUtils.ToJSONString (json, "name", string.Empty);
		Picture = JSONUtils.ToJSONString (json, "picture", string.Empty);
		Discount = JSONUtils.ToJSONString (json, "discount", string.Empty);
		EndTime = JSONUtils.ToJSONLong (json, "end_time", 0);
		// Both ids fall back to 0, which the positive test in the summary treats as nothing to
		// buy.
		PackID = JSONUtils.ToJSONInt (json, "pack_id", 0);
		PromoID = JSONUtils.ToJSONInt (json, "promo_id", 0);
	}
}
