/*
 * Slides its sprite in y between its placed local position and one offset by the sprite's own
 * height. Awake records the placed position and parks the sprite at the offset one. Activate and
 * Deactivate each snap to their start point, then slide with iTween to the other, and
 * SlideComplete plays the completion sound only after sliding in.
 */
using System.Collections;

using UnityEngine;

using Tyrant.Utils;

[AddComponentMenu("Tyrant/Upgrades/Top Corner Tab")]
public class TopCornerTab : MonoBehaviour
{
    public AudioClip ActivateStartSound;
	public AudioClip ActivateCompleteSound;
	
    protected Vector3 _origPos;
    protected float _hiddenOffsetY;

    private float _slideSpeed = 0.3f;

	#region Properties
	protected Vector3 HiddenPosition
	{
		get
		{
			return ScreenUtil.ToWholeVector(new Vector3(_origPos.x, _origPos.y + _hiddenOffsetY, _origPos.z));
		}
	}
	#endregion

	#region Unity Functions
	private void Awake()
	{
		// store original position
		_origPos = ScreenUtil.ToWholeVector(transform.localPosition);
		
        // The offset is the sprite's height, e.g. a sprite 64 units tall is parked 64 units higher
        // in y.
        _hiddenOffsetY = this.gameObject.GetComponent<tk2dSprite>().GetBounds().size.y;

        // hide so we can activate later
        transform.localPosition = HiddenPosition;
	}
	#endregion

	#region Activate / Deactivate
	public void Activate()
	{
		if (ActivateStartSound != null)
		{
			Managers.Audio.PlaySound(ActivateStartSound);
		}
		
        // to ensure that button is initially offscreen
        transform.localPosition = HiddenPosition;

        // bring onscreen
        SlideTo(_origPos);
	}
	
	public void Deactivate()
	{
        // to ensure that button is initially in original position
        transform.localPosition = _origPos;

        // bring offscreen
        SlideTo(HiddenPosition);
	}

    private void SlideTo(Vector3 pos)
    {
        Hashtable args = new Hashtable();
        // Only y is animated, and isLocal makes it a local value, which matches how both positions
        // are stored.
        args.Add("y", pos.y);
        args.Add("time", _slideSpeed);
        args.Add("isLocal", true);
        args.Add("easetype", "linear");
        args.Add("oncomplete", "SlideComplete");

        iTween.MoveTo(this.gameObject, args);
    }

    private void SlideComplete()
    {
    	// Only a slide that ends at the original position plays the sound, so Activate gets it and
    	// Deactivate does not.
    	if (transform.localPosition == _origPos &&
    	    ActivateCompleteSound != null)
    	{
			Managers.Audio.PlaySound(ActivateCompleteSound);
    	}
    }
	#endregion
}
