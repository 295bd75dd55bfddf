/*
 * A tutorial message box. OpenPopup sets the text, shows the OK button only when confirmation is
 * wanted, hides the close button, and anchors the box to the first tk2dCamera found, at the
 * tutorial layer depth. OK tells the tutorial manager the message was confirmed, and Skip opens a
 * copy of the confirm-disable popup. Both hide the box by disabling its anchor and moving it to x
 * -1000 rather than destroying it, so it can be opened again.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Message")]
public class TutorialMessage : MonoBehaviour {
	public TextLabel DetailTextSlot;
	public AudioClip ButtonTappedSound;
	
	public tk2dButton OKButton;
	public tk2dButton CloseButton;
	
	public TutorialConfirmDisable ConfirmDisable;
	
	protected Callback _closeCallback;
	
	protected Vector2 _defaultOffset;
    protected tk2dBaseSprite.Anchor _defaultAnchorPos = tk2dBaseSprite.Anchor.UpperCenter;

	public string DetailText 
    { 
        get { return DetailTextSlot != null ? DetailTextSlot.text : string.Empty; }
        set{ 
            // With no slot assigned, setting the text is ignored and reading it gives empty.
            if(DetailTextSlot == null) { return; }
            DetailTextSlot.SetText(value);
        } 
    }

    protected virtual void Awake() {
        tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (anchor != null) {
            // The anchor settings captured at wake become the defaults that Show restores.
            _defaultAnchorPos = anchor.AnchorPoint;
            _defaultOffset = anchor.AnchorOffsetPixels;
        }
    }

    protected virtual void Start() {
	}
	
	protected virtual void OnDestroy() {
	}

	public virtual void OpenPopup(string detailText, bool showConfirm, bool isGuide=false) {
        DetailText = detailText;
        OKButton.gameObject.SetActive(showConfirm);
        CloseButton.gameObject.SetActive(false);

        Show();
    }

	public virtual void Reposition(tk2dBaseSprite.Anchor anchorPos, Vector2 offset) {
        tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (anchor != null) {
            anchor.AnchorPoint = anchorPos;
            anchor.AnchorOffsetPixels = offset;
        }
    }
	
	public virtual void ClosePopup() {
        Hide();
    }
	
	public void OKTapped() {
		Managers.Audio.PlaySound(ButtonTappedSound);
		
		Hide();
		
		Managers.Tutorial.ConfirmMessage();
	}
	
	public void SkipTutorialTapped() {
		Managers.Audio.PlaySound(ButtonTappedSound);
		
		Hide();
		
		// The confirm popup is a fresh clone of the prefab, and it destroys its own object when
		// closed.
		TutorialConfirmDisable confirmDisable = (TutorialConfirmDisable)Instantiate(ConfirmDisable);
		confirmDisable.OpenPopup();
	}

    private void Show() {
        tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (anchor == null) {
            anchor = gameObject.AddComponent<tk2dCameraAnchor>();
            anchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
        }
        anchor.AnchorCamera = ((tk2dCamera)FindObjectOfType(typeof(tk2dCamera))).camera;
        anchor.enabled = true;
        // Restoring the defaults here means a Reposition from a highlighted element lasts only
        // until the next OpenPopup.
        anchor.AnchorPoint = _defaultAnchorPos;
        anchor.AnchorOffsetPixels = _defaultOffset;
        transform.position = new Vector3(transform.position.x, transform.position.y, Managers.ScreenMgr.TutorialLayer);
    }

    private void Hide() {
        tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
        if (anchor != null) {
            anchor.enabled = false;
        }
        transform.position = new Vector3(-1000.0f, 0.0f, transform.position.z);
    }
}
