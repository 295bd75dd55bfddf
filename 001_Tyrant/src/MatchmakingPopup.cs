/*
 * The cancel button asks the combat manager to cancel arena matchmaking and closes the popup at
 * once, without waiting for the cancel response.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Arena/Matchmaking Popup")]
public class MatchmakingPopup : Popup {
    
//  virtual
    protected override void Start() {
        base.Start();
    }
    
//  custom
    public void CancelTapped() {
        Managers.Combat.CancelArena();
        ClosePopup();
    }
}
