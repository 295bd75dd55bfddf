/*
 * Maps one promo item from JSON. The JSON constructor calls Map, which runs the base mapping first
 * and then reads each field under its snake_case key, passing a fallback of 0, false or the empty
 * string. Cost is derived only after both prices and the flag have been read. The nested gacha
 * object is mapped only when the key is present.
 */
using Tyrant.Utils;

/// <summary>
/// One item of "store_promos". Cost is the price in the currency the item is bought with.
/// </summary>
public class ServicePromoItemData : ServiceData
{
	/// <summary>
	/// This constructor maps nothing, so the properties keep C# defaults, and the strings are null
	/// rather than empty.
	/// </summary>
	public ServicePromoItemData ()
	{
	}
	
	public ServicePromoItemData (JSONObject json)
	{
		Map (json);
	}

	public int ItemID { get; set; }
	public int ItemType { get; set; }
	public string Name { get; set; }
	public string Desc { get; set; }
	public string Picture { get; set; }
	public string AnimPicture { get; set; }
	public string WebPicture { get; set; }
	public string Bundle { get; set; }
	public string Discount { get; set; }
	public long EndTime { get; set; }
	public int GoldCost { get; set; }
	public int WarBondCost { get; set; }
	public int Cost { get; set; }
	public bool UsesWarBonds { get; set; }
	public bool IsCardSpecific { get; set; }
	public bool IsCardRarity { get; set; }
	public bool IsMiniPack { get; set; }
	public bool IsUpgrade { get; set; }
	// Null when the item is not a gacha box.
	public ServiceGachaData gachaData { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		ItemID = JSONUtils.ToJSONInt (json, "item_id", 0);
		ItemType = JSONUtils.ToJSONInt (json, "item_type", 0);
		Name = JSONUtils.ToJSONString (json, "name", string.Empty);
		Desc = JSONUtils.ToJSONString (json, "desc", string.Empty);
		Picture = JSONUtils.ToJSONString (json, "picture", string.Empty);
		AnimPicture = JSONUtils.ToJSONString (json, "anim_picture", string.Empty);
		WebPicture = JSONUtils.ToJSONString (json, "web_picture", string.Empty);
		Bundle = JSONUtils.ToJSONString (json, "bundle", string.Empty);
		Discount = JSONUtils.ToJSONString (json, "discount", string.Empty);
		EndTime = JSONUtils.ToJSONLong (json, "end_time", 0);
		GoldCost = JSONUtils.ToJSONInt (json, "gold_cost", 0);
		// wb_cost, the key ServicePromoCardData and ServiceGachaData read.
		WarBondCost = JSONUtils.ToJSONInt (json, "wb_cost", 0);
		UsesWarBonds = JSONUtils.ToJSONBool (json, "uses_war_bonds", false);
		// Picked after UsesWarBonds is read: with wb_cost 50, gold_cost 200 and uses_war_bonds
		// true, Cost is 50; with the flag false it is 200.
		Cost = UsesWarBonds ? WarBondCost : GoldCost;
		IsCardSpecific = JSONUtils.ToJSONBool (json, "is_card_specific", false);
		IsCardRarity = JSONUtils.ToJSONBool (json, "is_card_rarity", false);
		IsMiniPack = JSONUtils.ToJSONBool (json, "is_mini_pack", false);
		IsUpgrade = JSONUtils.ToJSONBool (json, "is_upgrade", false);
		gachaData = json.HasField ("gacha_data") ? new ServiceGachaData (json ["gacha_data"]) : null;
	}
}
