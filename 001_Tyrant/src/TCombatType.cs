/// <summary>
/// Combat kinds, numbered 0 for Mission through 4 for Resume.
/// </summary>
public enum TCombatType
{
	Mission,
	Hunting,
	Arena,
	Guild,
	Resume
}
