/// <summary>
/// All and None are one value: a cleared filter lets every card through. The others match the
/// card rarity numbers, so Rare is 2.
/// </summary>
public enum TFilterRarity
{
	All,
	None = All,
	Common,
	Rare,
	Epic,
	Legendary,
	Vindicator
}
