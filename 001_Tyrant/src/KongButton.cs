using UnityEngine;

public class KongButton : MonoBehaviour {
	public tk2dTextMesh activeLabel;
	public bool alwaysVisible = true;
	
	private PelneRioObject _kong;
	
	// Use this for initialization
	void Start () {
		// Without an object named "Sollenex", the button does nothing and the label stays as
		// authored.
		GameObject kongObject = GameObject.Find("Sollenex");
		if(kongObject != null) _kong = kongObject.GetComponent<PelneRioObject>();
		if(_kong != null) _kong.SetCallback(Refresh);
		Refresh(true);
	}
	
	void OnDestroy() {
		// Clears the callback so it no longer targets this destroyed button.
		if(_kong != null) _kong.SetCallback(null);
	}
	
	void Refresh(bool val) {
		if(_kong == null) return;
		
		if(activeLabel != null) {
			if(_kong.IsGuest()) {
				activeLabel.text = "Inactive";
				activeLabel.color = Color.red;
			} else {
				activeLabel.text = "Active";
				activeLabel.color = Color.green;
			}
		}

		// If not always visible, the button hides itself once a login has ever happened. Nothing
		// here shows it again.
		if(!alwaysVisible && _kong.IsEverLogged) {
			gameObject.SetActive(false);
		}
	}
	
	public void OnKongButton() {
		if(_kong != null) _kong.OnKongButton();
	}
}
