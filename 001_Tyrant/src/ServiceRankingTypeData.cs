using Tyrant.Utils;

/// <summary>
/// One column of a ranking board: the key rows use for it, its title and icon, and whether the
/// board can be sorted by it.
/// </summary>
public class ServiceRankingTypeData : ServiceData
{
	public ServiceRankingTypeData ()
	{
	}
	
	public ServiceRankingTypeData (JSONObject json)
	{
		Map (json);
	}

	public string ColKey { get; set; }
	public string Name { get; set; }
	public string Icon { get; set; }
	public bool Unsortable { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		ColKey = JSONUtils.ToJSONString (json, "col_key", string.Empty);
		Name = JSONUtils.ToJSONString (json, "name", string.Empty);
		Icon = JSONUtils.ToJSONString (json, "icon", string.Empty);
		Unsortable = JSONUtils.ToJSONBool (json, "unsortable", false);
	}
}
