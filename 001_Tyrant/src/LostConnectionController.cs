/*
 * Drives a lost-connection screen that tries to reach the server again. Awake creates two
 * LocalTimers: one fires every second to update the countdown text, and the other fires after
 * ReconnectWaitSeconds to test the connection. A test calls the server's "init" API in a
 * coroutine. On success the ResetScreen scene loads; on failure the original message returns and
 * the reconnect button appears. Tapping that button hides it, shows the gears and tests again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LostConnectionController : MonoBehaviour
{
	public tk2dTextMesh ReconnectCountDown;
	public float ReconnectWaitSeconds = 5.0f;
	public AudioClip ButtonTappedSound;
	public tk2dButton ReconnectButton;
	public Transform Gears;
	
	
	protected LocalTimer _reconnectTimer;
	protected LocalTimer _displayTimer;
	protected float _seconds;
	protected string _origMessage;

	// Use this for initialization
	void Awake ()
	{
		// Both timer intervals are read here in Awake, so a change to ReconnectWaitSeconds after
		// Awake does not reach the reconnect timer.
		_reconnectTimer = gameObject.AddComponent<LocalTimer>();
		_reconnectTimer.Interval = ReconnectWaitSeconds;
		_reconnectTimer.NotifyMethod = "OnReconnect";
		
		_displayTimer = gameObject.AddComponent<LocalTimer>();
		_displayTimer.Interval = 1.0f;
		_displayTimer.NotifyMethod = "OnUpdateDisplay";
		
		if (ReconnectCountDown != null)
			_origMessage = ReconnectCountDown.text;

		Gears.gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start ()
	{
	}

	void ResetTimers()
	{
		_seconds = ReconnectWaitSeconds;
		OnUpdateDisplay();		
		_displayTimer.StartTimer();
		_reconnectTimer.StartTimer();
	}
	
	void OnUpdateDisplay()
	{
		Debug.Log("seconds: " + _seconds);
		// The value is clamped to 0..ReconnectWaitSeconds, shown, then decremented. With 5 seconds
		// the text reads 5, 4, 3, 2, 1, 0 and then stays at 0, because -1 is clamped back to 0.
		_seconds = Mathf.Clamp(_seconds, 0.0f, ReconnectWaitSeconds);
		ReconnectCountDown.text = "Reconnecting in " + _seconds.ToString() + " seconds...";
		_seconds--;
	}
	
	void OnReconnect()
	{
		if (ReconnectCountDown != null)
			ReconnectCountDown.text = "Connecting...";
		
		StartCoroutine(TestConnection());
	}
	
	IEnumerator TestConnection()
	{
		SynapseServer server = new SynapseServer(Managers.App.SynapseServerUrl, PlayerPrefs.GetString("user_id"), PlayerPrefs.GetString("password"));

		WWW result = server.CallAPI("init");
		yield return result;

		Debug.Log(result.error);
		
		// A null WWW error counts as connected; any error text counts as a failure.
		OnConnectionResult(result.error == null);
	}
	
	void OnConnectionResult(bool connected)
	{
		if (connected)
		{
			Application.LoadLevel("ResetScreen");
		}
		else
		{
			if (ReconnectCountDown)
				ReconnectCountDown.text = _origMessage;
			
			Gears.gameObject.SetActive(false);
			ReconnectButton.gameObject.SetActive(true);
		}
	}

    public void ReconnectTapped()
	{
		ReconnectButton.gameObject.SetActive(false);
		Gears.gameObject.SetActive(true);
		OnReconnect();
	}
}
