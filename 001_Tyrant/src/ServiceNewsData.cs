/*
 * Parses a news item: its id, date, title, picture and text, all read as fields, with 0 or an
 * empty string as the defaults passed in.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceNewsData : ServiceData
{
	public ServiceNewsData()
	{
	}
	
	public ServiceNewsData(JSONObject json)
	{
		Map(json);
	}
	
	public int ID { get; set; }
	public string Date { get; set; }
	public string Title { get; set; }
	public string Picture { get; set; }
	public string Text { get; set; }
	
	public override void Map (JSONObject json)
	{
		base.Map(json);
		
		ID = JSONUtils.ToJSONInt(json, "id", 0);
		Date = JSONUtils.ToJSONString(json, "date", string.Empty);
		Title = JSONUtils.ToJSONString(json, "title", string.Empty);
		Picture = JSONUtils.ToJSONString(json, "picture", string.Empty);
		Text = JSONUtils.ToJSONString(json, "text", string.Empty);
	}
	
	public override string ToString ()
	{
		// The debug text uses the label "NewsUpdate" and leaves out the ID.
		return string.Format ("[NewsUpdate: Date={0}, Title={1}, Picture={2}, Text={3}]", Date, Title, Picture, Text);
	}
}
