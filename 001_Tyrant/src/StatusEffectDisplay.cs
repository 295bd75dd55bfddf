using UnityEngine;

/// <summary>
/// Marks a status shown on a combat card. The card keeps one per SkillID.
/// </summary>
public class StatusEffectDisplay : MonoBehaviour
{
    public string SkillID;
}
