/// <summary>
/// A timestamped client event that serializes itself as compact JSON with the keys t and type,
/// adding item only when the item ID is non-zero; isOpen is stored, but toJSON does not write it.
/// </summary>
public class ClientAnalyticsEvent
{
	
	private long eventTime;
	private string eventType;
	private bool isOpen;
	private int itemID;
	
	
	public ClientAnalyticsEvent (long eventTime, string eventType, bool isOpen = true)
	{
		this.eventTime = eventTime;
		this.eventType = eventType;
		this.isOpen = isOpen;
		this.itemID = 0;
	}
	
	public void setItemID(int itemID) {
		this.itemID = itemID;
	}
	
	public string toJSON() {
		string value = "{";
		
		value += "\"t\":" + eventTime;
		value += ",\"type\":\"" + eventType + "\"";
		if (itemID != 0) {
			value += ",\"item\":" + itemID;
		}
		value += "}";
		
		return value;
	}
}
