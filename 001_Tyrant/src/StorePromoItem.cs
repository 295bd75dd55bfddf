/*
 * Shows one promo item as either a card preview or a picture, with its name and its cost in war
 * bonds or gold. Tapping either one buys the item through the controller. Refresh stores the
 * controller and item and creates the preview only once. Both the preview and ItemPicture get a
 * tk2dButton that sends BuyButtonTapped to this object.
 */
using UnityEngine;
using Tyrant.Effects;
using Tyrant.Audio;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Store/Promo Item")]
public class StorePromoItem : MonoBehaviour {

    public InventoryCard    CardTemplate;
    public float            CardScale = 0.7f;
    public tk2dSprite       ItemPicture;
    public tk2dSprite       CurrencyIcon;
    public tk2dTextMesh     CostText;
    public tk2dTextMesh     ItemName;
    public AudioClip        BuyButtonSound;

    protected StoreController   _controller;
    protected ServicePromoItemData _item;
    protected InventoryCard _cardDetail;


	// Use this for initialization
	void Start () {
	
	}


    protected void CreateCardDetail() {
        // Created once and reused across refreshes; the offset scales with CardScale, so 0.7 gives
        // (-56, -77).
        if(_cardDetail == null) {
            InventoryCard card = Instantiate(CardTemplate) as InventoryCard;
            card.ShowInventoryOwned = false;
            card.transform.parent = gameObject.transform;
            card.transform.localPosition = new Vector3(-80 * CardScale, -110 * CardScale, -1);
            card.transform.localScale = new Vector3(CardScale, CardScale, CardScale);
            AttachButton(card.gameObject);
            _cardDetail = card;
        }
    }

    protected void AttachButton(GameObject go) {
        // An existing button is kept, so Refresh can call this on every refresh without adding
        // duplicates.
        if(go.GetComponent<tk2dButton>() != null) {
            return;
        }
        tk2dButton cardButton = go.AddComponent<tk2dButton>();
        cardButton.viewCamera = Camera.main;
        cardButton.buttonDownSprite = string.Empty;
        cardButton.buttonUpSprite = string.Empty;
        cardButton.buttonPressedSprite = string.Empty;
        cardButton.targetScale = 1f;
        cardButton.targetObject = gameObject;
        cardButton.messageName = "BuyButtonTapped";
    }
    

    public void Refresh(StoreController controller, ServicePromoItemData item) {
        _controller = controller;
        _item = item;
        CreateCardDetail();
        AttachButton(ItemPicture.gameObject);


        // Card-specific items show the card loaded by ItemID and hide the picture; other items
        // hide the card and show Picture.
        if(item.IsCardSpecific) {
            _cardDetail.LoadCard(item.ItemID);
            _cardDetail.Show();
            ItemPicture.gameObject.SetActive(false);
        } else {
            _cardDetail.Hide();

            Managers.Sprite.SwapSprite(ItemPicture, TSprite.UI, item.Picture);
            ItemPicture.gameObject.SetActive(true);
        }

        ItemName.text = item.Name;
        if(item.UsesWarBonds) {
            // Swaps the icon by replacing "gold" with "warbond" in the current sprite's name, or
            // the reverse, so both sprite names must exist.
            CurrencyIcon.spriteId = CurrencyIcon.GetSpriteIdByName(CurrencyIcon.GetCurrentSpriteDef().name.Replace("gold", "warbond"));
            CostText.text = item.WarBondCost.ToString();
        } else {
            CurrencyIcon.spriteId = CurrencyIcon.GetSpriteIdByName(CurrencyIcon.GetCurrentSpriteDef().name.Replace("warbond", "gold"));
            CostText.text = item.GoldCost.ToString();
        }
    }

    public void BuyButtonTapped() {
        Managers.Audio.PlaySound(BuyButtonSound);
        // Passes the whole item to the controller rather than an ID.
        _controller.BuyPromoItem(_item, true);
    }
}
