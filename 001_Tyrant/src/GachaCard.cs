/*
 * Fills one cell of the gacha swipe grid with a card and a progress bar of how many of that card
 * are used against its quantity. The card view is made once per cell from cardTemplate and reused
 * whenever the cell gets new data.
 */
using Tyrant.Data;
using UnityEngine;

public class GachaCard : SwipeElement
{
    public InventoryCard cardTemplate;
    public tk2dSprite itemPicture;
    public tk2dTextMesh nameLabel;
    public AudioClip itemButtonSound = null;
    public ProgressBar progressBar;
    public float cardScale = 0.7f;

    protected InventoryCard _cardDetail;
    protected ServiceCardData _card;

    public override void UpdateElement(int index, Tyrant.Utils.DataObject data)
    {
        _index = index;

        // If data is null or not a ServiceCardData, _card is null and the next line throws on
        // _card.CardID.
        _card = data as ServiceCardData;

        Card card = Managers.Card.GetCardByID(_card.CardID);

        CreateCardDetail();
        _cardDetail.CloseDetail();
        _cardDetail.LoadCard(card);
        _cardDetail.Show();
        itemPicture.gameObject.SetActive(false);
        // The bar gets NumUsed out of Quantity; for example 2 and 5 means two of five used.
        progressBar.SetValue(_card.NumUsed, _card.Quantity);
    }

    protected void CreateCardDetail()
    {
        // The instance stays parented to this cell, so later UpdateElement calls only reload it.
        if (_cardDetail == null)
        {
            InventoryCard cardSlot = Instantiate(cardTemplate) as InventoryCard;
            cardSlot.ShowInventoryOwned = false;
            cardSlot.transform.parent = gameObject.transform;
            // The offset scales with cardScale; at 0.7 the card sits at (-56, -77) in local space.
            cardSlot.transform.localPosition = new Vector3(-80 * cardScale, -110 * cardScale, -1);
            cardSlot.transform.localScale = new Vector3(cardScale, cardScale, cardScale);
            _cardDetail = cardSlot;
        }
    }

    protected void AttachButton(GameObject go)
    {
        // Returning early keeps a second call from adding a second button; the button sends
        // onItemTapped to this cell with empty sprite names and scale 1.
        if (go.GetComponent<tk2dButton>() != null)
        {
            return;
        }

        tk2dButton button = go.AddComponent<tk2dButton>();
        button.viewCamera = Camera.main;
        button.buttonDownSprite = string.Empty;
        button.buttonUpSprite = string.Empty;
        button.buttonPressedSprite = string.Empty;
        button.targetScale = 1;
        button.targetObject = gameObject;
        button.messageName = "onItemTapped";
    }
}
