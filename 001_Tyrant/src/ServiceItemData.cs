using UnityEngine;
using Tyrant.Utils;

public class ServiceItemData : ServiceData
{
	public ServiceItemData()
	{
	}
	
	public ServiceItemData(int itemID, JSONObject json)
	{
		// itemID comes from the caller, not from the payload. quantity is read from the number
		// field.
		this.itemID = itemID;
		Map (json);
	}
	
	public int itemID { get; set; }
	public int quantity { get; set; }
	
	/// <summary>
	/// Maps the data from the JSON object.
	/// </summary>
	/// <param name="json">Json.</param>
	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		quantity = JSONUtils.ToJSONInt (json, "number", 0);
	}
}
