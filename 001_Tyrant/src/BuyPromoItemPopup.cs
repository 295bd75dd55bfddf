/*
 * Shows one promo store item before purchase and passes the purchase to the store controller.
 * OpenPopup must run first. It stores the controller and item that ConfirmPurchaseTapped later
 * uses, and fills the view with either a card loaded into CardSlot, for card-specific items, or a
 * sprite picture. While the component is enabled it listens for finger taps, and a tap on the
 * shown card opens or closes that card's detail view, tracked in _detailCardOpen.
 */
using System;
using Tyrant.Data;
using Tyrant.Utils;
using UnityEngine;

/// <summary>
/// Handles the logic in the item detail display popup
/// </summary>
[AddComponentMenu("Tyrant/Store/Buy Promo Item Popup")]
public class BuyPromoItemPopup : Popup
{
    /// <summary>
    /// Passed as the first argument of CardSlot.LoadCard for card-specific items.
    /// </summary>
    protected const int CARD_UID = 777;

    public InventoryCard CardSlot;
    public tk2dSprite ItemPicture;
    public tk2dTextMesh ItemNameSlot;
    public tk2dTextMesh ItemDescSlot;
    public tk2dSprite CurrencyIcon;
    public tk2dTextMesh CostText;
    public AudioClip CardDetailSound = null;

    protected StoreController _controller;
    protected ServicePromoItemData _item;
    /// <summary>
    /// True while CardSlot's detail view is open; set back to false each time a card-specific item
    /// is opened.
    /// </summary>
    protected bool _detailCardOpen;

    protected override void Start()
    {
        base.Start();
    }

    public void ConfirmPurchaseTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        // _controller and _item are set only in OpenPopup, so this handler relies on that call
        // having run.
        ClosePopup();
        _controller.BuyPromoItem(_item, false);
    }

    public void OpenPopup(StoreController controller, ServicePromoItemData item)
    {
        _controller = controller;
        _item = item;
        
		if(item.IsCardSpecific)
		{
			// Card-specific items show the card itself with its detail closed, and take the name
			// from the loaded card data instead of item.Name.
			CardSlot.LoadCard(CARD_UID, item.ItemID);
            CardSlot.CloseDetail();
            CardSlot.Show();
            _detailCardOpen = false;
            ItemNameSlot.text = CardSlot.CardData.Name;
            ItemPicture.gameObject.SetActive(false);
		}else
		{
            CardSlot.Hide();            
            Managers.Sprite.SwapSprite(ItemPicture, TSprite.UI, item.Picture);
            ItemPicture.gameObject.SetActive(true);
            ItemNameSlot.text = item.Name;
		}
        
		ItemDescSlot.text = item.Desc;
		
		
        // The icon is switched by rewriting the current sprite name, gold to warbond or back, so
        // the sprite set needs a matching pair of names; if the name already has the wanted word,
        // Replace leaves it unchanged.
        if(item.UsesWarBonds)
            CurrencyIcon.spriteId = CurrencyIcon.GetSpriteIdByName(CurrencyIcon.GetCurrentSpriteDef().name.Replace("gold", "warbond"));
        else
            CurrencyIcon.spriteId = CurrencyIcon.GetSpriteIdByName(CurrencyIcon.GetCurrentSpriteDef().name.Replace("warbond", "gold"));
		
        CostText.text = item.Cost.ToString();
		
        base.OpenPopup(); 
    }

    public override void CloseButtonTapped()
    {
        base.CloseButtonTapped();
        Managers.Audio.PlaySound(CloseTappedSound);
    }

    protected virtual void OnEnable()
    {
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;            
    }
    
    protected virtual void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        UICard card = ScreenUtil.PickCard(gameObject, fingerPos);
        // Only taps on this popup's card count. The detail is always closed first and reopened
        // only if it was closed, so each tap flips the state.
        if (card != null && card.UniqueID == CardSlot.UniqueID)
        {                          
            Managers.Audio.PlaySound(CardDetailSound);
            CardSlot.CloseDetail();
            if(!_detailCardOpen)
                CardSlot.OpenDetail();

            _detailCardOpen = !_detailCardOpen;
        }
    }
    
}
