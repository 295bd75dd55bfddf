/*
 * Wraps the on-screen keyboard. openKeyboard replaces any open session, and the owner must call
 * Update every frame, since this is not a component. While the keyboard is active, Update feeds
 * its text plus a blinking cursor to the update callback. When the keyboard is done, Update routes
 * to the complete or cancel callback and drops the keyboard.
 */
using UnityEngine;

public class KeyboardUtil {
	private const string CURSOR_INDICATOR = "|";
	
	private float _lastCursor = 0.0f;
	private string _cursorText;
	
	private float CursorRate = 1.0f;
	
	private TouchScreenKeyboard _keyboard;
	
	public KeyboardUtil() {
	
	}
	
	void Start () {
	
	}
	
	public void openKeyboard(string text, CallbackKeyboard updateCallback, CallbackKeyboard completeCallback, Callback cancelCallback) {
		// Cancelling first fires the previous session's cancel callback, before the new callbacks
		// replace it.
		cancelKeyboard();
		
		this.updateCallback = updateCallback;
		this.completeCallback = completeCallback;
		this.cancelCallback = cancelCallback;
		
		_keyboard = TouchScreenKeyboard.Open(text);
	}
	
	public void cancelKeyboard() {
		if(_keyboard != null) {
			if(cancelCallback != null) cancelCallback();
			
			_keyboard = null;
		}
	}
	
	public void completeKeyboard() {
		if(_keyboard != null) {
			completeCallback(_keyboard.text);
			
			_keyboard = null;
		}
		
	}
	
	public void Update () {
		if(_keyboard == null) {
			return;
		}
		
		// blinking cursor
		if(_lastCursor + CursorRate < Time.time) {
			_lastCursor = Time.time;
			
			// _cursorText starts as null, which does not compare equal to empty, so the first
			// toggle yields an empty string.
			_cursorText = _cursorText == string.Empty ? CURSOR_INDICATOR : string.Empty;
		}

		if(_keyboard != null) {
			if (_keyboard.active) {
				if (updateCallback != null) {
					updateCallback(_keyboard.text + _cursorText);
				}
			} else if(_keyboard.done) {
				if (_keyboard.wasCanceled) {
					cancelKeyboard();
				} else {
					completeKeyboard();
				}
				
			}
		}
	}

	private CallbackKeyboard updateCallback;
	private CallbackKeyboard completeCallback;
	private Callback cancelCallback;
}
