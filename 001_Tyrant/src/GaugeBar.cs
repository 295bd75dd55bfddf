/*
 * Shows a value between zero and Capacity by scaling a sliced sprite relative to the scale it had
 * at wake. The new scale is applied either at once or through an iTween value tween that reports
 * each intermediate value back.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/UI/Gauge Bar")]
public class GaugeBar : MonoBehaviour {
	public tk2dSlicedSprite Gauge;
	
	public float Capacity = 100.0f;
	public bool Animate = true;
	public float AnimationSpeed = 1.0f;
	
	public bool ScaleX = true;
	public bool ScaleY = false;
	
	protected Vector3 _initialScale;
	
	protected float _value = 100.0f;

	protected virtual void Awake() {
		_initialScale = Gauge.scale;
	}

	protected virtual void Start() {
	
	}
	
	protected virtual void Update() {
	
	}
	
	public void AdjustValue(float value) {
		SetValue(_value + value);
	}
	
	public void SetValue(float value) {
		float oldValue = _value;
		// The old value is clamped as well, so a tween never starts outside the current range, for
		// example after Capacity has been lowered.
		oldValue = Mathf.Clamp(oldValue, 0.0f, Capacity);
		_value = Mathf.Clamp(value, 0.0f, Capacity);
		if(Animate) {
			DoAnimation(oldValue, _value);
		} else {
			DisplayValue(_value);
		}
	}
	
	protected void DoAnimation(float fromValue, float toValue) {
		// Stopping every tween on this object first keeps an older tween from overwriting the
		// frames of the new one.
		iTween.Stop(gameObject);
		Hashtable hash = new Hashtable();
		hash.Add("from", fromValue);
		hash.Add("to", toValue);
		hash.Add("time", AnimationSpeed);
		// iTween finds AnimationCallback by its name, so renaming that method silently stops the
		// bar from animating.
		hash.Add("onupdate", "AnimationCallback");
		iTween.ValueTo(gameObject, hash);
	}
	
	protected void AnimationCallback(float newValue) {
		DisplayValue(newValue);
	}
	
	protected void DisplayValue(float value) {
		// With Capacity 100 and a value of 25, the flagged axis shows a quarter of its initial
		// scale.
		float x = ScaleX ? value / Capacity : 1.0f;
		float y = ScaleY ? value / Capacity : 1.0f;
		Gauge.scale = new Vector3(_initialScale.x * x, _initialScale.y * y, _initialScale.z);
	}
}
