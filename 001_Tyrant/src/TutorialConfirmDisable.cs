/*
 * A popup asking whether to turn the tutorial off. Yes sets the player's tutorial setting to -1,
 * and No asks the tutorial manager to update. Either choice plays its sound, hides the popup and
 * destroys its object. Showing anchors the popup to the first tk2dCamera found, at the tutorial
 * layer depth.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Confirm Disable")]
public class TutorialConfirmDisable : MonoBehaviour {

	public AudioClip YesTappedSound;
	public AudioClip NoTappedSound;

    void Start() {

	}

	public void YesTapped() {
		Managers.Audio.PlaySound(YesTappedSound);
		Managers.Player.TutorialSetting = -1;
		ClosePopup();
	}

	public void NoTapped() {
		Managers.Audio.PlaySound(NoTappedSound);
		Managers.Tutorial.UpdateTutorial();
		ClosePopup();
	}

    public virtual void OpenPopup() {
        Show();
    }

    public virtual void ClosePopup() {
        Hide();
        DestroyObject(gameObject);
    }

    private void Show() {
        tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (anchor == null) {
            anchor = gameObject.AddComponent<tk2dCameraAnchor>();
            anchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
        }
        anchor.AnchorCamera = ((tk2dCamera)FindObjectOfType(typeof(tk2dCamera))).camera;
        anchor.enabled = true;
        transform.position = new Vector3(transform.position.x, transform.position.y, Managers.ScreenMgr.TutorialLayer);
    }

    private void Hide() {
        tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (anchor != null) {
            anchor.enabled = false;
        }
        // The anchor is disabled first so it does not pull the popup back on screen. Moving it to
        // x -1000 then takes it out of view.
        transform.position = new Vector3(-1000.0f, 0.0f, transform.position.z);
    }
}
