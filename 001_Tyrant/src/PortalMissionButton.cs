/*
 * Handles a tap on a portal on the mission map. A DestLocation of 0 sends the location bar back,
 * and any other value changes to that location's index in the bar.
 */
using Tyrant.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Missions/Portal Mission Button")]
public class PortalMissionButton : MonoBehaviour
{
    public Mission DestMission;
    public AudioClip MissionTappedSound;
    public LocationNavBar locationBar = null;

    public int DestLocation = 0;

    public void MissionButtonTapped()
    {
        Managers.Audio.PlaySound(MissionTappedSound);
        if (DestLocation == 0)
        {
            locationBar.GoBack();
        }
        else
        {
            locationBar.ChangeLocation(locationBar.GetLocationIndex(DestLocation));
        }
    }
}
