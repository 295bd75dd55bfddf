/// <summary>
/// Interface orientations numbered 1 to 4, so the default zero matches none of them.
/// </summary>
public enum UIInterfaceOrientation
{
	Portrait = 1,
	PortraitUpsideDown = 2,
	LandscapeRight = 3,
	LandscapeLeft = 4
}
