/// <summary>
/// Deck modes Home (0) and Edit (1); a default TDeckMode is Home.
/// </summary>
public enum TDeckMode
{
	Home,
	Edit
}
