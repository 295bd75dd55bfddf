/*
 * Maps one purchasable product from JSON. The JSON constructor calls Map, which runs the base
 * mapping and then reads each key, passing a fallback of 0 or the empty string.
 */
using Tyrant.Utils;

/// <summary>
/// One app-store product of "identifiers" and the war bonds it gives.
/// </summary>
public class ServicePurchaseIdentifierData : ServiceData
{
	public ServicePurchaseIdentifierData ()
	{
	}
	
	public ServicePurchaseIdentifierData (JSONObject json)
	{
		Map (json);
	}

	public string Identifier { get; set; }
	public int Warbonds { get; set; }
	public string Icon { get; set; }
	public string Discount { get; set; }
	public string SpecialIcon { get; set; }
	public string WebPicture { get; set; }
	/// <summary>
	/// Read as an int rather than a bool, with 0 passed as its fallback.
	/// </summary>
	public int Hidden { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		Identifier = JSONUtils.ToJSONString (json, "identifier", string.Empty);
		Warbonds = JSONUtils.ToJSONInt (json, "warbonds", 0);
		Icon = JSONUtils.ToJSONString (json, "icon", string.Empty);
		Discount = JSONUtils.ToJSONString (json, "discount", string.Empty);
		SpecialIcon = JSONUtils.ToJSONString (json, "special_icon", string.Empty);
		WebPicture = JSONUtils.ToJSONString (json, "web_picture", string.Empty);
		Hidden = JSONUtils.ToJSONInt (json, "hidden", 0);
	}
}
