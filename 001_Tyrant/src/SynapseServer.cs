using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game server's HTTP client. Every call is a POST to {url}api/{apiName} whose form holds
/// user_id, password and each argument as text.
/// </summary>
public class SynapseServer
{
	private readonly string _url;
	private string _userID;
	private string _password;

	/// <summary>
	/// The url must end with a slash, as AppManager's server urls do.
	/// </summary>
	public SynapseServer(string url) : this(url, string.Empty, string.Empty)
	{
	}

	public SynapseServer(string url, string userID, string password)
	{
		_url = url;
		SetCredentials(userID, password);
	}

	public void SetCredentials(string userID, string password)
	{
		_userID = userID;
		_password = password;
	}

	/// <summary>
	/// Starts the request and returns it for the caller to yield on. Without credentials is for
	/// the account call, which may run before the player has any.
	/// </summary>
	public WWW CallAPI(string apiName, Hashtable args = null, bool withoutCredentials = false)
	{
		WWWForm form = new WWWForm();
		if (!withoutCredentials)
		{
			form.AddField("user_id", _userID);
			form.AddField("password", _password);
		}
		if (args != null)
		{
			foreach (DictionaryEntry arg in args)
			{
				form.AddField(Convert.ToString(arg.Key), Convert.ToString(arg.Value));
			}
		}
		return new WWW(_url + "api/" + apiName, form);
	}
}
