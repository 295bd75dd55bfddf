/*
 * Handles a tap on a locked mission by playing a sound, broadcasting MISSION_LOCKED_SELECTED with
 * the mission, and opening the coming-soon popup with its name and description.
 */
using UnityEngine;

using Tyrant.Data;

[AddComponentMenu("Tyrant/Missions/Locked Mission Button")]
public class LockedMissionButton : MonoBehaviour
{
	public Mission DestMission;
	public AudioClip MissionTappedSound;
	public ComingSoonPopup ComingSoon;

	public void MissionButtonTapped()
	{
		Debug.Log("mission tapped: " + DestMission.ID);
    	Managers.Audio.PlaySound(MissionTappedSound);
   		Messenger<Mission>.Broadcast("MISSION_LOCKED_SELECTED", DestMission);
		ComingSoon.OpenPopup(DestMission.Name, DestMission.Desc);
	}
}
