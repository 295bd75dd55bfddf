/*
 * Shows the player's name, arena rating and battle reward progress. It redraws once at Start and
 * on each player data or battle info update message.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Arena/Battle Info Panel")]
public class BattleInfoPanel : MonoBehaviour {
    public string           NoRewardsMessage = "More Gold tomorrow";

    public tk2dTextMesh     PlayerName;
    public tk2dTextMesh     ArenaRating;
    public tk2dTextMesh     RewardsText;
    public tk2dSlicedSprite RewardsBar;

    /// <summary>
    /// Full bar width, read from the sprite at Awake. Later widths are fractions of it.
    /// </summary>
    protected float         _rewardBarWidth;
    
//  virtual
    
    private void Awake() {
        _rewardBarWidth = RewardsBar.dimensions.x;
        Messenger.AddListener("PLAYER_DATA_UPDATED", Refresh);
        Messenger.AddListener("PLAYER_BATTLE_INFO_UPDATED", Refresh);
    }


    private void Start() {
        Refresh();
    }


    private void OnDestroy() {
        Messenger.RemoveListener("PLAYER_DATA_UPDATED", Refresh);
        Messenger.RemoveListener("PLAYER_BATTLE_INFO_UPDATED", Refresh);
    }
    
//  custom
    
    public void Refresh() {
        PlayerName.text = Managers.Player.PlayerName;
        ArenaRating.text = Managers.Player.ArenaRating.ToString();
        // With no rewards left, the message replaces the battle count and the bar is hidden.
        if(Managers.Player.BattlesRewardsRemaining == 0) {
            RewardsText.text = NoRewardsMessage;
            RewardsBar.gameObject.SetActive(false);
        } else {
            RewardsText.text = string.Format("{0} of {1} battles",
                                             Managers.Player.BattlesFought,
                                             Managers.Player.BattlesRewarded);
            // The bar shrinks as rewards run out. For example, 3 remaining of 10 with a 200-unit
            // bar gives a width of 60. The float cast avoids integer division, which would give 0
            // here.
            float barWidth = ((float)Managers.Player.BattlesRewardsRemaining / Managers.Player.BattlesRewarded) * _rewardBarWidth;
            RewardsBar.dimensions = new Vector2(barWidth, RewardsBar.dimensions.y);
            RewardsBar.gameObject.SetActive(true);
        }
    }
}
