/// <summary>
/// Card type numbers, as ints so they can be switch labels on Card.Type.
/// </summary>
public static class CardType
{
	public const int Imperial = 1;
	public const int Raider = 2;
	public const int Bloodthirsty = 3;
	public const int Xeno = 4;
	public const int Righteous = 5;
	public const int Progenitor = 6;
}
