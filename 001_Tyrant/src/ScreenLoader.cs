using UnityEngine;

public class ScreenLoader : MonoBehaviour
{
	public string ScreenToLoad = "BootLoader";
    // Use this for initialization
    void Start ()
	{
		// Loads the scene named in the inspector as soon as this object starts.
		Application.LoadLevel(ScreenToLoad);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
