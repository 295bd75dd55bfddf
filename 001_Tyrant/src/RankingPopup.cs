/*
 * Popup holding a Leaderboard. Closing it also destroys its game object, and the close button
 * plays the close sound after the base handling.
 */
using UnityEngine;

public class RankingPopup : Popup {
    public Leaderboard      Rankings;

	public override void CloseButtonTapped() {
        base.CloseButtonTapped();
        Managers.Audio.PlaySound(CloseTappedSound);
	}

	public override void ClosePopup() {
        base.ClosePopup();
        Destroy(this.gameObject);
	}
}
