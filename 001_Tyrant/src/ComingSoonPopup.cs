/*
 * A popup that closes itself whenever a mission is selected and plays its close sound when its
 * close button is tapped.
 */
using UnityEngine;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Missions/Coming Soon Popup")]
public class ComingSoonPopup : Popup
{
	protected override void Awake ()
	{
		base.Awake();
		// The listener is added in Awake and removed in OnDestroy, so it does not outlive this
		// object.
		Messenger<Mission>.AddListener("MISSION_SELECTED", OnMissionSelected);
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();
		Messenger<Mission>.RemoveListener("MISSION_SELECTED", OnMissionSelected);
	}
	
    void OnMissionSelected(Mission mission)
    {
    	ClosePopup();
	}

	public override void CloseButtonTapped ()
	{
		base.CloseButtonTapped();
		
		Managers.Audio.PlaySound(CloseTappedSound);
	}
}
