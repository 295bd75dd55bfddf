/*
 * Fetches leaderboard rankings, hunting rivals and battle reports from the service as coroutines
 * and rebroadcasts each response through Messenger under a fixed event name, so screens react to
 * events rather than to these calls. Startup and Shutdown only set the status flag.
 */
using UnityEngine;
using Tyrant.Hunting;

[AddComponentMenu("Tyrant/Managers/Stats Manager")]
public class StatsManager : GameManager {
	public override void Startup() {
		_status = TManagerStatus.Started;
	}

	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}

	public void GetBoardData(string board, string period, string rankType) {
		StartCoroutine(_service.GetBoardData(board, period, rankType, OnRankingsRetrieved));
	}

	private void OnRankingsRetrieved(GetRankingResponse response) {
		Messenger<GetRankingResponse>.Broadcast("RANKINGS_RETRIEVED", response);
	}

	public void GetRivalsData() {
		StartCoroutine (_service.GetHuntingRivals (OnRivalsUpdated));
	}

	/// <summary>
	/// Player data is refreshed before the broadcast, so listeners of HUNTING_RIVALS_UPDATED
	/// already see the updated user data.
	/// </summary>
	private void OnRivalsUpdated(GetRivalsResponse response) {
		Managers.Player.UpdateUserData (response.UserData);
		Messenger<GetRivalsResponse>.Broadcast("HUNTING_RIVALS_UPDATED", response);
	}

	public void GetReportsData() {
		StartCoroutine (_service.GetBattleReports (onReportsUpdated));
	}

	private void onReportsUpdated(GetReportsResponse response) {
		Messenger<GetReportsResponse>.Broadcast ("BATTLE_REPORTS_UPDATED", response);
	}
}
