/// <summary>
/// Names rarity value 2 as UNCOMMON, a compile-time constant.
/// </summary>
public static class Rarity
{
	public const int UNCOMMON = 2;
}
