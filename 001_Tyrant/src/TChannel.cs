/// <summary>
/// Two channels, Combat (0, the default) and Arena (1).
/// </summary>
public enum TChannel
{
	Combat,
	Arena
}
