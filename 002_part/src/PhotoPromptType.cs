/// <summary>
/// Photo source choices numbered 0 to 2, with CameraAndAlbum as 2 for both.
/// </summary>
public enum PhotoPromptType
{
	Camera,
	Album,
	CameraAndAlbum
}
