/// <summary>
/// All and None are one value: a cleared filter lets every card through.
/// </summary>
public enum TFilterUnitType
{
	All,
	None = All,
	Assault,
	Commander,
	Structure
}
