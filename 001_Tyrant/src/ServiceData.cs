using Tyrant.Utils;

public class ServiceData : DataObject {

	#region Constructors

	public ServiceData() { }

	public ServiceData(JSONObject json)
	{
		Map (json);
	}
	#endregion
	

	public string RawData { get; set; }
	
	/// <summary>
	/// Maps the data from the JSON object.
	/// </summary>
	/// <param name="json">Json.</param>
	public virtual void Map (JSONObject json)
	{
		// Keeps the serialized payload in RawData. A null json leaves RawData unchanged.
		if (json != null) {
			RawData = json.ToString ();
		}
	}
}
