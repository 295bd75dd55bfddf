/*
 * Asks the player to confirm a store purchase, showing a name, a description and a price. The
 * controller records the pending transaction before opening it, so Yes only has to tell the
 * controller to repeat that transaction without asking again.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Store Confirm Purchase")]
public class StoreConfirmPurchase : Popup {
	public tk2dTextMesh PriceText;
	public tk2dTextMesh TitleLabel;
	public tk2dTextMesh DetailLabel;
	
	public tk2dSprite PriceIcon;
	
	protected StoreController _controller;
	
	void Start () {
	}
	
	public void OpenPopup(StoreController controller, string name, string desc, int goldPrice, int warBondPrice) {
		this._controller = controller;
		
		this.TitleLabel.text = name;
		this.DetailLabel.text = desc;
		
		// A positive gold price shows the gold icon; otherwise the war bond price and icon are
		// shown, even when that price is 0.
		if (goldPrice > 0) {
			this.PriceIcon.spriteId = this.PriceIcon.GetSpriteIdByName("icon_gold");
			this.PriceText.text = goldPrice.ToString();
		} else {
			this.PriceIcon.spriteId = this.PriceIcon.GetSpriteIdByName("icon_warbond");
			this.PriceText.text = warBondPrice.ToString();
		}
		
		this.OpenPopup();
		
		Managers.Tutorial.SendEvent("confirmPopup", "1");		
	}
	
	public void YesTapped() {
		Managers.Audio.PlaySound(this.ButtonTappedSound);
		this.ClosePopup();
		
		// This is a little redundant, but fine.
		this._controller.BuyAgain();
	}
	
	public void NoTapped() {
		Managers.Audio.PlaySound(this.ButtonTappedSound);
		this.ClosePopup();
	}
}
