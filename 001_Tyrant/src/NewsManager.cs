/*
 * Holds the news list from the initialization response and reports whether news newer than the
 * last shown item exists, remembering the newest shown date in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Managers/News Manager")]
public class NewsManager : GameManager
{
    List<ServiceNewsData> _news;
    bool _isHiddenSession = false;

    public List<ServiceNewsData> CurrentNews
    {
        get { return _news; }
    }

    /// <summary>
    /// Reading this has side effects: once a tutorial is seen, the session stays hidden for this
    /// manager's lifetime, and a true result stores the newest date, so the next read returns false
    /// until a different date arrives.
    /// </summary>
    public bool isNew
    {
        get
        {
            bool retVal = false;

            if (Managers.Tutorial.InTutorial)
            {
                _isHiddenSession = true;
            }

            if (!_isHiddenSession && _news.Count > 0)
            {
                if (PlayerPrefs.HasKey("last_news"))
                {
                    // Only the last entry's Date string is compared with the stored one.
                    retVal = (_news[_news.Count - 1].Date != PlayerPrefs.GetString("last_news"));
                }
                else
                {
                    retVal = true;
                }

                if (retVal)
                {
                    PlayerPrefs.SetString("last_news", _news[_news.Count - 1].Date);
                }
            }

            return retVal;
        }
    }

    public override void Startup()
    {
        Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        
        // Falls back to an empty list so isNew can check Count.
        _news = Managers.Initialization.LastResponse.News ?? new List<ServiceNewsData>();

        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        _status = TManagerStatus.Shutdown;
    }

    void OnInitialDataUpdated()
    {
        _news = Managers.Initialization.LastResponse.News;
    }
}
