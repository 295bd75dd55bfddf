/*
 * Holds one owned card: its ID, count owned and flags.
 */
using Tyrant.Utils;

public class ServiceCardData : ServiceData
{
	public int CardID { get; set; }
	public int Quantity { get; set; }
	public int NumUsed { get; set; }
	public bool IsNew { get; set; }

	/// <summary>
	/// IDs 1000 to 1999 count as commanders: 1500 is one, 2000 is not.
	/// </summary>
	public bool IsCommander { get{ return CardID >= 1000 && CardID < 2000; } }

	// Dummy Constructor
	public ServiceCardData(){}
	/// <summary>
	/// CardID is set after Map, from the caller's key rather than the JSON body.
	/// </summary>
	public ServiceCardData(int cardID, JSONObject json ) { Map( json ); CardID = cardID; }

	public override void Map( JSONObject json )
	{
		base.Map( json );

		Quantity = JSONUtils.ToJSONInt(json, "num_owned", 0 );
	}
}
