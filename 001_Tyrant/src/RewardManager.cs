/*
 * Turns the latest initialization response into announcement broadcasts on each ANNOUNCEMENT_CHECK
 * while keeping the daily bonus state, and claims the bonus through the service, passing the
 * returned user data to PlayerManager.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Managers/Reward Manager")]
public class RewardManager : GameManager
{
    bool _dailyBonusAvailble;
    int _dailyBonusConsecutiveDays;

    public bool DailyBonusAvailable
    {
        get { return _dailyBonusAvailble; }
    }

    public int DailyBonusConsecutiveDays
    {
        get { return _dailyBonusConsecutiveDays; }
    }

    public List<Tyrant.Utils.DataObject> latestReports
    {
        get;
        private set;
    }

    public override void Startup()
    {
        Messenger.AddListener("ANNOUNCEMENT_CHECK", OnCheckAnnouncements);
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        Messenger.RemoveListener("ANNOUNCEMENT_CHECK", OnCheckAnnouncements);
        _status = TManagerStatus.Shutdown;
    }

    void OnCheckAnnouncements()
    {
        // Without a response yet, nothing is broadcast and the earlier bonus state is kept.
        if (Managers.Initialization.LastResponse == null)
            return;

        InitResponse r = Managers.Initialization.LastResponse;

        latestReports = r.reports;

        if(latestReports != null && latestReports.Count > 0)
        {
            Messenger.Broadcast("NEW_REPORTS_AVAILABLE");
        }


        string eventBannerName = r.EventBanner;

        // The event counts only if a banner is named and its end time is still ahead of the game
        // clock.
        if (!string.IsNullOrEmpty(eventBannerName) && r.EventEndTime - Managers.GameTime.seconds > 0)
        {
            Messenger.Broadcast("SPECIAL_EVENT_AVAILABLE");
        }

        _dailyBonusAvailble = r.Response.DailyBonus;
        _dailyBonusConsecutiveDays = r.Response.DailyBonusConsecutiveDays;

        if (_dailyBonusAvailble)
        {
            Messenger.Broadcast("DAILY_BONUS_AVAILABLE");
        }
    }

    public void UseDailyBonus()
    {
        // Guarded by the flag from the last announcement check; the flag is not changed here.
        if (DailyBonusAvailable)
        {
            StartCoroutine(_service.UseDailyBonus(OnDailyBonusUsed));
        }
    }

    private void OnDailyBonusUsed(UseDailyBonusResponse response)
    {
        if (response.Response.Result)
        {
            // On success the player data is replaced first, so listeners of DAILY_BONUS_USED see
            // the updated currencies.
            Managers.Player.UpdateUserData(response.UserData);
            Messenger<UseDailyBonusResponse>.Broadcast("DAILY_BONUS_USED", response);
        }
        else
        {
            // On failure the server's result message is passed on to listeners.
            Messenger<string>.Broadcast("DAILY_BONUS_FAILED", response.Response.ResultMessage);
        }
    }
}
