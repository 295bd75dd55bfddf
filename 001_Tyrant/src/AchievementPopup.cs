/*
 * Shows one achievement's name, description, rewards and portrait in a popup. The list from the
 * "ACHIEVEMENTS_UPDATED" message is cached in dataList. OpenPopup loads the first entry of that
 * list, if there is one, through LoadAchievement, which keeps it in data. The view button uses
 * that entry's type to open a navigation bar screen and then closes the popup. Every load ends by
 * forcing the achievement list to update.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;


public class AchievementPopup: Popup {
    public tk2dTextMesh NameLabel, DescriptionLabel, GoldLabel, WarBondLabel;
    public AchievementList achievementList;
    public InventoryCard CardReward;
    public tk2dSprite Portrait;
    public tk2dButton ViewAchievementButton;

    private ServiceAchievementData data;
    public NavBar navBar;
    private List<DataObject> dataList;

// virtual
    protected override void Awake() {
        base.Awake();
        Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_UPDATED", onDataUpdated);
    }


    private void OnDestroy() {
        // A failure while removing the listener is swallowed, so OnDestroy does not throw.
        try {
            Messenger<List<DataObject>>.RemoveListener("ACHIEVEMENTS_UPDATED", onDataUpdated);
        }
        catch {
        };
    }


    public int getNumAchievements() {
        return achievementList.getCount();
    }


    public override void OpenPopup() {
        base.OpenPopup();

        // Only the first cached entry is shown on open. If no update has arrived yet, whatever
        // LoadAchievement last set stays in place.
        if(dataList != null && dataList.Count > 0) {
            LoadAchievement(dataList[0] as ServiceAchievementData);
        }

        navBar.SetAchievementHighlight(false);

        Managers.Analytics.addClientEvent("questPopup", true);
    }


    public void LoadAchievement(ServiceAchievementData data) {
        this.data = data;

        // Reward labels, card and portrait are reset first, so a reward from the previous
        // achievement does not stay visible when the new one lacks it.
        WarBondLabel.gameObject.SetActive(false);
        GoldLabel.gameObject.SetActive(false);
        if(CardReward) {
            CardReward.gameObject.SetActive(false);
        }
        Portrait.gameObject.SetActive(true);

        // When data tests false, the texts are cleared and the view button is hidden. Reward
        // widgets stay in their reset state.
        if(data) {
            NameLabel.text = data.name;
            DescriptionLabel.text = data.description;
            ViewAchievementButton.gameObject.SetActive(data.type > 0);

            if(data.gold > 0) {
                GoldLabel.text = ""+data.gold;
                GoldLabel.gameObject.SetActive(true);
            }
            if(data.wb > 0) {
                WarBondLabel.text = ""+data.wb;
                WarBondLabel.gameObject.SetActive(true);
            }
            // A card reward is shown in place of the portrait. The portrait sprite is still
            // swapped below while it is hidden.
            if(data.card > 0) {
                setCard(data.card);
                Portrait.gameObject.SetActive(false);
            }

            // An empty portrait or "0" counts as none and falls back to a fixed UI sprite.
            if( data.portrait.Length > 0 && data.portrait != "0" ) {
                Managers.Sprite.SwapSprite(Portrait, TSprite.Card, data.portrait);
            }
            else {
                Managers.Sprite.SwapSprite(Portrait, TSprite.UI, "tutorial_katana.png");
            }

        } else {
            NameLabel.text = string.Empty;
            DescriptionLabel.text = string.Empty;
            ViewAchievementButton.gameObject.SetActive(false);
        }
        achievementList.ForceUpdate();
    }


    /// <summary>
    /// Returns 0 when no achievement is loaded.
    /// </summary>
    public int getSelectedAchievement() {
        if(data) {
            return data.achievement_id;
        }
        return 0;
    }


    public void OnViewAchievement() {
        // Types 1 and 5 both open the upgrade screen. Any other type only closes the popup.
        switch(data.type) {
            case 1:
            case 5:
                navBar.UpgradeTapped();
                break;
            case 2:
                navBar.HuntingTapped();
                break;
            case 3:
                navBar.FusionTapped();
                break;
            case 4:
                navBar.MissionsTapped();
                break;
        }
        ClosePopup();
    }


    private void setCard(int card_id) {
        CardReward.gameObject.SetActive(true);
        CardReward.LoadCard(card_id);
    }


    /// <summary>
    /// Only caches the list; it is displayed on the next OpenPopup.
    /// </summary>
    private void onDataUpdated(List<DataObject> dataList) {
        this.dataList = dataList;
    }
}
