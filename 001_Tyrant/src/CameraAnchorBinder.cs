/*
 * On wake, points any tk2dCameraAnchor on this object at the screen manager's active camera, and
 * does nothing if there is none.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Camera Anchor Binder")]
public class CameraAnchorBinder : MonoBehaviour {

	void Awake() {
		tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if(anchor != null) {
			anchor.AnchorCamera = Managers.ScreenMgr.ActiveCamera.camera;
		}
	}

	void Start() {
	
	}

	void Update() {
	
	}
}
