/*
 * Sizes the card wall for the device in Awake: 1.5x scale with a 2x4 grid on phones, and normal
 * scale with 3x6 otherwise. Each ShowCardwall opens the popup, then rebuilds the wall.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Home/Cardwall Popup")]
public class CardwallPopup : Popup {

	public CardwallGrid cardwall;
	

	
	void Awake() {
		if (PhoneDoubleSize.isPhone) {
			cardwall.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			cardwall.gridRows = 2;
			cardwall.gridCols = 4;
		}
		else {
			cardwall.gameObject.transform.localScale = Vector3.one;
			cardwall.gridRows = 3;
			cardwall.gridCols = 6;
		}
		
	}
	
	public void ShowCardwall() {
		OpenPopup();
		cardwall.Refresh();
	}
	
	
	
}
