using UnityEngine;
using Tyrant.Data;

/// <summary>
/// Popup controller for the commander banter popup.
/// </summary>
[AddComponentMenu("Tyrant/Combat/Banter Popup")]
public class CombatBanterPopup : Popup
{
	// Unity linked fields
	public tk2dSprite CommanderPicture;

	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();
	}

	protected override void Update() {
		base.Update();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Updates the modal with the banter
	/// </summary>
	public void DisplayBanter(int commanderID, string banter) {
		// An unknown commander ID falls back to a blank Card, so the popup still opens.
		Card commander = Managers.Card.GetCardByID(commanderID) ?? new Card();
		Managers.Sprite.SwapSprite(CommanderPicture, TSprite.Card, commander.Picture);
		OpenPopup(commander.Name, banter);
	}

	/// <summary>
	/// User tapped the ok button
	/// </summary>
	public void OKButtonTapped() {
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		// Listeners waiting on this message resume only after the player dismisses the popup.
		Messenger.Broadcast("COMBAT_BANTER_COMPLETE");
	}
}
