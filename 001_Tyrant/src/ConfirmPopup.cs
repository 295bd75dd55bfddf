/*
 * A popup whose OK tap closes it through the screen manager and then runs the optional confirm
 * callback set beforehand.
 */
using UnityEngine;

public class ConfirmPopup : Popup {
 
    protected Callback _confirmCallback;
    
    public void setConfirmCallback(Callback callback) {
        _confirmCallback = callback;
    }
	
	public void OKTapped() {
		Managers.ScreenMgr.Close(this);

        if (_confirmCallback != null) {
            _confirmCallback.Invoke();
          
        }
	}
}
