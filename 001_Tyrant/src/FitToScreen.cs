/*
 * On wake, stretches a sliced sprite to the active camera's screen extents on each axis that is
 * flagged, and keeps its own size on the other axes. ResizeTarget must be assigned before Awake
 * runs.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Fit To Screen")]
public class FitToScreen : MonoBehaviour {
	public tk2dSlicedSprite ResizeTarget;
	
	public bool FitWidth = false;
	public bool FitHeight = false;
	
	void Awake() {
		Resize();
	}

	void Start() {
	
	}
	
	void Update() {
	
	}
	
	private void Resize() {
		tk2dCamera camera = Managers.ScreenMgr.ActiveCamera;
		float width = FitWidth ? camera.ScreenExtents.width : ResizeTarget.dimensions.x;
		float height = FitHeight ? camera.ScreenExtents.height : ResizeTarget.dimensions.y;
		
		ResizeTarget.dimensions = new Vector3(width, height);
	}
}
