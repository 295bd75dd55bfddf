/*
 * Parses one guild activity entry and renders it as display text. Map reads the type, time and
 * activity id. It also parses the "data" field, a string that itself holds JSON, into messageData.
 * getMessage then pulls named fields from messageData according to the type.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceGuildMessageData : ServiceData
{
	private const int MESSAGE_TYPE_JOINED = 1;
	private const int MESSAGE_TYPE_KICKED = 2;
	private const int MESSAGE_TYPE_LEFT = 3;
	private const int MESSAGE_TYPE_NEW_LEADER = 4;
	private const int MESSAGE_TYPE_CHAT = 5;
	
	public ServiceGuildMessageData() : base() {}
	
	public int type { get; private set; }
	public JSONObject messageData { get; private set; }
	public long time { get; private set; }
	public long activity_id { get; set; }
	
	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		type = JSONUtils.ToJSONInt(json, "type", 0);
		
		string data = JSONUtils.ToJSONString(json, "data", string.Empty);
		
		messageData = new JSONObject(data);
		
		time = JSONUtils.ToJSONLong(json, "time", 0);
		activity_id = JSONUtils.ToJSONLong(json, "activity_id", 0);
	}
	
	/// <summary>
	/// Passes null as the default, so a missing field yields null; string concatenation in
	/// getMessage turns that null into empty text.
	/// </summary>
	public string getMessageField(string field)
	{
		return JSONUtils.ToJSONString(messageData, field, null);
	}
	
	/// <summary>
	/// A type outside the five constants returns an empty string. For a chat entry (type 5) with
	/// data {"name":"A","message":"hi"}, the result is "A: hi".
	/// </summary>
	public string getMessage()
	{
		string message = string.Empty;
		string color = null;
		
		switch (type) 
		{
			case MESSAGE_TYPE_CHAT:
				message = string.Empty + getMessageField("name") + ": " + getMessageField("message");
				break;
				
			case MESSAGE_TYPE_JOINED:
				message = string.Empty + getMessageField("name") + " has joined the guild.";
				color = "grey";
				break;
				
			case MESSAGE_TYPE_KICKED:
				message = string.Empty + getMessageField("kicker_name") + " has kicked " + getMessageField("name") + " out of the guild.";
				color = "grey";
				break;
			
			case MESSAGE_TYPE_LEFT:
				message = string.Empty + getMessageField("name") + " has left the guild.";
				color = "grey";
				break;
				
			case MESSAGE_TYPE_NEW_LEADER:
				message = string.Empty + getMessageField("name") + " is now the Guild Leader.";
				color = "lime";
				break;
			
		}
		
		return message;
	}
}
