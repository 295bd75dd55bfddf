/*
 * A popup that shows details for the selected mission: the commander picture, rewards, star
 * progress, level and energy cost. On MISSION_SELECTED it fills every field from the mission, the
 * player's progress and the card, item and mission managers. Selecting the mission already shown
 * does nothing, and MISSION_LOCKED_SELECTED just closes the popup. The battle button starts combat
 * when the player has enough energy; otherwise it passes the energy cost to the refill popup and
 * opens that.
 */
using System;
using UnityEngine;

using Tyrant.Data;

[AddComponentMenu("Tyrant/Missions/Mission Detail Popup")]
public class MissionDetailPopup : Popup
{
    public tk2dSprite CommanderPicture;
    public tk2dSprite CardIconSlot;
    public tk2dSprite ComponentIconSlot;
    public tk2dTextMesh GoldTextSlot;
    public tk2dTextMesh EnergyTextSlot;
    public tk2dTextMesh ComponentTextSlot;
    public tk2dButton BattleButton;
    public tk2dButton CloseButton;
    public EnergyRefillPopup RefillPopup;
    public StarRewardDisplay OneStar;
    public StarRewardDisplay TwoStar;
    public StarRewardDisplay ThreeStar;
    public tk2dTextMesh LevelLabel;
    public tk2dTextMesh Star2RewardLabel;
    public tk2dTextMesh Star3RewardLabel;
    public GaugeBar LevelBar;

    public tk2dTextMesh descLabel;
    public Transform descPanel;

    
    private Mission _currentMission;
	private Card _currentCommander;
	
	
    protected override void Awake()
    {
        base.Awake();

        Messenger<Mission>.AddListener("MISSION_SELECTED", OnMissionSelected);
        Messenger<Mission>.AddListener("MISSION_LOCKED_SELECTED", OnMissionLockedSelected);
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

        Messenger<Mission>.RemoveListener("MISSION_SELECTED", OnMissionSelected);
        Messenger<Mission>.RemoveListener("MISSION_LOCKED_SELECTED", OnMissionLockedSelected);
    }

    void OnMissionSelected(Mission mission)
    {
        Debug.LogWarning("mission selected: " + mission.ID);
        
        // A second tap on the open mission is ignored. ClosePopup sets _currentMission to null, so
        // after closing, the same mission opens again.
        if (_currentMission != null && _currentMission.ID == mission.ID)
        	return;

    	// The old popup is closed before the new mission is stored, because ClosePopup clears
    	// _currentMission.
    	ClosePopup();

    	_currentMission = mission;
    	_currentCommander = Managers.Card.GetCardByID(mission.CommanderID);
    	
	    OpenPopup(_currentMission.Name, _currentMission.Desc);
    	Managers.Sprite.SwapSprite(CommanderPicture, TSprite.Card, _currentCommander.Picture);

		bool done = Managers.Player.HasCompletedMission(mission.ID);

		// The card reward icon is shown only until the mission is completed.
		if (done)
        	CardIconSlot.gameObject.SetActive(false);
        else
        	CardIconSlot.gameObject.SetActive(true);

        if (mission.Desc != null && mission.Desc.Length > 0)
        {
			descLabel.text = mission.Desc;
			descLabel.Commit();
			descPanel.gameObject.SetActive(true);

			// The 200-unit shift is subtracted from the current position rather than set to a
			// fixed value.
			transform.position = new Vector3(transform.position.x, transform.position.y - 200, transform.position.z);
        }
        else
        {
            descPanel.gameObject.SetActive(false);
		}
        ComponentIconSlot.gameObject.SetActive(true);
        ComponentTextSlot.gameObject.SetActive(true);
        // If the item was found, the mission item's picture is shown, or both icon and text are
        // hidden when the item lookup fails. If it was not found, a placeholder unknown-component
        // sprite is shown.
        if (Managers.Player.FoundMissionItem(mission.ID))
        {
            int itemID = mission.ItemID;
            Item item = Managers.Item.GetItemByID(itemID);
            if (item)
            {
                Managers.Sprite.SwapSprite(ComponentIconSlot, TSprite.UI, item.picture);
            }
            else
            {
                ComponentIconSlot.gameObject.SetActive(false);
                ComponentTextSlot.gameObject.SetActive(false);
            }
        }
        else
        {
            Managers.Sprite.SwapSprite(ComponentIconSlot, TSprite.UI, "unknown_component.png");
        }
    	
    	// Gold comes from the first reward entry only.
    	GoldTextSlot.text = _currentMission.Rewards[0].Gold.ToString();
    	
    	// Without a completion record, a default record supplies the star, label and level values.
    	ServiceMissionCompletionData completionData = Managers.Player.GetMissionCompletion(mission.ID) ?? new ServiceMissionCompletionData();
    	
    	// The first star follows completion; the second and third follow the Star2 and Star3
    	// counts.
    	OneStar.Refresh(completionData.IsCompleted ? 1 : 0);
    	TwoStar.Refresh(completionData.Star2);
    	ThreeStar.Refresh(completionData.Star3);

        // Reward amount labels are shown only for stars not yet earned.
        if (completionData.Star2 > 0)
            Star2RewardLabel.gameObject.SetActive(false);
        else
        {
			Star2RewardLabel.text = "" + Managers.Mission.star2reward;
			Star2RewardLabel.gameObject.SetActive(true);
		}
        if (completionData.Star3 > 0)
            Star3RewardLabel.gameObject.SetActive(false);
        else
        {
	    	Star3RewardLabel.text = "" + Managers.Mission.star3reward;
			Star3RewardLabel.gameObject.SetActive(true);
    	}

		string star2req = "";
		string star3req = "";
    	foreach (var star in _currentMission.Rewards[0].Stars)
    	{
    		if (star.ID == 2)
    			star2req = GetStarReq(star);
    		else if (star.ID == 3)
    			star3req = GetStarReq(star);
    	}

		// The gauge's capacity is MAX_LEVEL. Level 0 leaves the label empty, and level 3 reads
		// "Level 3".
		LevelBar.Capacity = MissionManager.MAX_LEVEL;
		LevelBar.SetValue(completionData.Level);
        if (completionData.Level == 0)
            LevelLabel.text = "";
        else
            LevelLabel.text = "Level " + completionData.Level;
        EnergyTextSlot.text = _currentMission.Energy.ToString();

    }

	void OnMissionLockedSelected(Mission mission)
	{
		ClosePopup();
	}	

    /// <summary>
    /// Appends each requirement's star-type description with #amount replaced, with no separator.
    /// For example, "Win in #amount turns" with Amount 5 gives "Win in 5 turns".
    /// </summary>
    string GetStarReq(MissionStar star)
    {
    	string ret = "";
    	
    	foreach (var req in star.Reqs)
    	{
    		var type = Managers.Mission.GetStarType(req.StarTypeID);
    		
    		ret += type.Desc.Replace("#amount", req.Amount.ToString());
		}
		
		return ret;
	}



    public void BattleButtonTapped()
    {
    	Managers.Audio.PlaySound(ButtonTappedSound);

		// The comparison is >=, so 5 energy against a cost of 5 starts the battle.
		if (Managers.Player.Energy >= _currentMission.Energy)
		{
            Managers.Combat.CombatType = TCombatType.Mission;
            Managers.Player.CurrentMission = _currentMission;
            // Mission type 2 starts combat with "boss"; every other type uses "regular".
            var combatStarter = _currentMission.MissionType == 2 ? "boss" : "regular";
            
            Managers.ScreenMgr.NavigateTo(TScreen.Battle, false, combatStarter);
        }
        else
        {
			// The cost is read before ClosePopup, because closing sets _currentMission to null.
			var needed = _currentMission.Energy;
        	
        	ClosePopup();
        
			RefillPopup.EnergyNeeded = string.Format("{0} Energy", needed);
        	RefillPopup.OpenPopup();
        }
    }
    
    public override void OpenPopup()
    {
    	base.OpenPopup();
		Managers.Tutorial.SendEvent("popupOpen", "", "1", "missionPopup");    
    }

    public override void ClosePopup()
    {
    	base.ClosePopup();

    	// The close sound plays on every close, including when a newly selected mission replaces
    	// the open one.
    	Managers.Audio.PlaySound(CloseTappedSound);
    	_currentMission = null;
    }
}
