using UnityEngine;

/// <summary>
/// Controller for the enemy panel in a combat.
/// </summary>
[AddComponentMenu("Tyrant/Combat/Enemy Panel")]
public class CombatEnemyPanel : CombatArea
{
	public override void DrawCard(int cardUID, int cardID) {
		// The base call keeps the deck and hand counts in step with the player side.
		base.DrawCard(cardUID, cardID);
		Debug.Log("enemy panel draw card: " + cardUID + ", " + cardID);
	}

	public override void DisplayHand() {
		// Flags the popup to show time remaining
		this.HandPopup.ShowTimeRemaining = true;

		// Displays popup
		this.HandPopup.ShowHand();
	}

	public override void HideHand() {
		// Hides popup
		this.HandPopup.HideHand();
	}
}
