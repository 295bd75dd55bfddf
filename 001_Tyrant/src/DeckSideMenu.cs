/*
 * Slides a side menu sideways between its authored local position and a hidden position shifted
 * left by its sprite's width, using iTween. Activate and Deactivate first snap to the opposite
 * end, so each call plays a full slide.
 */
using UnityEngine;
using System.Collections;
using Tyrant;
using Tyrant.UI;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Deck Editor/Deck Side Menu")]
public class DeckSideMenu: MonoBehaviour
{
	public AudioClip ActivateStartSound;
	public AudioClip ActivateCompleteSound;
    protected Vector3 _origPos;
    /// <summary>
    /// Width of the sprite's bounds, read once in Awake.
    /// </summary>
    protected float _hiddenOffsetX;
    private float _slideSpeed = 0.3f;
	
	
	#region Properties
	
	/// <summary>
	/// Example: original x 100 and sprite width 200 give a hidden x of −100.
	/// </summary>
	protected Vector3 HiddenPosition {
		get {
			return ScreenUtil.ToWholeVector(new Vector3(_origPos.x - _hiddenOffsetX, _origPos.y, _origPos.z)); 
		}
	} 
	
	#endregion
	
	
    void Awake()
    {
        _origPos = ScreenUtil.ToWholeVector(transform.localPosition);
        _hiddenOffsetX = gameObject.GetComponent<tk2dSprite>().GetBounds().size.x;
        transform.localPosition = HiddenPosition;
    }
	
	#region State Handling
    
	public void Activate()
    {
		if (ActivateStartSound != null)
			Managers.Audio.PlaySound(ActivateStartSound);
		
        transform.localPosition = HiddenPosition;
        SlideTo(_origPos);
    }
    
    public void Deactivate()
    {
        transform.localPosition = _origPos;
        SlideTo(HiddenPosition);
    }
	
	#endregion
	
	
	#region Animations
    
	/// <summary>
	/// Tweens only local x, linearly, over _slideSpeed seconds.
	/// </summary>
	private void SlideTo(Vector3 pos)
    {
        Hashtable options = new Hashtable();
        options.Add("x", pos.x);
        options.Add("time", _slideSpeed);
        options.Add("isLocal", true);
        options.Add("easetype", "linear");
        options.Add("oncomplete", "SlideComplete");
        iTween.MoveTo(this.gameObject, options);
    }
    
    /// <summary>
    /// The completion sound plays only when the slide ended at _origPos, which is after Activate.
    /// </summary>
    private void SlideComplete()
    {
		if (transform.localPosition == _origPos && ActivateCompleteSound != null)
			Managers.Audio.PlaySound(ActivateCompleteSound);
	}
	
	#endregion
}
