/// <summary>
/// The card rarity numbers: Common is 1.
/// </summary>
public enum TRarity
{
	Common = 1
}
