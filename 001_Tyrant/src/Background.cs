/*
 * At start, asks the effects manager to set effects under this transform to high or medium
 * quality, depending on EffectQualityHigh.
 */
using UnityEngine;
[AddComponentMenu("Tyrant/UI/Background")]

public class Background : MonoBehaviour
{
    public bool EffectQualityHigh = true;

    void Start()
    {
        int effectLevel = EffectQualityHigh ? EffectsManager.QUALITY_HIGH : EffectsManager.QUALITY_MED;
        Managers.Effects.EnsureQuality(transform, effectLevel);
    }

    void Update()
    {

    }
}
