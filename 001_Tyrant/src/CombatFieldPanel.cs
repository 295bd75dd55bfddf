using System.Collections;
using Tyrant;
using Tyrant.Utils;
using UnityEngine;

/// <summary>
/// Pan controller for the combat field
/// </summary>
public class CombatFieldPanel : MonoBehaviour {

	// Card Margin
	protected const float CARD_MARGIN = 120;

	// Field width
	protected const float FIELD_WIDTH = 800;

	// Left margin
	protected const float LEFT_MARGIN = 240;

	// default field position
	public Transform BackgroundAnchor1;
	public Transform BackgroundAnchor2;

	private bool _toggle = false;
	private bool _disabled = false;

	/// <summary>
	/// Represents the edge of the scrolling background (in virtual coordinates)
	/// </summary>
	private float Edge {
		get {
			// The field's overhang past the screen: a 1024-wide field on a 960-wide screen pans
			// right to x = -64.
			return Managers.ScreenMgr.ActiveCamera.ScreenExtents.width - Managers.ScreenMgr.ActiveCamera.nativeResolutionWidth;
		}
	}

	private void Awake() {
		// in virtual coordinates, this represents the edge
		// When there's no overhang, no panning (fits screen)
		this._disabled = Managers.ScreenMgr.ActiveCamera.nativeResolutionWidth < Managers.ScreenMgr.ActiveCamera.ScreenExtents.width; 
	}

	private void Start() {
	}

	private void Update() {
	}

	/// <summary>
	/// Resets the combat area back to its default, leftmost position
	/// </summary>
	public void Reset() {
		if(this._disabled) {
			return;
		}
		this.PanLeft();
	}

	/// <summary>
	/// Move combat area to default position
	/// </summary>
	public void PanLeft() {
		if(this._disabled) {
			return;
		}
		this.PanTo(0);
	}

	/// <summary>
	/// Moves field to right most position
	/// </summary>
	public void PanRight() {
		if(this._disabled) {
			return;
		}
		this.PanTo(this.Edge);
	}

	/// <summary>
	/// Toggles between Left/Right pans
	/// </summary>
	public void TogglePan() {
		if(this._disabled) {
			return;
		}
		// Starts by panning right. Direct calls to PanLeft, PanRight or PanTo do not update the
		// toggle, so the next toggle may target the current position.
		if(this._toggle) {
			this.PanLeft();
		}
		else {
			this.PanRight();
		}

		// Toggle the toggle
		this._toggle = !this._toggle;
	}

	/// <summary>
	/// Pan the combat area to ensure a card is in view.
	/// Selected panel must have active card card.
	/// </summary>
	/// <param name="card">card</param>
	public void PanTo(CombatCard card) {
		if(this._disabled) {
			return;
		}
		if(card == null || !card.IsActive) {
			return;
		}
		// World x already includes the current pan offset.
		float x = card.transform.position.x;
		
		// If we're cutting off the right of the card, scroll
		if(x + CARD_MARGIN > FIELD_WIDTH) {
			// For example, a card at x = 750 on a field at -20 gives 750 + 120 > 800, so the field
			// moves by 800 - 750 - 120 = -70, to x = -90.
			x = this.transform.position.x + FIELD_WIDTH - x - CARD_MARGIN;
		}
		// If we're cutting off the left of the card, scroll it back
		else if(x < LEFT_MARGIN) {
			x = 0;
		}
		else {
			// The card is in view, no pan required.
			return;
		}

		this.PanTo(x);
	}

	/// <summary>
	/// Pan the combat area to the specified position
	/// </summary>
	/// <param name="x">The x coordinate</param>
	public void PanTo(float x) {
		if(this._disabled) {
			return;
		}
		// Only x changes. The y and z positions are kept.
		this.AnimateTo(ScreenUtil.ToWholeVector(new Vector3(x, this.transform.position.y, this.transform.position.z)));
	}

	/// <summary>
	/// Animates the combat area to the specified destination
	/// </summary>
	/// <param name="dest">The new coordinate of the combat area</param>
	private void AnimateTo(Vector3 dest) {
		Hashtable args = new Hashtable();

		args.Add("position", dest);
		// A pan takes half a second.
		args.Add("time", 0.5);
		iTween.MoveTo(this.gameObject, args);
	}
}
