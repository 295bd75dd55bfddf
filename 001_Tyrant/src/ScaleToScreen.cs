/*
 * In Awake, scales ResizeTarget evenly by the active camera's screen width divided by its native
 * width; for example, 2048 over 1024 gives 2. The y scale reuses the x factor, so the aspect ratio
 * is kept.
 */
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/UI/Scale To Screen")]
public class ScaleToScreen : MonoBehaviour
{
    public tk2dSprite ResizeTarget;

    void Awake()
    {
        Resize();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void Resize()
    {
        var cam = Managers.ScreenMgr.ActiveCamera;

        float scaleX = cam.ScreenExtents.width / cam.nativeResolutionWidth;
        float scaleY = scaleX;

        ResizeTarget.scale = new Vector3(scaleX, scaleY, 1);
    }
}
