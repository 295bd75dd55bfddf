/// <summary>
/// The card type numbers: Imperial is 1.
/// </summary>
public enum TFaction
{
	Imperial = 1,
	Raider,
	Bloodthirsty,
	Xeno,
	Righteous,
	Progenitor
}
