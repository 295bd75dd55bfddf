/*
 * Steps through the mission manager's list of locations with previous and next arrows and shows
 * the current location's name. It starts at the player's stored CurrentLocationID. Each change is
 * written back to the player and broadcast as MISSION_LOCATION_CHANGED. An arrow shows only when a
 * location exists in that direction. The IDs of the last two locations are kept so that GoBack can
 * return to the previous one.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Missions/Location Nav Bar")]
public class LocationNavBar : MonoBehaviour
{
	public AudioClip ArrowTappedSound;
	public tk2dTextMesh LocationName;
	public tk2dButton PrevLocationButton;
    public tk2dButton NextLocationButton;
    
    
    private List<Location> _Locations;
	private int _locationIndex;
	private int _curLocationID;
	private int _prevLocationID;
	
    
    
    private void Awake()
    {
    	HideNavButtons();
	}
 
    
    private void Start()
    {
		Init();        
    }
    

    
    private void OnDestroy()
    {
    }
    
    
    private void HideNavButtons()
    {
    	if (PrevLocationButton != null)
	    	PrevLocationButton.gameObject.SetActive(false);
    	
    	if (NextLocationButton != null)
	    	NextLocationButton.gameObject.SetActive(false);
    }
	
	
	private void Init()
	{
		_Locations = new List<Location>();
		
		HideNavButtons();
	
		if (_Locations.Count > 0)
			return;
			
		_Locations = Managers.Mission.GetLocations();
			
		// The index is set to -1 because ChangeLocation returns early when the index is unchanged;
		// starting at 0 would skip the first update whenever the player's location is at index 0.
		_locationIndex = -1;

		int currentID = Managers.Player.CurrentLocationID;
		
		ChangeLocation(GetLocationIndex(currentID));
	}
	
	
	private void RefreshNavButtons()
	{
    	if (PrevLocationButton != null)
	    	PrevLocationButton.gameObject.SetActive(_locationIndex > 0);
    	
    	if (NextLocationButton != null)
	    	NextLocationButton.gameObject.SetActive(_locationIndex < _Locations.Count - 1);
	}
	
	
	public int GetLocationIndex(int locationID)
	{
		for (int ctr = 0; ctr < _Locations.Count; ctr++)
		{
			if (_Locations[ctr].ID == locationID)
				return ctr;
		}
		
		// An unknown ID falls back to the first location, index 0.
		return 0;
	}
	
	
	public Location GetLocationByID(int locationID)
	{
		foreach (Location location in _Locations)
		{
			if (location.ID == locationID)
				return location;
		}
		
		return null;
	}
	
	
	public Location GetCurrentLocation()
	{
		// With a null or empty list, a fresh Location is returned instead of indexing into the
		// list.
		if (_Locations != null && _Locations.Count > 0)
			return _Locations[_locationIndex];
		else
			return new Location();
	}
	
	
	public void PreviousArrowTapped()
	{
    	Managers.Audio.PlaySound(ArrowTappedSound);
		if (_locationIndex > 0)
			ChangeLocation(_locationIndex - 1);
	}
	
	
    public void NextArrowTapped()
	{
    	Managers.Audio.PlaySound(ArrowTappedSound);
		if (_locationIndex < _Locations.Count - 1)
			ChangeLocation(_locationIndex + 1);
	}


	public void GoBack()
	{
		ChangeLocation(GetLocationIndex(_prevLocationID));
    }
    
	public void ChangeLocation(int locationIndex)
	{
		// Choosing the location already shown does nothing, so there is no broadcast and no change
		// to the previous ID.
		if (_locationIndex == locationIndex)
			return;
		
		_locationIndex = locationIndex;
		
		var location = GetCurrentLocation();
		
		// The outgoing ID becomes the previous one, which GoBack relies on. Moving from ID 4 to ID
		// 7 leaves _prevLocationID at 4. On the first change it becomes 0, so GoBack then lands on
		// index 0 unless some location has ID 0.
		_prevLocationID = _curLocationID;
		_curLocationID = location.ID;
		
		LocationName.text = location.Name;
		
		RefreshNavButtons();

		Managers.Player.CurrentLocationID = location.ID;
		Messenger<Location>.Broadcast("MISSION_LOCATION_CHANGED", location);
	}
}
