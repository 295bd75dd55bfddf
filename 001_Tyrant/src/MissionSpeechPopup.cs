/*
 * Shows a mission's speech lines one at a time, each with the speaker's name and picture. On
 * MISSION_CURRENT_CHANGED it opens at the first line, but only for a mission with a higher ID than
 * the last one shown, outside the tutorial, and once the mission's required mission is completed.
 * OK steps through the lines and closes after the last one; MISSION_SELECTED closes it.
 */
using UnityEngine;

using Tyrant.Data;

using Tyrant.Utils;

[AddComponentMenu("Tyrant/Missions/Mission Speech Popup")]
public class MissionSpeechPopup : Popup
{
    public tk2dSprite CommanderPicture;

    /// <summary>
    /// Being static, the last shown mission is shared by all instances of this popup.
    /// </summary>
    private static Mission _currentMission;
    private int _speechIndex = 0;
	private Card _currentCommander;

    protected override void Awake()
    {
        base.Awake();

        Messenger<Mission>.AddListener("MISSION_CURRENT_CHANGED", OnMissionChanged);
        Messenger<Mission>.AddListener("MISSION_SELECTED", OnMissionSelected);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

	protected override void OnDestroy()
	{
        base.OnDestroy();

		Messenger<Mission>.RemoveListener("MISSION_CURRENT_CHANGED", OnMissionChanged);
		Messenger<Mission>.RemoveListener("MISSION_SELECTED", OnMissionSelected);
	}


    void OnMissionSelected(Mission mission)
    {
        ClosePopup();
    }
    
    public void OnMissionChanged(Mission mission)
    {
        // After mission 5's speech, a change to mission 4 or 5 is ignored, while mission 6 opens.
        if (_currentMission && _currentMission.ID >= mission.ID)
            return;

        if (Managers.Tutorial.InTutorial)
            return;

        if (!Managers.Player.HasCompletedMission(mission.ReqMissionID))
            return;

    	_currentMission = mission;
    	_speechIndex = 0;

        // An unknown commander yields a blank Card instead of null.
        _currentCommander = Managers.Card.GetCardByID(_currentMission.Speech[_speechIndex].CommanderID) ?? new Card();

		OpenPopup(_currentCommander.Name, _currentMission.Speech[_speechIndex].Speech);
        Managers.Sprite.SwapSprite(CommanderPicture, TSprite.Card, _currentCommander.Picture);
    }

    private void RefreshDisplay()
    {
        _currentCommander = Managers.Card.GetCardByID(_currentMission.Speech[_speechIndex].CommanderID) ?? new Card();
        TitleText = _currentCommander.Name;
        DetailText = _currentMission.Speech[_speechIndex].Speech;

        Managers.Sprite.SwapSprite(CommanderPicture, TSprite.Card, _currentCommander.Picture);
    }

    public void OKButtonTapped()
    {
    	Managers.Audio.PlaySound(ButtonTappedSound);

    	if (_currentMission == null)
    	{
    		ClosePopup();
    		return;
    	}
    	
    	_speechIndex++;
    	
    	// With 3 lines, taps move the index to 1, then 2, then 3, which closes the popup.
    	if (_speechIndex >= _currentMission.Speech.Count)
    	{
    		ClosePopup();
    	}
    	else
    	{
			RefreshDisplay();
		}
    }

	public override void ClosePopup()
	{
		base.ClosePopup();
		// The tutorial is notified on every close.
		Managers.Tutorial.SendEvent("popupOpen", "", "1", "dialog");
	}
}
