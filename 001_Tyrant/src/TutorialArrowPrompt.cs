/*
 * Points a tutorial arrow at the first loaded TutorialElement whose ElementID matches. The arrow
 * is parented to that element at the tutorial layer depth and flipped or mirrored according to the
 * element's settings.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Arrow Prompt")]
public class TutorialArrowPrompt : MonoBehaviour {
	public TutorialElement Origin;

	void Start() {
	
	}

    public string OriginID { get { return Origin == null ? string.Empty : Origin.ElementID; } }

	public bool Prompt(string originID) {
		TutorialElement target = null;
		foreach( TutorialElement element in FindObjectsOfType(typeof(TutorialElement)) as TutorialElement[]) {
			if(element.ElementID == originID) { target = element; break; }
		}
		
		if(target == null) { 
			// For an unknown ID, only Origin is cleared and the arrow stays where it was, so
			// OriginID then returns empty.
			Origin = null;
			Debug.LogWarning("unknown tutorial element: "+originID);
			return false;
		}
		
		Origin = target; 
			
		transform.position = new Vector3(target.transform.position.x, target.transform.position.y,Managers.ScreenMgr.TutorialLayer);
		transform.parent = target.transform;
		// Zeroing the local X and Y after parenting centres the arrow on the target, while keeping
		// the tutorial-layer depth set just before.
		transform.localPosition = new Vector3(0.0f, 0.0f, transform.localPosition.z);
		
		if(target.Orientation == TPromptOrientation.PointingDown) {
			transform.localRotation = new Quaternion(0.0f,0.0f,180.0f, 0.0f);
		} else {
			transform.localRotation = Quaternion.identity;
		}
		
		if(target.MirrorHand) {
			transform.localScale = new Vector3(-1.0f, 1.0f,1.0f);
		} else {
			transform.localScale = Vector3.one;
		}

		
		return true;
	}
}
