/*
 * Loads mission, locked mission, portal mission, location and star type records from one XML
 * string, then answers lookups and filters them against the player's completed missions. Startup
 * copies the two star reward amounts from the latest initialization response, copies them again on
 * every INITIAL_DATA_UPDATED broadcast, and starts the LoadData coroutine. LoadData fills the five
 * lists over several frames, broadcasts MISSIONS_UPDATED and marks the manager started through
 * OnDataLoaded. The lookups and filters read those lists, so they need loading to have finished
 * first; the filters also ask Managers.Player which missions are complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Tyrant.Data;


[AddComponentMenu("Tyrant/Managers/Mission Manager")]
public class MissionManager : GameManager
{
    /// <summary>
    /// Upper bound for a mission completion's Level; PlayerManager.AddMissionCompletion stops
    /// raising Level once it reaches this value.
    /// </summary>
    public const int MAX_LEVEL = 10;

    StaticDataProvider<Mission, MissionMapper>          _MissionDS;
    StaticDataProvider<Mission, LockedMissionMapper>    _LockedMissionDS;
    StaticDataProvider<Mission, PortalMissionMapper>    _PortalMissionDS;
    StaticDataProvider<Location, LocationMapper>        _LocationDS;
    StaticDataProvider<StarType, StarTypeMapper>        _StarTypeDS;

    List<Mission>                                       _Missions;
    List<Mission>                                       _LockedMissions;
    List<Mission>                                       _PortalMissions;
    List<Location>                                      _Locations;
    List<StarType>                                      _StarTypes;

    public int star2reward;
    public int star3reward;

    /// <summary>
    /// Start up this instance, registering for event handling and initializing variables.
    /// </summary>

    public override void Startup()
    {
        Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        // Called once directly so the rewards are set now and not only after the next broadcast;
        // it expects LastResponse to be present.
        OnInitialDataUpdated();
        
        StartCoroutine(LoadData(Managers.Data.MissionsData, OnDataLoaded));
    }

    public override void Shutdown()
    {
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        _status = TManagerStatus.Shutdown;
    }

    void OnInitialDataUpdated()
    {
        InitResponse response = Managers.Initialization.LastResponse;
        star2reward = response.Star2Reward;
        star3reward = response.Star3Reward;
    }
    
    IEnumerator LoadData(string xmlData, Callback callback)
    {
        Debug.Log("missions starting to load...");
        // Each yield return 0 waits one frame, so the parsing is spread over several frames
        // instead of stalling a single one.
        yield return 0;

        // All five providers read the same XML; the mapper type decides which records each one
        // extracts.
        _MissionDS = new StaticDataProvider<Mission, MissionMapper>(xmlData);
        _LockedMissionDS = new StaticDataProvider<Mission, LockedMissionMapper>(xmlData);
        _PortalMissionDS = new StaticDataProvider<Mission, PortalMissionMapper>(xmlData);
        _LocationDS = new StaticDataProvider<Location, LocationMapper>(xmlData);
        _StarTypeDS = new StaticDataProvider<StarType, StarTypeMapper>(xmlData);

        // A null result becomes an empty list, so later lookups return null or an empty list
        // instead of throwing.
        _Missions = _MissionDS.SelectAll() ?? new List<Mission>();

        yield return 0;

        _LockedMissions = _LockedMissionDS.SelectAll() ?? new List<Mission>();

        yield return 0;

        _PortalMissions = _PortalMissionDS.SelectAll() ?? new List<Mission>();

        yield return 0;

        _Locations = _LocationDS.SelectAll() ?? new List<Location>();

        yield return 0;

        _StarTypes = _StarTypeDS.SelectAll() ?? new List<StarType>();

        // The broadcast is sent before the callback marks the manager Started.
        Messenger.Broadcast("MISSIONS_UPDATED");

        callback();
    }

    void OnDataLoaded()
    {
        Debug.Log("missions loaded");
        _status = TManagerStatus.Started;
    }

    public Location LocationByID(int id)
    {
        return _Locations.FirstOrDefault(l => l.ID == id);
    }

    public Mission MissionByID(int id)
    {
        return _Missions.FirstOrDefault(m => m.ID == id);
    }

    public List<Location> GetLocations()
    {
        List<Location> locations = new List<Location>();
        foreach (Location l in _Locations)
        {
            // A location is listed if it has no required mission (0) or if GetMissions finds at
            // least one visible mission in it.
            if (l.ReqMissionID == 0 || GetMissions(l.ID).Count > 0)
            {
                locations.Add(l);
            }
        }
        return locations;
    }

    public List<Mission> GetMissions(int locationID)
    {
        int maxMission = Managers.Player.MaxMissionCompleted;
        // A mission is visible when it is at the location and has no requirement, its required
        // mission is completed, or it names a Monster; the locked and portal filters below have no
        // Monster rule.
        return _Missions.Where(m => (m.LocationID == locationID) && (m.ReqMissionID == 0 || Managers.Player.HasCompletedMission(m.ReqMissionID) || !String.IsNullOrEmpty(m.Monster))).ToList();
    }

    public List<Mission> GetLockedMissions(int locationID)
    {
        int maxMission = Managers.Player.MaxMissionCompleted;
        return _LockedMissions.Where(m => (m.LocationID == locationID) && (m.ReqMissionID == 0 || Managers.Player.HasCompletedMission(m.ReqMissionID))).ToList();
    }

    public List<Mission> GetPortalMissions(int locationID)
    {
        int maxMission = Managers.Player.MaxMissionCompleted;
        return _PortalMissions.Where(m => (m.LocationID == locationID) && (m.ReqMissionID == 0 || Managers.Player.HasCompletedMission(m.ReqMissionID))).ToList();
    }

    public Mission NextMission(int lastMissionID)
    {
        foreach (Mission m in _Missions)
        {
            // Returns the first mission in load order whose prerequisite is the given ID; for
            // example 0 yields the first mission with no requirement, and null means no mission
            // follows.
            if (lastMissionID == m.ReqMissionID)
            {
                return m;
            }
        }
        return null;
    }

    public StarType GetStarType(int starTypeID)
    {
        return _StarTypes.FirstOrDefault(st => st.ID == starTypeID);
    }
}
