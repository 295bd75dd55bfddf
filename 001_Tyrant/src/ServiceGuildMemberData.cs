/*
 * Parses one guild member: the guild id (taken from "faction_id"), user id, name, level, rating
 * and commander. Map is the only way to fill these privately set properties, and commander_id
 * falls back to 1000 when the default applies.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceGuildMemberData : ServiceData
{
	public string guild_id { get; private set; }
	public string user_id { get; private set; }
	public string name { get; private set; }
	public int level { get; private set; }
	public int rating { get; private set; }
	public int commander_id { get; private set; }

	public string message { get; private set; }

	public ServiceGuildMemberData() : base() {}
	
	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		guild_id = JSONUtils.ToJSONString(json, "faction_id", string.Empty);
		user_id = JSONUtils.ToJSONString(json, "user_id", string.Empty);
		name = JSONUtils.ToJSONString(json, "name", string.Empty);
		level = JSONUtils.ToJSONInt(json, "level", 0);
		rating = JSONUtils.ToJSONInt(json, "rating", 0);
		commander_id = JSONUtils.ToJSONInt(json, "commander_id", 1000);
	}
}
