/*
 * One slot in a deck picker. It shows or hides a commander sprite, swaps its background between
 * selected, empty and locked sprites, and broadcasts DECK_SLOT_SELECTED with its DeckID when
 * tapped.
 */
using UnityEngine;
using Tyrant;

[AddComponentMenu("Tyrant/Deck Editor/Deck Slot")]
public class DeckSlot: MonoBehaviour
{
	public tk2dSprite CommanderSlot;
	public string SelectedSpriteName;
	public string EmptySpriteName;
	public string LockedSpriteName;
    public int DeckID;
	
	protected tk2dSprite _background;
	#region Initialization
	
	void Awake()
	{
		_background = GetComponent<tk2dSprite>();
	}
	
	void Start()
	{
	}
	
	#endregion

	#region Graphics
	
	public void SetCommander(string commanderSpriteName)
	{
		CommanderSlot.gameObject.SetActive(true);
        Managers.Sprite.SwapSprite(CommanderSlot, TSprite.Card, commanderSpriteName);
		Deselect();
	}
	
	public void SetEmpty()
	{
		CommanderSlot.gameObject.SetActive(false);
		Deselect();
	}
	
	public void Select()
	{
		Managers.Sprite.SwapSprite(_background, TSprite.UI, SelectedSpriteName);
	}
	
	/// <summary>
	/// DeckID 0 shows the locked sprite, and ShowLocked hides the commander too, so SetCommander on
	/// a slot with ID 0 still ends up locked with no commander shown.
	/// </summary>
	public void Deselect()
	{
        //new empty deck?
        if (DeckID == 0)
            ShowLocked();
        else
		    Managers.Sprite.SwapSprite(_background, TSprite.UI, EmptySpriteName);
	}
	
	public void ShowLocked()
	{
		CommanderSlot.gameObject.SetActive(false);
        Managers.Sprite.SwapSprite(_background, TSprite.UI, LockedSpriteName);
	}
	
	#endregion
	
	#region Touch Handling
	
	public void Tapped()
	{
        Messenger<int>.Broadcast("DECK_SLOT_SELECTED", DeckID);
	}
	
	#endregion
}
