/// <summary>
/// Built from every reply; nothing reads it beyond the RawData it keeps.
/// </summary>
public class ServiceRequestData : ServiceData
{
	public ServiceRequestData (JSONObject json) : base (json)
	{
	}
}
