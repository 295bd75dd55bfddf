/*
 * Returns DevUrl when Managers.App.DevMode is set and LiveUrl otherwise, as the server base URL.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Server Locator")]
public class ServerLocator : MonoBehaviour
{	
	// Server addresses.
 	public string DevUrl = "http://mobile-dev.server.example/";
    public string LiveUrl = "http://mobile.server.example/";

	public string SynapseServerUrl
	{
		get
		{
			return Managers.App.DevMode ? DevUrl : LiveUrl;
		}
	}
}
