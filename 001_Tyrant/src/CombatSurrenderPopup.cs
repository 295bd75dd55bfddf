/*
 * On OK, closes the popup and broadcasts COMBAT_SURRENDER_CONFIRMED. On Cancel, it only closes.
 * Both play the tap sound.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Surrender Popup")]
public class CombatSurrenderPopup : Popup
{
    public void OKButtonTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        this.ClosePopup();
        Messenger.Broadcast("COMBAT_SURRENDER_CONFIRMED");
    }

    public void CancelButtonTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        this.ClosePopup();
    }
}
