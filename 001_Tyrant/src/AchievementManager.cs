/*
 * Holds the latest achievement list and the list of newly completed achievements, and announces
 * each one through the messenger. The completed broadcast is held back while the battle screen is
 * current, so BroadcastCompleted can resend the stored list later, and ClearCompleted drops it.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Managers/Achievement Manager")]
public class AchievementManager : GameManager {

	private List<DataObject> _achievements;
	private List<DataObject> _completed;
	
	/// <summary>
	/// False for both a null list and an empty list, so callers need not check for null.
	/// </summary>
	public bool HasCompleted {
		get { return _completed != null && _completed.Count > 0; }
	}
	
	public override void Startup() {
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}
	
	public void UpdateAchievements(List<DataObject> data) {
		_achievements = data;
		Messenger<List<DataObject>>.Broadcast("ACHIEVEMENTS_UPDATED", _achievements);
	}
	
	public void UpdateCompleted(List<DataObject> data) {
		_completed = data;
        //This is here to avoid broadcasting messages in combat.
        if(Managers.ScreenMgr.CurrentScreen == TScreen.Battle) {
            return;
        }
		Messenger<List<DataObject>>.Broadcast("ACHIEVEMENTS_COMPLETED", _completed);
	}
	
	public void BroadcastCompleted() {
		Messenger<List<DataObject>>.Broadcast("ACHIEVEMENTS_COMPLETED", _completed);
	}
	
	public void ClearCompleted() {
		_completed = null;
	}
	
}
