	/*
	 * Shows one card in a swipe grid slot. On each update it lazily creates one scaled
	 * InventoryCard child from cardTemplate and reloads it with the slot's Card. It turns
	 * itemPicture on when the deck manager reports that the card would never have been owned.
	 * AttachButton adds a tk2dButton sending onItemTapped to this object unless one is already
	 * there.
	 */
	using UnityEngine;
	using Tyrant;
	using Tyrant.Data;
	
public class CardwallBox : SwipeElement {
	
	public InventoryCard cardTemplate;
	
	// Top level
	public tk2dSprite itemPicture;
	public tk2dTextMesh nameLabel;
	
	// Sound
	public AudioClip itemButtonSound;
	
	protected InventoryCard _cardDetail;
	protected Card _card;
	public float cardScale = 0.7f;
	
	public override void UpdateElement(int index, Tyrant.Utils.DataObject data)
	{	
		_index = index;
		
		_card = data as Card;
		CreateCardDetail();
		_cardDetail.CloseDetail();
		_cardDetail.LoadCard(_card);
		_cardDetail.Show();
		
		// If the card has never been owned, show a little question mark
		if (Managers.Deck.WouldBeNeverOwned(_card.ID))
		{
			itemPicture.gameObject.SetActive(true);
		}
		else
		{
			itemPicture.gameObject.SetActive(false);
		}
	}
	
	protected void CreateCardDetail()
	{
		if (_cardDetail == null)
		{
			// Created once per box and then reused, so later updates only reload card data.
			InventoryCard copy = GameObject.Instantiate(cardTemplate) as InventoryCard;
			copy.ShowInventoryOwned = false;
			
			copy.transform.parent = gameObject.transform;
			// The offset scales with cardScale, so at the default 0.7 the card sits at (-56, -77)
			// with z -1 relative to the box.
			copy.transform.localPosition = new Vector3(
				-80 * cardScale,
				-110 * cardScale,
				-1f );
			copy.transform.localScale = new Vector3(
				cardScale,
				cardScale,
				cardScale);
			
			_cardDetail = copy;
		}
	}
	
	protected void AttachButton(GameObject go)
	{
		tk2dButton button = go.GetComponent<tk2dButton>();
		if (button != null)
		{
			// Already attached a sprite button
			return;
		}
		
		button = go.AddComponent<tk2dButton>();
		button.viewCamera = Camera.main;
		button.buttonDownSprite = string.Empty;
		button.buttonUpSprite = string.Empty;
		button.buttonPressedSprite = string.Empty;
		button.targetScale = 1;
		button.targetObject = gameObject;
		button.messageName = "onItemTapped";
	}
	
	
}
