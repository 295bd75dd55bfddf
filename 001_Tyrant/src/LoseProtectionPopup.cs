/*
 * Confirmation popup that keeps a callback when opened, runs it and then closes when OK is tapped,
 * and simply closes when the close button is tapped.
 */
using UnityEngine;
using Tyrant;

[AddComponentMenu("Tyrant/Hunting/Lose Protection Popup")]
public class LoseProtectionPopup : Popup 
{
    public AudioClip SuccessSound;
    CallbackConfirm callback;

	public void OpenPopup(CallbackConfirm callback)
	{
        this.callback = callback;
        OpenPopup();
	}

    public void OKTapped()
    {
        callback();
        ClosePopup();
    }

    public void CloseButtonTapped()
    {
        ClosePopup();
    }

}
