/*
 * Shows the current deck commander's crafting view: the commander's card, up to eight required
 * resource items (dimmed when not owned) and popups for purchase results. Start resolves the deck
 * commander's card to its parent ID and then to a blueprint, which ShowCommander stores in
 * _commander. Inventory updates redraw that same blueprint, and store purchase messages open a
 * pack popup, a single-card popup or a notice. Both message listeners are added in Awake and
 * removed in OnDestroy, so the handlers run only while this component exists.
 */
using UnityEngine;
using Tyrant.Data;

/// <summary>
/// Commander controller.
/// </summary>
[AddComponentMenu("Tyrant/Commander/Commander Controller")]
public class CommanderController : MonoBehaviour 
{
    public InventoryCard cardSlot;
    public tk2dSprite[] items = new tk2dSprite[8];
    public tk2dSprite fusionButton;
    
    public ReinforcePopup reinforcePopup;
    public StoreConfirmPopup cardPopup;
    public StorePackPopup packPopup;

    public AudioClip ButtonTappedSound;

    /// <summary>
    /// Blueprint on display; null until ShowCommander first runs, which OnItemUpdate checks before
    /// redrawing.
    /// </summary>
    protected Blueprint _commander;
    protected int _selectedDetailUID;

    void Awake()
    {
        Messenger.AddListener("ITEM_INVENTORY_UPDATED", new Callback(OnItemUpdate));
        Messenger<BuyResponse>.AddListener("STORE_PURCHASE", OnPurchase);
    }

    void Start() 
    {
        int cardId = Managers.Deck.CurrentDeckCommander.ID;
        // Replaces the deck commander's card ID with its ParentID, so the blueprint is looked up
        // by the parent card rather than by the deck's own card.
        cardId = Managers.Card.GetCardByID(cardId).ParentID;
        ShowCommander(Managers.Item.GetBlueprintByCard(cardId));

        //Force getting the inventory for checking the resources.  
        Managers.Item.getItems();
        Managers.Tutorial.SendEvent("nav", "commander");
    }

    void OnDestroy ()
    {
        Messenger.RemoveListener("ITEM_INVENTORY_UPDATED", new Callback(OnItemUpdate));
        Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", OnPurchase);
    }
    
    public void ShowCommander(Blueprint commander) 
    {
        _commander = commander;

        // GetCommanderLevel returns a card whose Level is 0 when the commander is not levelled; in
        // that case the base card for the blueprint is shown instead.
        Card c = Managers.Deck.GetCommanderLevel(_commander.card);
        fusionButton.gameObject.SetActive(false);

        if (c.Level == 0)
        {
            c = Managers.Card.GetCardByID(_commander.card);
        }

        cardSlot.LoadCard(c);
        cardSlot.CloseDetail();
        cardSlot.Show();

        foreach (tk2dSprite item in items)
        {
            item.gameObject.SetActive(true);
        }

        bool canMake = true;
        int resourcesCount = _commander.resources.Count;

        // Now, show lit sprites for owned items
        for (int i = 0; i < 8; ++i)
        {
            if (i < resourcesCount)
            {
                Item item = Managers.Item.GetItemByID(_commander.resources[i].Key);

                Managers.Sprite.SwapSprite(items[i], TSprite.UI, item.picture);
                items[i].gameObject.SetActive(true);

                int owned = Managers.Item.GetNumOwned(item.ID);
                //Required item not owned - show un-lit version of item
                if (owned == 0)
                {
                    // Half alpha marks a required item that the player owns none of.
                    items[i].color = new Color(1.0f,1.0f,1.0f,0.5f);
                    canMake = false;
                }
                else
                {
                    items[i].color = new Color(1.0f,1.0f,1.0f,1.0f);
                }
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }
   
    }

    public void CompleteTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        Managers.Store.CraftItem(_commander.ID);
    }

    private void OnPurchase(BuyResponse response)
    {
        if (response.Response.Result) 
        {
            System.Collections.Generic.List<Card> newCards = Managers.Card.BuildFromCardData(response.NewCards, true);
            
            // More than one new card opens the pack popup, exactly one opens the single-card
            // popup, and none shows a completion notice.
            if (newCards.Count > 1)
            {
                packPopup.OpenPopupWithCards(newCards, "tyrantpack");
                
            } else if (newCards.Count > 0)
            {
                cardPopup.OpenPopupWithCard(newCards[0]);

            } else
            {
                Managers.ScreenMgr.Say("Collection completed!");
            }
            
        }
        else
        {
            Managers.ScreenMgr.Say("Purchase failed", response.Response.ResultMessage);
        }
    }

    private void OnItemUpdate()
    {
        // Inventory messages can arrive before any commander is set; with no blueprint there is
        // nothing to redraw.
        if (_commander != null)
        {
            ShowCommander(_commander);
        }
    }

    public void InfoTapped()
    {
        reinforcePopup.ShowReinforcements(_commander.card);
    }

    public void FusionTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        Managers.ScreenMgr.NavigateTo(TScreen.Fusion, false, _commander.card.ToString());
    }
}
