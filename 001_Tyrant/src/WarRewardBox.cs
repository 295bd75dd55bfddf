	/*
	 * Shows one reward card in a grid slot. On each update it lazily creates a single scaled
	 * InventoryCard child from cardTemplate, loads the slot's Card into it and keeps itemPicture
	 * hidden. AttachButton adds a tk2dButton sending onItemTapped to this object unless one is
	 * already present.
	 */
	using UnityEngine;
	using Tyrant;
	using Tyrant.Data;
	
public class WarRewardBox : GridElement {
	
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
			
		// Don't show an extra icon
		itemPicture.gameObject.SetActive(false);
	}
	
	protected void CreateCardDetail()
	{
		if (_cardDetail == null)
		{
			InventoryCard copy = GameObject.Instantiate(cardTemplate) as InventoryCard;
			copy.ShowInventoryOwned = false;
			
			copy.transform.parent = gameObject.transform;
			// At cardScale 0.7 the card lands at (-56, -77, -1) under the box.
			copy.transform.localPosition = new Vector3(
				-80 * cardScale,
				-110 * cardScale,
				-1f );
			copy.transform.localScale = new Vector3(
				cardScale,
				cardScale,
				cardScale);
			
			// Cached so later updates reuse this child, and the null check above prevents a second
			// copy.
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
