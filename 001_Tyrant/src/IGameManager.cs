/// <summary>
/// A manager with a status and pre-init, startup and shutdown steps.
/// </summary>
public interface IGameManager
{
	TManagerStatus Status { get; }

	void PreInit();
	void Startup();
	void Shutdown();
}
