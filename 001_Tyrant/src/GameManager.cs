/*
 * Base for every manager. It holds a status, which starts as Uninitialized, and a
 * TyrantMobileService built in PreInit from the app's server URL. Awake subscribes to credential
 * updates and OnDestroy unsubscribes.
 */
using UnityEngine;
using Synapse;

[AddComponentMenu("Tyrant/Managers/Game Manager")]
public abstract class GameManager : MonoBehaviour, IGameManager
{
	public string DisplayName = "Manager";

	protected TyrantMobileService _service;
	protected TManagerStatus _status;

	public GameManager()
	{
		_status = TManagerStatus.Uninitialized;
	}
	
	public TManagerStatus Status
	{
		get { return _status; }
	}

	public virtual void PreInit()
	{
		_service = new TyrantMobileService(Managers.App.SynapseServerUrl);
	}

	public abstract void Startup();
	public abstract void Shutdown();

	protected virtual void Awake()
	{
		Messenger.AddListener("CREDENTIALS_UPDATED", OnCredentialsUpdated);
	}
	
	protected virtual void OnDestroy()
	{
		Messenger.RemoveListener("CREDENTIALS_UPDATED", OnCredentialsUpdated);
	}

	protected virtual void OnCredentialsUpdated()
	{
		// re-instatiate service?
		if(_service == null)
		{
			// Creates the service if PreInit has not run yet, so that SetCredentials has an
			// instance to use.
			PreInit();
		}

		// set authentication data using credentials
		_service.SetCredentials(Managers.Authentication.UserID, Managers.Authentication.Password);
	}
}
