/*
 * A frame-driven timer that sends NotifyMethod as a message to this object every Interval seconds
 * once StartTimer is called. With RunOnce set, it fires once and then removes itself.
 */
using UnityEngine;

public class LocalTimer : MonoBehaviour {
	
	public float Interval = 1.0f;
	
	public string NotifyMethod;
	public bool RunOnce;
	
	private bool _isRunning = false;
	private float _lastNotify = 0.0f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(!_isRunning) {
			return;	
		}
		
		// Pause and resume leave _lastNotify untouched, so time spent paused counts toward the
		// next interval.
		if(Time.time - _lastNotify >= Interval) {
			_lastNotify = Time.time;
			
			gameObject.SendMessage(NotifyMethod);
			
			if(RunOnce) {
				_isRunning = false;
				Destroy(this);	
			}
		}
	}
	
	public void StartTimer() {
		_lastNotify = Time.time;
		_isRunning = true;
	}
	
	public void PauseTimer() {
		_isRunning = false;
	}
	
	public void ResumeTimer() {
		_isRunning = true;
	}
	
	public void StopTimer() {
		_isRunning = false;
	}
}
