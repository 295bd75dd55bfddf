/*
 * A grid cell that shows one guild's rank, name, leader, rating and member count, and lets the
 * player join it or accept its invite. UpdateElement stores the guild id. The join and accept taps
 * register a callback on the controller's shared confirm popup, and that callback acts on the
 * stored id.
 */
using UnityEngine;
using Tyrant.Utils;

public class GuildBox : GridElement
{
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh ratingLabel;
    public tk2dTextMesh leaderNameLabel;
    public tk2dTextMesh numMembersLabel;
    public tk2dButton applyButton;
    public tk2dButton acceptButton;

    public GuildController guildController;
    private string guild_id;

    public override void UpdateElement(int index, DataObject data)
    {
        _index = index;

        ServiceGuildData guildData = data as ServiceGuildData;
        guild_id = guildData.guild_id;

        if ( guildData.rank > 0 )
        {
            // Ranked guilds get a prefix: rank 3 and name "Foo" show "3. Foo". A rank of 0 or
            // below shows the name only.
            nameLabel.text = "" + guildData.rank + ". " + guildData.name;
        }else
        {
            nameLabel.text = "" + guildData.name;
        }

        nameLabel.Commit();
        leaderNameLabel.text = "Leader: " + guildData.leaderName;
        leaderNameLabel.Commit();
        ratingLabel.text = "" + guildData.totalRating;
        ratingLabel.Commit();
        numMembersLabel.text = ""+guildData.numMembers+"/"+guildData.maxMembers+" members";
        numMembersLabel.Commit();

    }

    public void onJoinTapped()
    {
        guildController.confirmPopup.setConfirmCallback ( onConfirmJoin );
        // The question reuses the label text, so it includes any rank prefix.
        guildController.confirmPopup.OpenPopup ( "Join", "Join " + nameLabel.text + "?" );
    }

    public void onAcceptTapped()
    {
        guildController.confirmPopup.setConfirmCallback ( onConfirmAccept );
        guildController.confirmPopup.OpenPopup ( "Accept Invite", "Join " + nameLabel.text + "?" );
    }

    public void onConfirmJoin()
    {
        Managers.Guild.joinGuild(guild_id);
    }

    public void onConfirmAccept()
    {
        Managers.Guild.acceptGuildInvite(guild_id);
    }
}
