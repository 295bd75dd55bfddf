/*
 * Parses a guild summary, taking the guild id from "faction_id". There is no JSON constructor, so
 * callers construct the object and then call Map. Most properties have private setters and change
 * only through Map; recruitmentStatus and minRating can also be set directly. maxMembers falls
 * back to 50. Members, parsed as ServiceGuildMemberData, and the message are assigned only when
 * their fields exist; otherwise they keep their previous value, which is null on a new object.
 */
using System.Collections.Generic;
using Tyrant.Utils;
using UnityEngine;

public class ServiceGuildData : ServiceData {
	public string guild_id { get; private set; }
	public string name { get; private set; }
	public string leader_id { get; private set; }
	public string leaderName { get; private set; }
	public int numMembers { get; private set; }
	public int maxMembers { get; private set; }
	public int rank { get; private set; }
	public int totalRating { get; private set; }
	
	public int recruitmentStatus { get; set; }
	public int minRating { get; set; }
	
	public List<ServiceGuildMemberData> members { get; private set; }
	
	public string message { get; private set; }

	public ServiceGuildData() : base() {}
	
	public override void Map(JSONObject json) {
		base.Map(json);
		
		guild_id = JSONUtils.ToJSONString(json, "faction_id", string.Empty);
		name = JSONUtils.ToJSONString(json, "name", string.Empty);
		leader_id = JSONUtils.ToJSONString(json, "leader_id", string.Empty);
		leaderName = JSONUtils.ToJSONString(json, "leader_name", string.Empty);
		numMembers = JSONUtils.ToJSONInt(json, "num_members", 0);
		maxMembers = JSONUtils.ToJSONInt(json, "max_members", 50);
		recruitmentStatus = JSONUtils.ToJSONInt(json, "recruitment_status", 0);
		minRating = JSONUtils.ToJSONInt(json, "min_rating", 0);
		rank = JSONUtils.ToJSONInt(json, "rank", 0);
		totalRating = JSONUtils.ToJSONInt(json, "total_rating", 0);
		
		if (json.HasField("members")) {
			members = JSONUtils.ToJSONList<ServiceGuildMemberData>(json, "members");
		}
		
		if (json.HasField("message")) {
			message = JSONUtils.ToJSONString(json, "message", string.Empty);
		}
	}
}
