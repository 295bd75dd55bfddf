using UnityEngine;

/// <summary>
/// Determines if the device is retina or not and sets the tk2d platform according to that.
/// </summary>
[AddComponentMenu("Tyrant/Init/Platform Setup")]
public class PlatformSetup : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Only device models starting with "iPod" get the 1x sprites; every other device gets 2x.
		if (SystemInfo.deviceModel.StartsWith("iPod"))
		{
			tk2dSystem.CurrentPlatform = "1x";
		}
		else
		{
			tk2dSystem.CurrentPlatform = "2x";
		}
		Input.multiTouchEnabled = false;
		Application.LoadLevel("BootLoader");
	}
}
