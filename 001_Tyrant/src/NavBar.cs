/*
 * Keeps the navigation bar in step with the game. It marks the current screen by switching each
 * nav button between its on and off sprite, shows the player's gold and war bond totals, and shows
 * or hides the achievement and debug buttons. Awake subscribes to Messenger events and OnDestroy
 * removes the same set, so currency changes, screen loads, war bond requests and achievement
 * updates reach this bar while it exists. _curScene is shared by Start, the tap handlers and
 * Refresh, so each screen load re-applies the last highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/UI/Nav Bar")]
public class NavBar : MonoBehaviour
{
    public tk2dSprite HomeButton;
    public tk2dSprite MissionsButton; 
    public tk2dSprite HuntingButton; 
    public tk2dSprite StoreButton; 
    public tk2dSprite UpgradeButton; 
    public tk2dSprite GuildButton; 
    public tk2dSprite DebugButton; 
	public tk2dSprite AchievementButton;

    public AudioClip ButtonTapSound;
    public tk2dTextMesh GoldText;
    public tk2dTextMesh WarBondText;
    public BuyWarBondPopup WarBondPopup;
    public RankingPopup Rankings;
	public AchievementPopup AchievementPopup;
	public Transform AchieventButtonEffect;

    /// <summary>
    /// Name of the screen whose button is highlighted. SelectButton sets it and Refresh reads it
    /// back after each screen load.
    /// </summary>
    private string _curScene;


    private void Awake()
    {
        Messenger.AddListener("PLAYER_CURRENCY_UPDATED", new Callback(OnPlayerCurrencyUpdated));
        Messenger.AddListener("PLAYER_SETTING_UPDATED", new Callback(OnPlayerSettingUpdated));
        Messenger<int>.AddListener("OPEN_BUY_WARBONDS", new Callback<int>(OnOpenBuyWarbonds));
        Messenger.AddListener("SCREEN_LOADED", new Callback(Refresh));
		Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_UPDATED", new Callback<List<DataObject>>(onAchievementsUpdated));

		// Initial visibility comes from the popup's count at this moment. Later changes arrive
		// through onAchievementsUpdated.
		if (AchievementPopup.getNumAchievements() > 0)
		{
			AchievementButton.gameObject.SetActive(true);
		}
		else
		{
			AchievementButton.gameObject.SetActive(false);
		}

    }

    void OnOpenBuyWarbonds(int minAmountNeeded)
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        // Each request clones the WarBondPopup prefab into a new instance and passes on the
        // minimum amount the sender asked for.
        var popUp = Instantiate(WarBondPopup) as BuyWarBondPopup;
        popUp.OpenPopup(minAmountNeeded);
    }

	void OnPlayerCurrencyUpdated() 
	{
        RefreshCurrency();
	}

	void OnPlayerSettingUpdated()
	{

	}

	void Start () 
	{
		// SelectButton may already have run before Start, from a tap or a Refresh. The loaded
		// level's name is used only when it has not.
		if (_curScene == null)
		{
			_curScene = Application.loadedLevelName;
		}
        
		SelectButton(_curScene);
	}
	
    public void SelectButton(string scene)
    {
        // Every button starts on its off sprite and the switch turns on at most one, so an
        // unrecognised scene name leaves them all off. For example, "StoreScreen" lights only the
        // store button.
        string homeSpriteName = "button_deck_off";
        string missionsSpriteName = "button_nav_missions_off";
        string huntingSpriteName = "button_nav_battle_off";
        string storeSpriteName = "button_store_off";
        string upgradeSpriteName = "button_nav_upgrade_off";
        string fusionSpriteName = "button_nav_fusion_off";
        string guildSpriteName = "button_nav_guilds_off";

        switch (scene)
        {
            case "HomeScreen":
                homeSpriteName = "button_deck_on";
                break;
            case "MissionScreen":
                missionsSpriteName = "button_nav_missions_on";
                break;
            case "HuntingScreen":
                huntingSpriteName = "button_nav_battle_on";
                break;
            case "StoreScreen":
                storeSpriteName = "button_store_on";
                break;
            case "UpgradeScreen":
                upgradeSpriteName = "button_nav_upgrade_on";
                break;
            case "FusionScreen":
                fusionSpriteName = "button_nav_fusion_on";
                break;
            case "GuildScreen":
                guildSpriteName = "button_nav_guilds_on";
                break;
        }

        // Each name is looked up in that button's own sprite collection, so every name set above
        // must exist there.
        HomeButton.spriteId = HomeButton.GetSpriteIdByName(homeSpriteName);
        MissionsButton.spriteId = MissionsButton.GetSpriteIdByName(missionsSpriteName);
        HuntingButton.spriteId = HuntingButton.GetSpriteIdByName(huntingSpriteName);
        StoreButton.spriteId = StoreButton.GetSpriteIdByName(storeSpriteName);
        UpgradeButton.spriteId = UpgradeButton.GetSpriteIdByName(upgradeSpriteName);
        GuildButton.spriteId = GuildButton.GetSpriteIdByName(guildSpriteName);
		
        _curScene = scene;
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("PLAYER_CURRENCY_UPDATED", new Callback(OnPlayerCurrencyUpdated));
        Messenger.RemoveListener("PLAYER_SETTING_UPDATED", new Callback(OnPlayerSettingUpdated));
        Messenger<int>.RemoveListener("OPEN_BUY_WARBONDS", new Callback<int>(OnOpenBuyWarbonds));
        Messenger.RemoveListener("SCREEN_LOADED", new Callback(Refresh));
		Messenger<List<DataObject>>.RemoveListener("ACHIEVEMENTS_UPDATED", new Callback<List<DataObject>>(onAchievementsUpdated));
    }

    public void Refresh()
    {
        RefreshCurrency();
        SelectButton(_curScene);

        // The debug button is visible only when both DevMode and ResetButtonActive are true.
        DebugButton.gameObject.SetActive(Managers.App.DevMode && Managers.App.ResetButtonActive);
    } 

    public void DebugTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        Managers.ScreenMgr.NavigateTo(TScreen.DebugScreen);
    }

    public void HomeTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        // The highlight is applied as soon as navigation is requested, without waiting for
        // SCREEN_LOADED. A later Refresh re-applies it from _curScene.
        Managers.ScreenMgr.NavigateTo(TScreen.Home);
        SelectButton("HomeScreen");
       }

    public void MissionsTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        Managers.ScreenMgr.NavigateTo(TScreen.Mission);
        SelectButton("MissionScreen");
    }

    public void HuntingTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        Managers.ScreenMgr.NavigateTo(TScreen.Hunting);  
        SelectButton("HuntingScreen");
    }

    public void StoreTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        Managers.ScreenMgr.NavigateTo(TScreen.Store);
        SelectButton("StoreScreen");
    }

    public void UpgradeTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        Managers.ScreenMgr.NavigateTo(TScreen.Upgrade);
        SelectButton("UpgradeScreen");
    }

    public void FusionTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        Managers.ScreenMgr.NavigateTo(TScreen.Fusion);
        SelectButton("FusionScreen");
    }

    public void GuildTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        Managers.ScreenMgr.NavigateTo(TScreen.Guild);
        SelectButton("GuildScreen");
    }

	public void AchievementTapped()
	{
        Managers.Audio.PlaySound(ButtonTapSound);
        // Opens the AchievementPopup instance this bar references instead of cloning it, unlike
        // the war bond popup.
        AchievementPopup.OpenPopup();
	}

    public void AddWarBondsTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        var popUp = Instantiate(WarBondPopup) as BuyWarBondPopup;
        // Opens with no minimum amount, unlike the OPEN_BUY_WARBONDS path.
        popUp.OpenPopup();
    }

    private void RefreshCurrency()
    {
        // "#,##0" groups thousands and always prints at least one digit. Where the culture uses
        // commas, 1234567 shows as 1,234,567, and 0 shows as 0.
        GoldText.text = Managers.Player.Gold.ToString("#,##0");
        WarBondText.text = Managers.Player.WarBonds.ToString("#,##0");
    }

	public void SetAchievementHighlight(bool enabled)
	{
		if (enabled)
		{
			AchieventButtonEffect.gameObject.SetActive(true);
		}
		else
		{
			AchieventButtonEffect.gameObject.SetActive(false);
		}
	}

    public void onAchievementsUpdated(List<DataObject> data)
    {
        // A non-empty list turns on the highlight effect and shows the button. A null or empty
        // list hides the button but leaves the highlight effect as it was.
        if (data != null && data.Count > 0)
        {
            SetAchievementHighlight(true);
            AchievementButton.gameObject.SetActive(true);
        }
        else
        {
            AchievementButton.gameObject.SetActive(false);
        }
    }

}
