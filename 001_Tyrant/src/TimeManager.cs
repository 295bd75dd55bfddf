/*
 * Estimates the current server time in seconds. Each init response stores a server timestamp
 * together with the local clock, and seconds adds the local time elapsed since then.
 */
using System;
using UnityEngine;
using Facebook.MiniJSON;

[AddComponentMenu("Tyrant/Managers/Time Manager")]
public class TimeManager : GameManager {
	private int _refServerTime;
	private DateTime _refDateTime;

	public override void Startup() {
		OnInitialDataUpdated ();
		Messenger.AddListener ("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown() {
		Messenger.RemoveListener ("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Shutdown;
	}

	private void OnInitialDataUpdated() {
		InitResponse response = Managers.Initialization.LastResponse;
		_refServerTime = response.serverTime;
		_refDateTime = DateTime.Now;
	}

	/// <summary>
	/// Elapsed time is cut to whole seconds. For example, serverTime 1000 read 90.7 local seconds
	/// ago gives 1090.
	/// </summary>
	public int seconds {
		get {
			int plusTime = (int)DateTime.Now.Subtract (_refDateTime).TotalSeconds;
			return plusTime + _refServerTime;
		}
	}
}
