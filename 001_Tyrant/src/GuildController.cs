using System;
using System.Collections.Generic;
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Guild/Guild Controller")]
public class GuildController : MonoBehaviour {

	public GameObject inGuildFrame;
	public GameObject noGuildFrame;
	/// <summary>
	/// 0 until the first update, 1 while in a guild, 2 while not. Tabs switch only when this value
	/// changes. The drag handlers and onGuildListUpdated also branch on it.
	/// </summary>
	int mode;

	public List<TabButton> tabs;				// Tabs for: MyGuild, TopGuilds, Create, Invites
	
	public tk2dTextMesh guildNameLabel;			// Info for my guild
	public tk2dTextMesh ratingLabel;
	public tk2dTextMesh membersLabel;
	public tk2dTextMesh messageLabel;
	public tk2dTextMesh recruitmentStatusLabel;
	public tk2dTextMesh minRatingLabel;
	
	public MemberList memberList;
	public MemberList recruitsList;				// List of recruits

	public GuildList topGuildsList;
	public GuildList recruitingGuildsList;
	public GuildList inviteGuildsList;
	
	public tk2dTextMesh chatLog;

	
	public tk2dTextMesh RecruitSearchSlot;		// String to search recruits with
	private bool _readyToSearch;				// when something actually in the search text field
	private bool viewingRecruits;

	
	void Awake()
	{
		// These are added in Awake and removed in OnDestroy, so updates arrive even while the
		// object is disabled. Invite updates go through onMyGuildUpdated because that method
		// refreshes the invite list when the player has no guild.
		Messenger.AddListener("MY_GUILD_UPDATED", onMyGuildUpdated);
		Messenger.AddListener("GUILD_INVITES_UPDATED", onMyGuildUpdated);
		Messenger.AddListener("RECRUITS_UPDATED", onRecruitsUpdated);
		Messenger.AddListener("GUILD_LIST_UPDATED", onGuildListUpdated);
		Messenger.AddListener("GUILD_CHAT_UPDATED", onGuildChatUpdated);
		
	}
	
	void OnDestroy()
	{
		// An exception from one removal skips the removals after it, but it never escapes
		// OnDestroy.
		try
		{
			Messenger.RemoveListener("MY_GUILD_UPDATED", onMyGuildUpdated);
			Messenger.RemoveListener("GUILD_INVITES_UPDATED", onMyGuildUpdated);
			Messenger.RemoveListener("RECRUITS_UPDATED", onRecruitsUpdated);
			Messenger.RemoveListener("GUILD_LIST_UPDATED", onGuildListUpdated);
			Messenger.RemoveListener("GUILD_CHAT_UPDATED", onGuildChatUpdated);
		}
		catch {};
	}


	
	// Use this for initialization
	void Start () {
	
		Managers.Tutorial.SendEvent("nav", "guild");
		Managers.Tutorial.SendEvent("inCombat", "0");

		// Update the my-guild panel
		onMyGuildUpdated();

		// Open to the specified tab, or my-guild if current in a guild
		if (Managers.Guild.IsInGuild) {
			onMyGuildInfoTapped();
		}
		else {
			setTab("noGuildInfo");
		}
	}

	/// <summary>
	/// Only the tab whose buttonID matches exactly is selected, so an unknown ID deselects every
	/// tab. viewingRecruits is cleared here, so callers that set it must do so after this call.
	/// </summary>
	private void setTab(string buttonID) {
		viewingRecruits = false;
		foreach (TabButton tab in tabs) {
			tab.setSelected(tab.buttonID == buttonID);
		}
		SwipeGrid.CheckForTop();
	}
	

	// For when player is not in a guild: User wants to view Guild Options
	public void onNoGuildInfoTapped() {
		setTab("noGuildInfo");
	}
	// For when player is not in a guild: User wants to view Guild List
	public void onNoGuildListTapped() {
		setTab("noGuildList");
		// Results come back through GUILD_LIST_UPDATED. Outside a guild (mode 2) they fill
		// recruitingGuildsList.
		Managers.Guild.loadRecruitingGuilds();
	}
	// For when player is not in a guild: User wants to view Guild Invites
	public void onNoGuildInvitesTapped() {
		setTab("noGuildInvites");
		onMyGuildUpdated();
	}


	// For when player is in a guild: User wants to view his guild
	public void onMyGuildInfoTapped() {
		setTab("myGuildInfo");
		Managers.Guild.updateGuild();
	}
	
	// For when player is in a guild: User wants to view his guild members
	public void onMembersTapped() {
		setTab("membersPanel");
	}

	
	// User wants to view the Top Guilds list
	public void onTopGuildListTapped() {
		setTab("topGuildList");
		Managers.Guild.loadTopGuilds();
	}

	
	// For when player is in a guild: User wants to view Guild Recruits
	public void onRecruitsTapped() {
		setTab("recruitsPanel");
		// An empty search string is used for the default list. Typed searches come through
		// onSearchButtonTapped.
		Managers.Guild.loadRecruits(string.Empty);
		// This must stay after setTab, which resets the flag. Invite prompts appear only while it
		// is true.
		viewingRecruits = true;
	}

	/// For when player is in a guild: User wants to view Guild Wars
	public void onWarsTapped() {
		setTab("warsPanel");
	}



	/// <summary>
	/// This only opens the confirmation. The leave request is sent from confirmLeaveGuild.
	/// </summary>
	public void leaveGuild() {
		confirmPopup.setConfirmCallback(confirmLeaveGuild);		
		confirmPopup.OpenPopup("Leave Guild", "Are you sure you want to leave this guild?");
	}

	public void confirmLeaveGuild() {
		Managers.Guild.leaveGuild();
	}

	public tk2dButton editSettingsButton;
	public ConfirmPopup confirmPopup;
	public PermissionsPopup permissionsPopup;
	public EditSettingsPopup editSettingsPopup;

	public void onEditSettings() {
		editSettingsPopup.OpenPopup();		
	}

	/// <summary>
	/// These hold the last tapped player. The kick, promote and invite callbacks read them when the
	/// player confirms, so a second tap before confirming changes the target.
	/// </summary>
	private string user_id;
	private string memberName;
	
	/// <summary>
	/// For a member, the permissions popup opens only if you have invite permission and did not tap
	/// yourself. For anyone else, you need invite permission and the recruits tab must be open.
	/// </summary>
	public void onMemberTapped(string user_id, string memberName, bool isMember) {
		this.user_id = user_id;
		this.memberName = memberName;
		if (isMember) {
			// user tapped on member of my current guild
			if (Managers.Guild.hasPermission(Managers.Guild.PERMISSION_INVITE) &&
				user_id != Managers.Authentication.UserID) {
				permissionsPopup.setMember(user_id, memberName);
				permissionsPopup.OpenPopup();
			}
		}
		else {
			// user tapped on potential guild mate 
			if (!Managers.Guild.hasPermission(Managers.Guild.PERMISSION_INVITE)) {
				Managers.ScreenMgr.Say("You do not have Recruitment priveleges at this time.");
				return;
			}
			else {
				if (viewingRecruits) {
					confirmPopup.setConfirmCallback(onInviteUser);		
					confirmPopup.OpenPopup("Invite", "Invite " + memberName + " to your guild?");
				}
			}
			
		}
		Debug.Log("Tapped on user="+user_id);
	}
	
	/// <summary>
	/// Called from PermissionsPopup. The target is whatever onMemberTapped last stored here.
	/// </summary>
	public void kickUser() {
		user_id = user_id;
		confirmPopup.setConfirmCallback(onKickUser);		
		confirmPopup.OpenPopup("Kick", "Remove " + memberName + " from your guild?");
	}

	public void promoteUser() {
		user_id = user_id;
		confirmPopup.setConfirmCallback(onPromoteUser);		
		confirmPopup.OpenPopup("Promote", "Make " + memberName + " the new Guild Leader?");
	}
	
	private void onInviteUser() {
		Managers.Guild.invitePlayer(user_id);
	}
	private void onKickUser() {
		Managers.Guild.kickPlayer(user_id);
	}
	
	private void onPromoteUser() {
		Managers.Guild.promotePlayer(user_id);
	}
	

	/// <summary>
	/// Rebuilds the panel from the cached guild data. It switches tabs only when the player has
	/// just moved into or out of a guild.
	/// </summary>
	public void onMyGuildUpdated() {

		if (Managers.Guild.IsInGuild) {
			inGuildFrame.gameObject.SetActive(true);
			noGuildFrame.gameObject.SetActive(false);

			// Construct the guild name.
			guildNameLabel.text = Managers.Guild.myGuildData.name;
			
			// Construct the rating.
			ratingLabel.text = "" + Managers.Guild.myGuildData.totalRating;

			// Construct the min rank.
			minRatingLabel.text = Managers.Guild.myGuildData.minRating + " minimum";
			
			
			// Construct the memberCount.
			membersLabel.text = "Members: " + Managers.Guild.myGuildData.numMembers + "/" + Managers.Guild.myGuildData.maxMembers;
			
			// Construct the message.
			messageLabel.text = "" + Managers.Guild.myGuildData.message;
			
			// Set up the members.
			memberList.setData(Managers.Guild.myGuildData.members);

			// update chat information
			onGuildChatUpdated();
			
			// Inform the player is how members are invited.
			switch(Managers.Guild.myGuildData.recruitmentStatus) {
			// Any other recruitmentStatus value leaves the previous label text in place.
			case 0:
				recruitmentStatusLabel.text = "Recruitment: Open";
				break;
			case 1:
				recruitmentStatusLabel.text = "Recruitment: Invite-only";
				break;
			case 2:
				recruitmentStatusLabel.text = "Recruitment: Closed";
				break;
			}

			// Only the guild leader sees the settings button.
			editSettingsButton.gameObject.SetActive(Managers.Authentication.UserID == Managers.Guild.myGuildData.leader_id);
			
			// Open the tab if I was just joining a guild.
			if (mode != 1) {
				// This runs on the first update or just after joining. Later updates leave the
				// player on their current tab.
				onMyGuildInfoTapped();
			}
			mode = 1;
		}
		else {
			inGuildFrame.gameObject.SetActive(false);
			noGuildFrame.gameObject.SetActive(true);
			
			// Update invites list. 
			if (Managers.Guild.guildInvites != null) {
				// A null invite list leaves the previous entries on screen.
				inviteGuildsList.setData(Managers.Guild.guildInvites);
			}
			
			// Open the tab if I jus left a guild.
			if (mode != 2) {
				onNoGuildInfoTapped();
			}
			mode = 2;
		}
	}
	
	
	public void onRecruitsUpdated() {
		// A null or empty result leaves the previous rows displayed, so a search with no hits
		// still shows the old list.
		if (Managers.Guild.recruitsList != null && Managers.Guild.recruitsList.Count > 0) {
			recruitsList.setData(Managers.Guild.recruitsList);
		}
	}
	
	public void onGuildListUpdated() {
		if (Managers.Guild.topGuilds != null) {
			// The same topGuilds data feeds both grids. The mode picks which grid gets it.
			if (mode == 1) {
				topGuildsList.setData(Managers.Guild.topGuilds);
			}
			else {
				recruitingGuildsList.setData(Managers.Guild.topGuilds);
			}
		}
	}

	public void onGuildChatUpdated() {
		chatLog.text = Managers.Guild.getGuildChat();

		// 0 is the upper scroll limit, so each chat update snaps the log back to that end.
		setChatOffset(0f);
	}

	public void onSendChatTapped() {
		// Gather a chat message from the player.
		Managers.ScreenMgr.keyboard.openKeyboard("", null, onChatMessageConfirmed, null);
	}

	public void onChatMessageConfirmed(string message) {
		Debug.Log("Sending chat message=" + message);
		// Brackets are stripped before sending. A message made only of brackets ends up empty and
		// is not sent.
		message = message.Replace("[", string.Empty);
		message = message.Replace("]", string.Empty);
		if (message != null && message.Length > 0) {
			Managers.Guild.sendFactionChat(message);
		}
	}

	public void onSearchTextTapped() {
		// Gather a search string for the player.
		Managers.ScreenMgr.keyboard.openKeyboard("", onSearchTextUpdated, onSearchTextCompleted, null);
	}

	public void onSearchTextUpdated(string message) {
		RecruitSearchSlot.text = message;
	}
	
	public void onSearchTextCompleted(string message) {
		RecruitSearchSlot.text = message;
		// This flag is never cleared in this class, so once one search has completed, later
		// non-empty text also searches.
		_readyToSearch = true;
	}
	
	public void onSearchTextCanceled() {
		RecruitSearchSlot.text = string.Empty;
	}

	public void onSearchButtonTapped() {
		string search = RecruitSearchSlot.text;
		// Searching needs a completed keyboard entry and non-empty text.
		if (_readyToSearch && search.Length > 0) {
			// user hit return, search for recruits.
			Managers.Guild.loadRecruits(search);
		}
	}
	
	
	
	protected virtual void OnEnable()
	{
		// register event listeners
		FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
	}

	
	protected virtual void OnDisable()
	{
		// unregister event listeners
		FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
	}
	
	protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos) {
		if (mode != 1) {
			// only applies to the chat log
			return;
		}
	}
	
	protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta) {
		if (mode != 1) {
			// only applies to the chat log
			return;
		}
		
		// Adjust screen scroll
		float newY = chatLog.transform.localPosition.y + delta.y;
		
		// Check for limits
		if (newY < -chatLog.renderer.bounds.size.y+500) {
			newY = -chatLog.renderer.bounds.size.y+500;
		}
		// This clamp runs second, so it wins. An 800-unit log scrolls between -300 and 0. A
		// 300-unit log gets a lower bound of 200 and is then pinned at 0.
		if (newY > 0f) {
			newY = 0f;
		}
		
		setChatOffset(newY);
		
	}
	
	
	
	/// <summary>
	/// Only y changes; x and z are kept.
	/// </summary>
	private void setChatOffset(float newY) {
		chatLog.transform.localPosition = new Vector3(
			chatLog.transform.localPosition.x,
			newY,
			chatLog.transform.localPosition.z);
	}
	
	
	protected void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos) {
		if (mode != 1) {
			// only applies to the various panels
			return;
		}
	}
	
	
	public AudioClip TabSound;
	public AudioClip ButtonTappedSound;
	public AudioClip fanfare;
}
