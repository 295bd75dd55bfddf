/*
 * A map button for one mission. Its sprite follows the mission type and the selection state: type
 * 2 uses the boss sprites, type 3 the side-mission sprites, and any other type the selected sprite
 * when selected or the default sprite otherwise. A tap broadcasts MISSION_SELECTED with the
 * mission. Refresh shows up to three stars from completion data, and ShowMonster places a monster
 * graphic over the button.
 */
using UnityEngine;
using System;

using Tyrant.Data;

[AddComponentMenu("Tyrant/Missions/Mission Button")]
public class MissionButton : MonoBehaviour
{
	public Mission DestMission;
	public AudioClip MissionTappedSound;
	public string SelectedSpriteName;
	public string BossSpriteName;
	public string BossOffSpriteName;
	public string SideMissionSpriteName;
	public string SideMissionOffSpriteName;
	public string DefaultSpriteName;
	
	public Transform StarFrame;
 	public tk2dSprite Star1;
 	public tk2dSprite Star2;
 	public tk2dSprite Star3;
	
	private bool _Selected;
 	public bool Selected
 	{
 		get
 		{
 			return _Selected;
 		}
 		
 		set
		{
 			_Selected = value;
			
			tk2dSprite button = GetComponent<tk2dSprite>();
			
			// Selecting hides the star frame; deselecting does not show it again.
			if (_Selected)
			{
				StarFrame.gameObject.SetActive(false);
			} 

			UpdateIcon();
 		}
	}
	
	public int _MissionType;
	
	public void SetMissionType(int type)
	{
		_MissionType = type;
		UpdateIcon();
	}
	
 	void UpdateIcon()
 	{
		tk2dSprite button = GetComponent<tk2dSprite>();
 		var spriteName = DefaultSpriteName;
 		// Type 2 unselected gives BossOffSpriteName, while type 1 unselected keeps
 		// DefaultSpriteName.
 		switch (_MissionType)
 		{
 			case 2:
 				if (_Selected)
 					spriteName = BossSpriteName;
 				else
 					spriteName = BossOffSpriteName;
 				break;
 				
 			case 3:
 				if (_Selected)
 					spriteName = SideMissionSpriteName;
 				else
 					spriteName = SideMissionOffSpriteName;
 				break;
 				
 			default:
 				if (_Selected)
 					spriteName = SelectedSpriteName;
 				break;
 		}
		button.spriteId = button.GetSpriteIdByName(spriteName);
 	}

	public void ShowMonster(String name, bool flipX = false, int req = 0)
	{
		if (String.IsNullOrEmpty(name)) return;

		// When a required mission ID is given and that mission is not completed, the button is
		// hidden and its tk2dButton removed so it cannot be tapped; the monster is still placed.
		if (req != 0 && !Managers.Player.HasCompletedMission(req))
		{
			var mr = GetComponent<MeshRenderer>();
			mr.enabled = false;
			Destroy(GetComponent<tk2dButton>());
		}

		// The prefab is loaded from Resources under GFX/FX/map_monsters by the given name,
		// parented to this button and placed 45 units above it.
		var monster = (Transform) Instantiate(Resources.Load("GFX/FX/map_monsters/" + name, typeof(Transform)));
		monster.parent = transform;
        monster.localPosition = new Vector3(0f, 45f, 0f);

        // Mirroring is done by negating the x scale.
        if (flipX) monster.localScale = new Vector3(-monster.localScale.x, monster.localScale.y, 1f);
	}

	public void MissionButtonTapped()
	{
		if (DestMission == null) return;

		Debug.Log("mission tapped: " + DestMission.ID);
    	Managers.Audio.PlaySound(MissionTappedSound);  
   		Messenger<Mission>.Broadcast("MISSION_SELECTED", DestMission);
	}

	public void Refresh(ServiceMissionCompletionData completion)
	{
		Star1.gameObject.SetActive(completion.IsCompleted);
		Star2.gameObject.SetActive(completion.Star2 > 0);
		Star3.gameObject.SetActive(completion.Star3 > 0);
 	}
}
