/// <summary>
/// All and None are one value: a cleared filter lets every card through.
/// </summary>
public enum TFilterFaction
{
	All,
	None = All,
	Imperial,
	Raider,
	Bloodthirsty,
	Xeno,
	Righteous,
	Progenitor
}
