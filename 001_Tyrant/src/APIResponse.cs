/*
 * Parses a general service reply into optional user, guild, guild list, invite, news and recruit
 * data. Single objects go through mapField, lists through JSONUtils, and a present max_energy is
 * pushed straight into the player manager while parsing.
 */
using System.Collections.Generic;
using Tyrant;
using Tyrant.Utils;

using UnityEngine;

public class APIResponse : GameServiceResponse
{
    public APIResponse()
    {
    }
	
	public APIResponse(JSONObject json) : base(json)
	{
        // mapField yields null when the key is absent, so callers must null-check userData and
        // myGuildData.
        userData = mapField<ServiceUserData>(json, "user_data");
        myGuildData = mapField<ServiceGuildData>(json, "faction");

        if (json.HasField("factions"))
        {
            guildList = JSONUtils.ToJSONList<ServiceGuildData>(json, "factions");
        }

        if (json.HasField("faction_invites"))
        {
            guildInvites = JSONUtils.ToJSONList<ServiceGuildData>(json, "faction_invites");
        }

        if (json.HasField("faction_news"))
        {
            guildMessages = JSONUtils.ToJSONList<ServiceGuildMessageData>(json, "faction_news");
        }

        if (json.HasField("max_energy"))
        {
            // Only a present max_energy reaches UpdateMaxEnergy; when it is absent, MaxEnergy
            // stays 0 and the player's value is left untouched.
            MaxEnergy = JSONUtils.ToJSONInt(json, "max_energy", 0);

            Managers.Player.UpdateMaxEnergy(MaxEnergy);
        }

        if (json.HasField("active_war_event"))
        {
        }

        if (json.HasField("faction_war_event_info"))
        {
        }

        if (json.HasField("faction_war"))
        {
        }

        recruitsList = JSONUtils.ToJSONList<ServiceGuildMemberData>(json, "user_lfg");
	}

    public ServiceUserData userData { get; set; }
    public ServiceGuildData myGuildData { get; set; }
    public List<ServiceGuildData> guildList { get; set; }
    public List<ServiceGuildData> guildInvites { get; set; }
    public List<ServiceGuildMemberData> recruitsList { get; set; }
    public List<ServiceGuildMessageData> guildMessages { get; set; }
    public int MaxEnergy { get; set; }

    /// <summary>
    /// Builds a fresh T through its parameterless constructor and lets T.Map fill it from the named
    /// field.
    /// </summary>
    private T mapField<T>(JSONObject json, string field) where T : ServiceData, new()
    {
        if (json.HasField(field))
        {
            var fieldValue = new T();

            fieldValue.Map(json.GetField(field));

            return fieldValue;
        }

        return null;
    }
}
