using Tyrant.Utils;

/// <summary>
/// One pack of "store_packs". A pack with a gold cost is bought with gold, otherwise with war
/// bonds.
/// </summary>
public class ServiceStorePackData : ServiceData
{
	public ServiceStorePackData ()
	{
	}
	
	public ServiceStorePackData (JSONObject json)
	{
		Map (json);
	}

	public int PackID { get; set; }
	public string Name { get; set; }
	public string Desc { get; set; }
	public string Picture { get; set; }
	public int GoldCost { get; set; }
	public int WarBondCost { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		PackID = JSONUtils.ToJSONInt (json, "pack_id", 0);
		Name = JSONUtils.ToJSONString (json, "name", string.Empty);
		Desc = JSONUtils.ToJSONString (json, "desc", string.Empty);
		Picture = JSONUtils.ToJSONString (json, "picture", string.Empty);
		GoldCost = JSONUtils.ToJSONInt (json, "gold_cost", 0);
		WarBondCost = JSONUtils.ToJSONInt (json, "wb_cost", 0);
	}
}
