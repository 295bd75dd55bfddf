using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// manages versioned data including missions, cards, and items
/// </summary>
[AddComponentMenu("Tyrant/Managers/Data Manager")]
public class DataManager : GameManager
{
    /// <summary>
    /// urls for downloading data files
    /// </summary>
	public string[] XmlUrl;
    
    /// <summary>
    /// gets the last version content was downloaded from
    /// </summary>
    public string LastVersion
    {
        get
        {
            // Returns "0" until a full download has completed once.
            return PlayerPrefs.HasKey("lastversion") ? PlayerPrefs.GetString("lastversion") : "0";
        }
    }

    /// <summary>
    /// gets the current content data
    /// </summary>
    public string MissionsData
    {
        get
        {
            return PlayerPrefs.HasKey("missionsdata") ? PlayerPrefs.GetString("missionsdata") : string.Empty;
        }
    }

    /// <summary>
    /// gets the current card data
    /// </summary>
    public string CardsData
    {
        get
        {
            return PlayerPrefs.HasKey("cardsdata") ? PlayerPrefs.GetString("cardsdata") : string.Empty;
        }
    }

    /// <summary>
    /// gets the current item data
    /// </summary>
    public string ItemsData
    {
        get
        {
            return PlayerPrefs.HasKey("itemsdata") ? PlayerPrefs.GetString("itemsdata") : string.Empty;
        }
    }

    /// <summary>
    /// gets the current fusion data
    /// </summary>
    public string FusionData
    {
        get
        {
            return PlayerPrefs.HasKey("fusiondata") ? PlayerPrefs.GetString("fusiondata") : string.Empty;
        }
    }

    /// <summary>
    /// gets the current codex data
    /// </summary>
    public string CodexData
    {
        get
        {
            return PlayerPrefs.HasKey("codexdata") ? PlayerPrefs.GetString("codexdata") : string.Empty;
        }
    }

    /// <summary>
    /// gets the current level data
    /// </summary>
    public string LevelsData
    {
        get
        {
            return PlayerPrefs.HasKey("levelsdata") ? PlayerPrefs.GetString("levelsdata") : string.Empty;
        }
    }

    /// <summary>
    /// gets the current tutorial data
    /// </summary>
    public string TutorialData
    {
        get
        {
            return PlayerPrefs.HasKey("tutorialdata") ? PlayerPrefs.GetString("tutorialdata") : string.Empty;
        }
    }

    /// <summary>
    /// True when any of the seven cached files is empty or absent.
    /// </summary>
    bool IsDataMissing
    {
        get
        {
            return string.IsNullOrEmpty(MissionsData) ||
                string.IsNullOrEmpty(CardsData) ||
                string.IsNullOrEmpty(ItemsData) ||
                string.IsNullOrEmpty(FusionData) ||
                string.IsNullOrEmpty(CodexData) ||
                string.IsNullOrEmpty(LevelsData) ||
                string.IsNullOrEmpty(TutorialData);
        }
    }

    /// <summary>
    /// number of data files loaded so far
    /// </summary>
    int _itemsLoaded;

    /// <summary>
    /// indicates that data is currently being downloaded
    /// </summary>
    bool _isLoading;

    /// <summary>
    /// Startup this instance.
    /// </summary>
    public override void Startup()
    {
        Refresh();
	}

    /// <summary>
    /// handles any cleanup tasks for the manager
    /// </summary>
    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    void CheckSynchronized()
    {
        // Reloads when the init version differs from the version of the last complete download, or
        // when any file is missing.
        if (Managers.Initialization.Version != LastVersion || IsDataMissing)
        {
            Refresh();
        }
        else
        {
            _status = TManagerStatus.Started;
        }
    }

	/// <summary>
	/// reloads all data files
	/// </summary>
	public void Refresh()
	{
		// A refresh already in progress is left to finish, and a second call starts nothing.
		if (_isLoading)
			return;
					
		_isLoading = true;
		// Status stays Shutdown until every file is stored, so the manager does not report started
		// on partial data.
		_status = TManagerStatus.Shutdown;
		_itemsLoaded = 0;

        // set up urls that are sent by init call
        if (Managers.Initialization.LastResponse.TutorialFile != null)
            XmlUrl[0] = "assets/" + Managers.Initialization.LastResponse.TutorialFile;
        if (Managers.Initialization.LastResponse.MissionFile != null)
            XmlUrl[1] = "assets/" + Managers.Initialization.LastResponse.MissionFile;


        // XmlUrl needs exactly seven entries: seven loads start, and completion waits for
        // XmlUrl.Length of them. The index order fixes which key each file is cached under.
        StartCoroutine(LoadData(XmlUrl[0], "tutorialdata"));
        StartCoroutine(LoadData(XmlUrl[1], "missionsdata"));
        StartCoroutine(LoadData(XmlUrl[2], "cardsdata"));
        StartCoroutine(LoadData(XmlUrl[3], "itemsdata"));
        StartCoroutine(LoadData(XmlUrl[4], "fusiondata"));
        StartCoroutine(LoadData(XmlUrl[5], "codexdata"));
        StartCoroutine(LoadData(XmlUrl[6], "levelsdata"));
	}
	    
    IEnumerator LoadData(string resourceURL, string key)
    {
        // The tick count makes each URL unique, so no cached copy is served.
        string url = string.Format("{0}{1}?p={2}", Managers.App.SynapseServerUrl, resourceURL, System.DateTime.Now.Ticks);
        WWW www = new WWW(url);
        yield return www;

        // retry on error              
        if (www.error != null)
        {
            // A failed download is retried in a new coroutine, repeating until it succeeds. Only
            // successes count toward completion.
            StartCoroutine(LoadData(resourceURL, key));
            yield break;
        }

        PlayerPrefs.SetString(key, www.text);
        OnLoaded();
    }

    void OnLoaded()
    {
        _itemsLoaded++;
        if (_itemsLoaded == XmlUrl.Length)
            OnComplete();
    }

    void OnComplete()
    {
        // The version is saved only after all files are stored, so an interrupted refresh is
        // repeated on the next check.
        PlayerPrefs.SetString("lastversion", Managers.Initialization.Version);
        _isLoading = false;
        _status = TManagerStatus.Started;
    }
}
