/*
 * Builds the mission map for a location whenever a MISSION_LOCATION_CHANGED message arrives.
 * OnLocationChanged gets the open, locked and portal missions for the location from the mission
 * manager and passes them to SetupMap. SetupMap swaps in the location's background and replaces
 * every button under MissionListParent with new ones made from the matching templates at each
 * mission's X,Y. Open mission buttons get completion data, a tutorial element ID and a selected
 * state, and each uncompleted one broadcasts MISSION_CURRENT_CHANGED. The listener is added in
 * Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using Tyrant.Data;
using Tyrant.Utils;
using UnityEngine;

[AddComponentMenu("Tyrant/Missions/Mission UI Controller")]
public class MissionUIController : MonoBehaviour
{
    public LocationNavBar LocationNav = null;
    public Transform MissionListParent = null;
    public tk2dSprite MissionButtonTemplate = null;
    public tk2dSprite MissionLockedButtonTemplate = null;
    public tk2dSprite MissionPortalButtonTemplate = null;    
    public Transform MapBackgroundParent = null;

    public CodexPopup codexPopup = null;

    private void Awake()
    {
        Messenger<Location>.AddListener("MISSION_LOCATION_CHANGED", OnLocationChanged);
    }
    
    // Use this for initialization
    private void Start()
    {
        // Sends the tutorial system a nav value of missions and an inCombat value of 0.
        Managers.Tutorial.SendEvent("nav", "missions");
        Managers.Tutorial.SendEvent("inCombat", "0");
    }

    private void OnDestroy()
    {
        Messenger<Location>.RemoveListener("MISSION_LOCATION_CHANGED", OnLocationChanged);
    }
    
    public void OnLocationChanged(Location location)
    {        
        // A null list from the manager becomes an empty one, so SetupMap can loop over all three
        // without null checks.
        List<Mission> missions = Managers.Mission.GetMissions(location.ID) ?? new List<Mission>();
        List<Mission> lockedMissions = Managers.Mission.GetLockedMissions(location.ID) ?? new List<Mission>();
        List<Mission> portalMissions = Managers.Mission.GetPortalMissions(location.ID) ?? new List<Mission>();
        
        SetupMap(location, missions, lockedMissions, portalMissions);
    }

    // delete instanced background elements
    private void EmptyBackgroundInstances()
    {
        // GetComponentsInChildren includes the parent's own Transform, so that one is skipped to
        // keep the parent. Nested children are in the array too.
        Transform[] children = MapBackgroundParent.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            if (child.gameObject != MapBackgroundParent.gameObject)
            {
                Destroy(child.gameObject);
            }
        }
    }
    
    public void SetupMap(Location location, List<Mission> missions, List<Mission> lockedMissions, List<Mission> portalMissions)
    {        
        // The old background is cleared only when a new one was returned; if GetInstance gives
        // null, the previous map stays.
        Transform tempMapBG = Managers.Effects.GetInstance(TEffect.MapBG, location.MapBG, EffectsManager.QUALITY_HIGH);
        if(tempMapBG != null)
        {
            EmptyBackgroundInstances();
            tempMapBG.parent = MapBackgroundParent;
            tempMapBG.localPosition = Vector3.zero;
        }

        // Unity's Destroy takes effect at the end of the frame, so old buttons still exist while
        // the new ones are added.
        foreach (Transform child in MissionListParent.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Mission mission in missions)
        {
            tk2dSprite missionButtonTemp = Instantiate(MissionButtonTemplate) as tk2dSprite;
            missionButtonTemp.transform.parent = MissionListParent;
            // Mission X and Y are local to MissionListParent, with z set to -1.
            missionButtonTemp.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(mission.X, mission.Y, -1));
            
            MissionButton missionButton = missionButtonTemp.GetComponent<MissionButton>();
            missionButton.DestMission = mission;
            
            // A mission with no completion record gets a new empty record.
            ServiceMissionCompletionData missionCompletion = Managers.Player.GetMissionCompletion(mission.ID) 
                ?? new ServiceMissionCompletionData();
            
            missionButton.Refresh(missionCompletion);
            

            var tutorialElement = missionButton.gameObject.AddComponent<TutorialElement>();
            // The element ID is missionButton followed by the mission ID, for example
            // missionButton12.
            tutorialElement.ElementID = "missionButton" + mission.ID;
            
            // Every uncompleted mission is selected and broadcast; when there are several, the
            // last one in the list sends the final MISSION_CURRENT_CHANGED.
            if (!Managers.Player.HasCompletedMission(mission.ID))
            {
                missionButton.Selected = true;
                Messenger<Mission>.Broadcast("MISSION_CURRENT_CHANGED", mission);
            }else
            {
                missionButton.Selected = false;
            }
            
            missionButton.SetMissionType(mission.MissionType);
            missionButton.ShowMonster(mission.Monster, mission.FlipMonsterX, mission.ReqMissionID);
        }

        // Locked buttons get only their mission. Portal buttons below get only the destination
        // location ID.
        foreach (Mission mission in lockedMissions)
        {
            tk2dSprite missionButtonTemp = Instantiate(MissionLockedButtonTemplate) as tk2dSprite;
            missionButtonTemp.transform.parent = MissionListParent;
            missionButtonTemp.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(mission.X, mission.Y, -1));
            
            LockedMissionButton missionButton = missionButtonTemp.GetComponent<LockedMissionButton>();
            missionButton.DestMission = mission;
        }
        
        foreach (Mission mission in portalMissions)
        {
            tk2dSprite portalButtonTemp = Instantiate(MissionPortalButtonTemplate) as tk2dSprite;
            portalButtonTemp.transform.parent = MissionListParent;
            portalButtonTemp.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(mission.X, mission.Y, -1));

            PortalMissionButton portalButton = portalButtonTemp.GetComponent<PortalMissionButton>();
            portalButton.DestLocation = mission.DestinationID;
        }
    }

    public void OnCodex()
    {
        codexPopup.OpenPopup();
    }
}
