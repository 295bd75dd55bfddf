/*
 * Base class for popups shown through Managers.ScreenMgr. OpenPopup hands the popup to the screen
 * manager, and ClosePopup removes it and then runs the callback given at opening, if there is one.
 * Subclasses override the virtual Unity methods and the open and close methods.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Popup")]
public class Popup : MonoBehaviour
{
    public int priority = 1;

    public TextLabel TitleTextSlot;
    public TextLabel DetailTextSlot;

	public AudioClip ButtonTappedSound;
	public AudioClip CloseTappedSound;

    public bool IsModal = false;

    protected Callback _closeCallback;

    public string TitleText
    {
        get
        {
            // An unassigned text slot reads as an empty string and ignores writes, so popups
            // without a title or detail label can use the same calls.
            return TitleTextSlot != null ?
                TitleTextSlot.text : string.Empty;
        }
        set
        {
            if (TitleTextSlot == null)
            {
                return;
            }

            TitleTextSlot.SetText(value);
        }
    }

    public string DetailText
    {
        get
        {
            return DetailTextSlot != null ?
                DetailTextSlot.text : string.Empty;
        }
        set
        {
            if (DetailTextSlot == null)
            {
                return;
            }

            DetailTextSlot.SetText(value);
        }
    }

    protected virtual void Awake()
    {

    }

	// Use this for initialization
	protected virtual void Start () 
	{

	}
	
	// Update is called once per frame
	protected virtual void Update () 
	{
	
	}

    protected virtual void OnDestroy()
    {

    }

    public virtual void OpenPopup()
    {
        Managers.ScreenMgr.Open(this);
    }  

    public virtual void OpenPopup(string titleText, string detailText)
    {
        // Passing null replaces any callback stored by an earlier open.
        OpenPopup(titleText, detailText, null);
    }

    public virtual void OpenPopup(string titleText, string detailText, Callback closeCallback)
    {
        _closeCallback = closeCallback;
        // The texts are set before the popup is handed to the screen manager.
        TitleText = titleText;
        DetailText = detailText;

        OpenPopup();
    }

    public virtual void ClosePopup()
    {
        Managers.ScreenMgr.Close(this);

        // The callback runs after the screen manager has closed the popup.
        if (_closeCallback != null)
        {
            _closeCallback();
        }
    }

    public virtual void CloseButtonTapped()
    {
        ClosePopup();
    }
}
