// Stands in for 2D Toolkit's tk2dButton. There is no touch screen: Tap() does what a tap on the
// button does, sending messageName to targetObject unless the button is disabled or inactive.
// Nothing is drawn, so the up/down/pressed sprites and the press scale are only kept.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public Camera viewCamera;
    public string buttonDownSprite;
    public string buttonUpSprite;
    public string buttonPressedSprite;
    public float targetScale;
    public GameObject targetObject;
    public string messageName = string.Empty;

    public void Tap()
    {
        if (!enabled || !gameObject.activeInHierarchy || targetObject == null || string.IsNullOrEmpty(messageName))
        {
            return;
        }
        targetObject.SendMessage(messageName);
    }

    // Nothing is drawn, so there are no sprite ids to look up.
    public void UpdateSpriteIds()
    {
    }
}
