/// <summary>
/// Int-based: ScreenManager queues a screen boxed and casts it back through int.
/// </summary>
public enum TScreen : int
{
	None,
	Home,
	EditDeck,
	Commander,
	Mission,
	Battle,
	Hunting,
	Store,
	Upgrade,
	Fusion,
	Guild,
	LostConnection,
	Sandbox,
	DebugScreen,
	ResetScreen
}
