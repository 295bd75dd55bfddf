// Stands in for 2D Toolkit's tk2dCamera and tk2dCameraAnchor. The camera is pixel perfect at the
// screen's size: one unit per screen pixel, from its position at the lower left corner. An
// enabled anchor keeps its object at an anchor point of its camera's screen plus an offset.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 1024;

    public Vector2 ScaledResolution
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    public Rect ScreenExtents
    {
        get { return new Rect(0, 0, Screen.width, Screen.height); }
    }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public tk2dBaseSprite.Anchor AnchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
    public Vector2 AnchorOffsetPixels = Vector2.zero;
    public Camera AnchorCamera;

    void Update()
    {
        ForceUpdateTransform();
    }

    public void ForceUpdateTransform()
    {
        tk2dCamera cam = AnchorCamera == null ? null : AnchorCamera.GetComponent<tk2dCamera>();
        if (cam == null)
        {
            return;
        }
        Rect extents = cam.ScreenExtents;
        int column = (int)AnchorPoint % 3, row = (int)AnchorPoint / 3;
        Vector3 origin = AnchorCamera.transform.position;
        transform.position = new Vector3(
            origin.x + extents.x + extents.width * column / 2 + AnchorOffsetPixels.x,
            origin.y + extents.y + extents.height * row / 2 + AnchorOffsetPixels.y,
            transform.position.z);
    }
}
