/*
 * Shows a short text and its shadow. DoFloat sets both texts, then two iTween tweens run for
 * FloatSpeed seconds: one fades the alpha from 1 to 0, the other moves the object by FloatX,
 * FloatY. When the move ends, the object destroys itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Text that floats up and disappears
/// </summary>
[AddComponentMenu("Tyrant/Combat/Float Text")]
public class CombatFloatText : MonoBehaviour {
	public tk2dTextMesh TextSlot;
	public tk2dTextMesh ShadowSlot;
	public float FloatSpeed;
	public float FloatX = 5;
	public float FloatY = 50;

	void Start() {
	}

	void Update() {
	}

	public void DoFloat(string text, Color color) {
		this.TextSlot.text = text;
		this.TextSlot.color = color;
		this.ShadowSlot.text = text;
		this.DoAnimation();
	}

	private void DoAnimation() {
		// Stops earlier tweens on this object so a second DoFloat does not run alongside them.
		iTween.Stop(this.gameObject);

		// Animate the opacity of the text
		var args = new Hashtable();
		args.Add("from", 1);
		args.Add("to", 0);
		args.Add("time", this.FloatSpeed);
		// iTween calls this method by name, so renaming AnimationCallback would silently stop the
		// fade.
		args.Add("onupdate", "AnimationCallback");
		iTween.ValueTo(this.gameObject, args);

		// Animate the floating
		args = new Hashtable();
		args.Add("x", this.FloatX);
		args.Add("y", this.FloatY);
		args.Add("easetype", "linear");
		args.Add("time", this.FloatSpeed);
		args.Add("oncomplete", "AnimationComplete");
		iTween.MoveBy(this.gameObject, args);
	}

	private void AnimationCallback(float newValue) {
		// Only the alpha changes; each label keeps its own red, green and blue.
		this.TextSlot.color = new Color(this.TextSlot.color.r, this.TextSlot.color.g, this.TextSlot.color.b, newValue);
		this.ShadowSlot.color = new Color(this.ShadowSlot.color.r, this.ShadowSlot.color.g, this.ShadowSlot.color.b, newValue);
	}

	private void AnimationComplete() {
		Object.Destroy(this.gameObject);
	}


}
