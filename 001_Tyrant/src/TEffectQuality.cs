/// <summary>
/// Effect quality, on the EffectsManager QUALITY_* scale.
/// </summary>
public static class TEffectQuality
{
	public const int Medium = 2;
}
