using UnityEngine;
[AddComponentMenu("Tyrant/UI/Background")]

public class Background : MonoBehaviour
{
    public bool EffectQualityHigh = true;

    void Start()
    {
        // High quality passes level 3 and otherwise level 2.
        int effectLevel = EffectQualityHigh ? 3 : 2;
        Managers.Effects.EnsureQuality(transform, effectLevel);
    }

    void Update()
    {

    }
}
