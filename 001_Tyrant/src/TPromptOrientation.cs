/// <summary>
/// Prompt pointing up (0, the default) or down (1).
/// </summary>
public enum TPromptOrientation
{
	PointingUp,
	PointingDown
}
