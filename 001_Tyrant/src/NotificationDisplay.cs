/*
 * Shows a one-shot message. Notify fills in the text, optionally fits the background frame around
 * it, then fades both out and destroys the whole object when the fade ends.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Notification Display")]
public class NotificationDisplay : MonoBehaviour
{
    public tk2dSlicedSprite BackgroundFrame;
    public tk2dTextMesh MessageSlot;

    public bool AutoSize = true;
    public float Padding = 10;

    void Start()
    {

    }

    public void Notify(string message, float delay, float fadeTime)
    {
        MessageSlot.text = message;

        if (AutoSize)
        {
            var textSize = MessageSlot.GetComponent<MeshFilter>().sharedMesh.bounds.size;
            // Padding is added once to each dimension, so a 200 by 30 text mesh with Padding 10
            // gets a 210 by 40 frame.
            BackgroundFrame.dimensions = new Vector2(textSize.x + Padding, textSize.y + Padding);
        }

        DoFade(delay, fadeTime);
    }

    void DoFade(float delay, float fadeTime)
    {
        var dic = new Hashtable();
        // The fade starts from the frame's current alpha. iTween calls the onupdate and oncomplete
        // methods by name, so those methods must keep these names.
        dic.Add("from", BackgroundFrame.color.a);
        dic.Add("to", 0f);
        dic.Add("time", fadeTime);
        dic.Add("delay", delay);
        dic.Add("onupdate", "FadeToBlackCallBack");
        dic.Add("oncomplete", "FadeToBlackComplete");

        iTween.ValueTo(gameObject, dic);
    }

    void FadeToBlackCallBack(float newValue)
    {
        // The text takes the frame's alpha value, and both colours keep their own RGB.
        BackgroundFrame.color = new Color(
            BackgroundFrame.color.r,
            BackgroundFrame.color.g,
            BackgroundFrame.color.b,
            newValue);

        MessageSlot.color = new Color(
            MessageSlot.color.r,
            MessageSlot.color.g,
            MessageSlot.color.b,
            newValue);
    }

    void FadeToBlackComplete()
    {
        Destroy(gameObject);
    }
}
