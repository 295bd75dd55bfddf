/*
 * Keeps the client's copy of guild state. Each public action starts a service coroutine, and its
 * reply is routed back into onGuildUpdated, onLeaveGuild, onCreateGuild or onUpdateGuildNews.
 * Those handlers store whichever lists the reply carries and broadcast a matching Messenger event
 * for listeners. Startup also subscribes to INITIAL_DATA_UPDATED and replays the current
 * initialization response at once, so guild data in init or update payloads is applied the same
 * way. Chat grows incrementally: last_activity_id holds the newest message kept and is sent with
 * updateGuild and sendFactionChat.
 */
using UnityEngine;
using System.Collections.Generic;

using PlayerAction = System.Action<Tyrant.Battle.Player>;

[AddComponentMenu("Tyrant/Managers/Guild Manager")]
public class GuildManager : GameManager
{
	#region properties

	public List<ServiceGuildData> topGuilds { get; private set; }
    public List<ServiceGuildMemberData> recruitsList { get; private set; }
    public ServiceGuildData myGuildData { get; set; }
    public List<ServiceGuildData> guildInvites { get; private set; }
    public List<ServiceGuildMessageData> guildMessages { get; private set; }

    /// <summary>
    /// Highest activity_id appended to guildMessages so far. Starting at 0, the first batch accepts
    /// any message with a positive id.
    /// </summary>
    private long last_activity_id = 0;

	/// <summary>
	/// A null record and a guild_id of "0" both count as not being in a guild.
	/// </summary>
	public bool IsInGuild { get { return this.myGuildData != null && this.myGuildData.guild_id != "0"; } }
	
	#endregion
	
	
	#region public methods

	public override void Startup()
	{
        Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

        // onGuildUpdated reads the response's fields without a null check, so
        // Managers.Initialization.LastResponse must already be set when Startup runs.
        OnInitialDataUpdated();

        _status = TManagerStatus.Started;
	}
	
	public override void Shutdown()
	{
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

        _status = TManagerStatus.Shutdown;
	}

	#endregion

    #region private methods

    private void OnInitialDataUpdated()
    {
        onGuildUpdated(Managers.Initialization.LastResponse);
    }

    #endregion

    #region protected methods

    public void createGuild(string name)
    {
        StartCoroutine(_service.createGuild(name, onCreateGuild));
    }

    public void leaveGuild()
    {
        StartCoroutine(_service.leaveGuild(onLeaveGuild));
    }

    public void setGuildMessage(string message)
    {
        StartCoroutine(_service.setGuildMessage(message, onGuildUpdated));
    }

    public void saveSettings(int recruitmentStatus, int minRating)
    {
        StartCoroutine(_service.setGuildSettings(recruitmentStatus, minRating, onGuildUpdated));
    }

    public void joinGuild(string guild_id)
    {
        StartCoroutine(_service.joinGuild(guild_id, onGuildUpdated));
    }
	
	public void acceptGuildInvite(string guild_id)
	{
        StartCoroutine(_service.acceptGuildInvite(guild_id, onGuildUpdated));
	}

    public void loadTopGuilds()
    {
        StartCoroutine(_service.loadTopGuilds(onGuildUpdated));
    }

    public void loadRecruitingGuilds()
    {
        StartCoroutine(_service.loadRecruitingGuilds(onGuildUpdated));
    }

    public void loadRecruits(string search = "")
    {
        StartCoroutine(_service.loadRecruits(search, onGuildUpdated));
    }

    public void invitePlayer(string user_id)
    {
        StartCoroutine(_service.invitePlayer(user_id, onGuildUpdated));
    }

    public void kickPlayer(string user_id)
    {
        StartCoroutine(_service.kickPlayer(user_id, onGuildUpdated));
    }

    public void promotePlayer(string user_id)
    {
        StartCoroutine(_service.promotePlayer(user_id, onGuildUpdated));
    }

    public void updateGuild()
    {
        // Sends the newest seen activity id with the request; the reply is merged through
        // onGuildUpdated, which passes chat on to onUpdateGuildNews.
        StartCoroutine(_service.updateGuild(this.last_activity_id, onGuildUpdated));
    }
    
    public void sendFactionChat(string message)
    {
        // The reply goes only to onUpdateGuildNews, so sending chat refreshes the message log but
        // none of the other guild lists.
        StartCoroutine(_service.sendFactionChat(message, this.last_activity_id, onUpdateGuildNews));
    }
    #endregion
    
    #region private methods
    
    public int PERMISSION_INVITE = 1;

    /// <summary>
    /// Returns true only when a guild record is loaded and the signed-in user's id equals its
    /// leader_id. With no record the answer is false.
    /// </summary>
    public bool hasPermission(int permission)
    {
        if(this.myGuildData == null){ return false; }
        
        if(Managers.Authentication.UserID == myGuildData.leader_id) { return true; }
        
        return false;
    }
    
    public void searchForGuild(string name)
    {
    }

    

    #endregion
    
    #region protected methods

    /// <summary>
    /// Each field is replaced only when the reply carries it. A reply holding just recruitsList
    /// leaves topGuilds, myGuildData and guildInvites untouched and fires only RECRUITS_UPDATED.
    /// Chat is merged afterwards, a non-empty result message is shown to the player, and any
    /// userData goes to the player manager.
    /// </summary>
    public void onGuildUpdated(APIResponse response)
    {
		Debug.Log ("Guild Updated");
        if (response.guildList != null)
        {
            // loadTopGuilds and loadRecruitingGuilds both land here, so whichever reply arrived
            // last owns topGuilds.
            this.topGuilds = response.guildList;
            Messenger.Broadcast("GUILD_LIST_UPDATED");
        }

        if (response.myGuildData != null)
        {
            this.myGuildData = response.myGuildData;
            Messenger.Broadcast("MY_GUILD_UPDATED");
        }

        if (response.recruitsList != null)
        {
            this.recruitsList = response.recruitsList;
            Messenger.Broadcast("RECRUITS_UPDATED");
        }

        if (response.guildInvites != null)
        {
            this.guildInvites = response.guildInvites;
            Messenger.Broadcast("GUILD_INVITES_UPDATED");
        }
        
        onUpdateGuildNews(response);

        if (response.Response.ResultMessage != null && response.Response.ResultMessage.Length > 0)
        {
            Managers.ScreenMgr.Say(string.Empty, response.Response.ResultMessage);
        }

        if (response.userData != null)
        {
            Managers.Player.UpdateUserData(response.userData);
        }
    }

    /// <summary>
    /// Appends only messages whose activity_id exceeds the last one kept, advancing
    /// last_activity_id as it goes, so overlapping replies never add a message twice. Example: with
    /// last_activity_id 5 and incoming ids 4, 6, 7, only 6 and 7 are added and the id ends at 7. A
    /// lower id that follows a higher one in the same batch is dropped. GUILD_CHAT_UPDATED fires
    /// whenever the reply has a message list, even if nothing new was added.
    /// </summary>
    public void onUpdateGuildNews(APIResponse response)
    {
        // Update our chat log with the new messages
        if (response.guildMessages != null)
        {
            if (this.guildMessages == null) { this.guildMessages = new List<ServiceGuildMessageData>(); }

            foreach (ServiceGuildMessageData guildMessage in response.guildMessages)
            {
                if (guildMessage.activity_id > this.last_activity_id)
                {
                    this.guildMessages.Add(guildMessage);
                    this.last_activity_id = guildMessage.activity_id;
                }
            }

            Messenger.Broadcast("GUILD_CHAT_UPDATED");
        }
    }

    /// <summary>
    /// myGuildData is overwritten even when the reply holds none, and a null leaves IsInGuild
    /// false. The chat log is dropped, but last_activity_id keeps its value.
    /// </summary>
    public void onLeaveGuild(APIResponse response)
    {
        myGuildData = response.myGuildData;
        Messenger.Broadcast("MY_GUILD_UPDATED");
        this.guildMessages = null;
    }

    public void onCreateGuild(APIResponse response)
    {
        // On failure the current guild record is kept and the server's message travels with
        // GUILD_NAME_FAILED.
        if (response.Response.Result)
        {
            myGuildData = response.myGuildData;
            Messenger.Broadcast("MY_GUILD_UPDATED");
        }
        else
        {
            Messenger<string>.Broadcast("GUILD_NAME_FAILED", response.Response.ResultMessage);
        }            
    }

	/// <summary>
	/// Joins each message's getMessage() text with a trailing newline, in arrival order. Returns an
	/// empty string when no log exists.
	/// </summary>
	public string getGuildChat()
	{
        if (this.guildMessages == null) { return string.Empty; }

        string message = string.Empty;
        foreach (ServiceGuildMessageData guildMessage in this.guildMessages)
        {
            message += guildMessage.getMessage();
            message += "\n";
        }

		return message;
	} 

    #endregion
}
