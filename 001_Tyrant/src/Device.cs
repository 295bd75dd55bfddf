/// <summary>
/// Device effect quality, on the scale EffectsManager.GetDeviceQuality returns.
/// </summary>
public static class Device
{
	public const int EffectsMedium = 2;
}
