/*
 * Shows a battle result popup with the rewards, an optional message and a mission's star and level
 * progress. It also offers a retry button and shows a victory or defeat effect. Both show methods
 * run the same steps in the same order: retry setup, rewards, message, stars, then opening.
 * ShowStars runs after the message is set, so a nonzero mission level can hide that message again.
 * The effect is created after opening and destroyed when the popup closes.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Outcome Popup")]
public class CombatOutcomePopup : Popup
{
    public RewardDisplay Rewards;

    public StarRewardDisplay OneStar;
    public StarRewardDisplay TwoStar;
    public StarRewardDisplay ThreeStar;
    public tk2dTextMesh LevelLabel;
    public tk2dTextMesh DoAgainLabel;
    public tk2dTextMesh BattleMessageLabel;
    public tk2dButton DoAgainButton;
    public tk2dSprite DoAgainIcon;
    public GaugeBar LevelBar;
    public tk2dSlicedSprite BarFrame;
    public Transform victoryEffect;
    public Transform defeatEffect;
    private Transform _effect;
    private Tyrant.Data.Mission _lastMission;

    public void ShowDefeat(ServiceRewardData rewards, Tyrant.Data.Mission mission = null)
    {
        SetupDoAgain(mission);
        if (rewards != null)
        {
            // Defeat passes 0 for war points, while ShowVictory passes rewards.WarPoints.
            Rewards.Refresh(rewards.Cards, rewards.Gold, rewards.Item, rewards.ArenaRating, rewards.TrophyRating, rewards.SP, 0);            
        }
        if(rewards != null && rewards.Message.Length > 0)
        {
            // The message is shown only when rewards exist and the message is not empty.
            BattleMessageLabel.text = rewards.Message;
            BattleMessageLabel.gameObject.SetActive(true);
        }
        else
        {
            BattleMessageLabel.gameObject.SetActive(false);
        }
        ShowStars(mission);
        OpenPopup();

        // Creates the effect as a child placed above the popup's center. ClosePopup destroys it
        // through _effect.
        _effect = (Transform)Instantiate(defeatEffect);
        _effect.parent = this.transform;
        _effect.localPosition = new Vector3(0, 245, -40);
    }

    public void ShowVictory(ServiceRewardData rewards, Tyrant.Data.Mission mission = null)
    {
        SetupDoAgain(mission);
        if (rewards != null)
        {
            Rewards.Refresh(rewards.Cards, rewards.Gold, rewards.Item, rewards.ArenaRating, rewards.TrophyRating, rewards.SP, rewards.WarPoints);
            if (rewards.Message.Length > 0)
            {
                BattleMessageLabel.text = rewards.Message;
                BattleMessageLabel.gameObject.SetActive(true);
            }
            else
            {
                BattleMessageLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            BattleMessageLabel.gameObject.SetActive(false);
        }

        ShowStars(mission);        
        OpenPopup();
        _effect = (Transform)Instantiate(victoryEffect);
        _effect.parent = this.transform;
        _effect.localPosition = new Vector3(0, 245, -40);
    }

    /// <summary>
    /// Shows the retry button only when a mission is given, the player is not in the tutorial and
    /// current energy covers the mission's energy cost. The button's label shows that cost.
    /// </summary>
    private void SetupDoAgain(Tyrant.Data.Mission mission)
    {
        _lastMission = mission;
        if(mission && 
            !Managers.Tutorial.InTutorial && 
            Managers.Player.Energy >= _lastMission.Energy)
        {
            DoAgainButton.gameObject.SetActive(true);
            DoAgainLabel.text = "" + mission.Energy;
        }
        else
        {
            DoAgainButton.gameObject.SetActive(false);
        }
    }

    private void ShowStars(Tyrant.Data.Mission mission)
    {
        // With no mission, the stars, level label, level bar and its frame are all hidden.
        OneStar.gameObject.SetActive(mission != null);
        TwoStar.gameObject.SetActive(mission != null);
        ThreeStar.gameObject.SetActive(mission != null);
        LevelLabel.gameObject.SetActive(mission != null);
        LevelBar.gameObject.SetActive(mission != null);
        BarFrame.gameObject.SetActive(mission != null);
        if (mission != null)
        {
            ServiceMissionCompletionData rewardsData = Managers.Player.GetMissionCompletion(mission.ID)
                ?? new ServiceMissionCompletionData();
            // The first star is 1 when the mission is completed and 0 otherwise; stars two and
            // three come straight from the record.
            OneStar.Refresh(rewardsData.IsCompleted ? 1 : 0);
            TwoStar.Refresh(rewardsData.Star2);
            ThreeStar.Refresh(rewardsData.Star3);
            // The bar's capacity is fixed at 10 levels.
            LevelBar.Capacity = 10;
            LevelBar.SetValue(rewardsData.Level);
            if (rewardsData.Level == 0)
            {
                LevelLabel.text = "";
            }
            else
            {
                LevelLabel.text = "Level " + rewardsData.Level;
                // A nonzero level replaces the battle message, hiding it even if a show method
                // just turned it on.
                BattleMessageLabel.gameObject.SetActive(false);
            }
        }
    }

    public void OKButtonTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        this.ClosePopup();
        Messenger.Broadcast("COMBAT_OUTCOME_CONFIRMED");
    }

    public void DoAgainButtonTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        this.ClosePopup();
        // Energy is checked again when the button is tapped, since it may have changed after the
        // popup opened. If it no longer covers the cost, the popup simply closes.
        if (Managers.Player.Energy >= _lastMission.Energy)
        {
            Managers.Combat.CombatType = TCombatType.Mission;
            Managers.Player.CurrentMission = _lastMission;
			// Mission type 2 is sent to the battle screen as "boss", and any other type as
			// "regular".
			string type = _lastMission.MissionType == 2 ? "boss" : "regular";
			Managers.ScreenMgr.NavigateTo(TScreen.Battle, true, type);
        }

    }

    public void EditDeckTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        Managers.ScreenMgr.NavigateTo(TScreen.EditDeck, false, string.Empty);
    }

    public override void ClosePopup()
    {
        // Destroys the effect before the base close, so a new one can be created on the next show.
        if(_effect)
        {
            Destroy(_effect.gameObject);
        }
        base.ClosePopup();
    }
}
