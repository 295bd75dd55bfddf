/*
 * Displays a health value clamped to 0 through Capacity by scaling the gauge's height to value
 * divided by Capacity. When Animate is set, the change is tweened; otherwise it is applied at
 * once.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/Combat/Health Bar")]
public class CombatHealthBar : MonoBehaviour
{
    public tk2dSlicedSprite Gauge;
    public float Capacity = 100.0f;
    public bool Animate = true;
    public float AnimationSpeed = 1.0f;

    protected float _value = 100.0f;
    protected Vector3 _initialScale;

    private void Awake()
    {
        // The scale at Awake serves as the full-health size.
        _initialScale = Gauge.scale;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
    
    public void AdjustHealth(float value)
    {
        // Adds the amount to the stored value; the clamp is applied in SetHealth.
        SetHealth(_value + value);
    }

    public void SetHealth(float value)
    {
        var lastValue = _value;
        lastValue = Mathf.Clamp(lastValue, 0, Capacity);
        _value = Mathf.Clamp(value, 0, Capacity);

        if (Animate)
        {
            DoAnimation(lastValue, _value);
        }
        else
        {
            DisplayValue(_value);
        }
    }

    /// <summary>
    /// Stops any running tween first. The new tween starts from the previous target, not from the
    /// height currently shown.
    /// </summary>
    private void DoAnimation(float fromValue, float toValue)
    {
        iTween.Stop(this.gameObject);
        Hashtable args = new Hashtable();
        args.Add("from", fromValue);
        args.Add("to", toValue);
        args.Add("time", AnimationSpeed);
        args.Add("onupdate", "AnimationCallback");
        
        iTween.ValueTo(this.gameObject, args);
    }

    private void AnimationCallback(float newValue)
    {
        DisplayValue(newValue);
    }

    private void DisplayValue(float value)
    {
        // Example: with a Capacity of 100 and a value of 25, the gauge's y scale becomes a quarter
        // of its initial y scale, while x and z stay the same.
        Gauge.scale = new Vector3(_initialScale.x, _initialScale.y * (value / Capacity), _initialScale.z);
    }
}
