/// <summary>
/// Verbosity levels Normal, Important and Error, numbered 0 to 2.
/// </summary>
public enum TVerbosity
{
	Normal,
	Important,
	Error
}
