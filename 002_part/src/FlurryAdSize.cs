/// <summary>
/// Ad placements numbered from 1 (Top 1, Bottom 2, Fullscreen 3), so zero names none.
/// </summary>
public enum FlurryAdSize
{
	Top = 1,
	Bottom,
	Fullscreen
}
