/*
 * Enlarges an object on iPhone and iPod devices, which it detects from the start of
 * SystemInfo.deviceModel. In Awake it multiplies a ParticleSystem's start size by scaleAmount, or,
 * if there is no ParticleSystem, sets the transform's x and y scale to scaleAmount.
 */
using System;
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Phone Double Size")]
public class PhoneDoubleSize : MonoBehaviour
{
    public float scaleAmount = 1.5f;

    public static bool isPhone {   
        get {
            var identifier = SystemInfo.deviceModel;
            return (identifier.StartsWith("iPhone") || identifier.StartsWith("iPod"));
        }
    }

    void Awake()
    {
        if (PhoneDoubleSize.isPhone)
        {
            ParticleSystem ps = GetComponent<ParticleSystem>();

            if (ps == null)
            {
                // This replaces the existing local scale instead of multiplying it, and sets z to
                // 1.
                gameObject.transform.localScale = new Vector3(scaleAmount, scaleAmount, 1f);
            }
            else
            {
                ps.startSize *= scaleAmount;
            }
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
