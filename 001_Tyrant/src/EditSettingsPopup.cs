/*
 * Shows and edits the current guild's recruitment status, minimum rating and message. The arrow
 * handlers change Managers.Guild.myGuildData in place, wrap the value around its range and redraw
 * through Refresh. OKTapped then sends the message and those edited values to the guild manager
 * and closes the popup. Refresh returns without touching the labels when the player is not in a
 * guild.
 */
using Tyrant.Utils;
using UnityEngine;

public class EditSettingsPopup : Popup {
    private const int MAX_MIN_RATING = 15000;
    private const int MIN_RATING_INCREMENT = 500;

    public int MinNameLength = 3;
    public int MaxNameLength = 16;
    public float CursorRate = 1.0f;

    public tk2dButton OKButton;
    public AudioClip OKButtonSound;
    
    public string InvalidMessage;

    public tk2dTextMesh messageLabel;
    public tk2dTextMesh recruitmentStatusLabel;
    public tk2dTextMesh minRatingLabel;

    protected override void Awake() {
        base.Awake ();
        
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

    }
	
    protected override void Start() {
        base.Start();

        Refresh();
    }

    public void Refresh()
    {
        if( !Managers.Guild.IsInGuild )
        {
            return;
        }

        // Statuses 0, 1 and 2 map to labels; any other value leaves the previous text in place.
        switch (Managers.Guild.myGuildData.recruitmentStatus)
        {
            case 0:
                recruitmentStatusLabel.text = "Open";
                break;
            case 1:
                recruitmentStatusLabel.text = "Invite-only";
                break;
            case 2:
                recruitmentStatusLabel.text = "Closed";
                break;
        }

        minRatingLabel.text = "" + Managers.Guild.myGuildData.minRating;
        messageLabel.text = Managers.Guild.myGuildData.message;
    }
    
    public void OKTapped()
    {
        Managers.Audio.PlaySound(OKButtonSound);

        Managers.Guild.setGuildMessage(messageLabel.text);
        Managers.Guild.saveSettings(Managers.Guild.myGuildData.recruitmentStatus,Managers.Guild.myGuildData.minRating );

        ClosePopup();
    }

    public void onMinRatingDown()
    {
        // Steps of 500 wrap instead of clamping: going down from 0 gives -500, which jumps to
        // 15000.
        Managers.Guild.myGuildData.minRating -= MIN_RATING_INCREMENT;

        if ( Managers.Guild.myGuildData.minRating < 0 )
        {
            Managers.Guild.myGuildData.minRating = MAX_MIN_RATING;
        }
        
        Refresh();
    }

    public void onMinRatingUp()
    {
        // Going up from 15000 gives 15500, which wraps to 0.
        Managers.Guild.myGuildData.minRating += MIN_RATING_INCREMENT;

        if ( Managers.Guild.myGuildData.minRating > MAX_MIN_RATING )
        {
            Managers.Guild.myGuildData.minRating = 0;
        }
        
        Refresh();
    }

    public void onRecruitmentDown()
    {
        // Wraps 0 down to 2, the same range that the modulo in onRecruitmentUp cycles through.
        Managers.Guild.myGuildData.recruitmentStatus -= 1;

        if ( Managers.Guild.myGuildData.recruitmentStatus < 0 )
        {
            Managers.Guild.myGuildData.recruitmentStatus = 2;
        }
        
        Refresh();
    }

    public void onRecruitmentUp()
    {
        // Cycles 0, 1, 2 and back to 0; for example, (2 + 1) % 3 = 0.
        Managers.Guild.myGuildData.recruitmentStatus = ( Managers.Guild.myGuildData.recruitmentStatus + 1 ) % 3;
        
        Refresh();
    }
}
