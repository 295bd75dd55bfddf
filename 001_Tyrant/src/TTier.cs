/// <summary>
/// Has the single member Manager, whose value is 0.
/// </summary>
public enum TTier
{
	Manager
}
