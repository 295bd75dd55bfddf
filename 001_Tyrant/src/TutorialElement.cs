/*
 * Marks an object the tutorial can point at by ElementID. From wake until it is destroyed, it
 * listens for highlight messages: when the ID matches, it turns its Highlight object on and can
 * move the tutorial message. It also listens for deselect-all messages, which turn the highlight
 * off.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Element")]
public class TutorialElement : MonoBehaviour {
	public string ElementID;
	public TPromptOrientation Orientation;
	public TutorialHighlight Highlight;
	public bool MirrorHand;
	public bool OverrideMessagePosition = false;
	public tk2dBaseSprite.Anchor MessagePosition = tk2dBaseSprite.Anchor.UpperCenter;
	public Vector2 MessageOffset = new Vector2(0.0f, 0.0f);
	
	void Awake() {
		Messenger<string>.AddListener("TUTORIAL_HIGHLIGHT_ELEMENT", OnHighlight);
		Messenger.AddListener("TUTORIAL_DESELECT_ALL", Deactivate);
		// The element starts unhighlighted until the tutorial asks for it.
		Deactivate();
	}

	void Start() {
	
	}

    void OnDestroy() {
		// The listeners are removed here so later broadcasts do not call into a destroyed element.
		Messenger<string>.RemoveListener("TUTORIAL_HIGHLIGHT_ELEMENT", OnHighlight);
		Messenger.RemoveListener("TUTORIAL_DESELECT_ALL", Deactivate);
	}

	private void OnHighlight(string id) {
		if(id == ElementID) { 
			Activate(); 
			if(OverrideMessagePosition) {
				Managers.Tutorial.RepositionMessage(MessagePosition, MessageOffset);
			}
		}
	}
	
	public void Activate() {
		if(Highlight != null) {
			Highlight.gameObject.SetActive(true);
		}
	}
	
	public void Deactivate() {
		if(Highlight != null) {
			Highlight.gameObject.SetActive(false);
		}
	}
}
