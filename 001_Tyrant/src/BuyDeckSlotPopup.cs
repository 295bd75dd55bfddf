/*
 * Sells one extra deck slot, for gold when that upgrade can be bought and otherwise for war bonds.
 * Refresh picks which price to show, and BuyButtonTapped sends the matching store request. The
 * answer comes back through the STORE_UPGRADE_PURCHASE message to OnUpgradePurchase. The
 * _purchasePending flag links the two halves, so a second tap cannot send another request before
 * the first one is answered.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Deck Editor/Buy Deck Slot Popup")]
public class BuyDeckSlotPopup : Popup
{
    #region Private Fields

    /// <summary>
    /// Set when a request goes out; cleared by the store response or by Refresh.
    /// </summary>
    protected bool _purchasePending;

    #endregion


    #region Public Fields

    public tk2dSprite       GoldIcon;
    public tk2dSprite       WarBondIcon;

    public tk2dTextMesh     GoldText;
    public tk2dTextMesh     WarBondText;

    public AudioClip        SuccessSound;
    public AudioClip        FailureSound;

    #endregion


    #region View Methods

    protected override void Awake()
    {
        base.Awake();
        // Subscribed in Awake and removed in OnDestroy, so the handler stays registered for the
        // popup's whole lifetime, not only while it is shown.
        Messenger<BuyUpgradeResponse>.AddListener("STORE_UPGRADE_PURCHASE", OnUpgradePurchase);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Messenger<BuyUpgradeResponse>.RemoveListener("STORE_UPGRADE_PURCHASE", OnUpgradePurchase);
    }

    #endregion

    void OnUpgradePurchase(BuyUpgradeResponse response)
    {
        // Cleared first so the buy button works again whatever the result.
        _purchasePending = false;

        if (response.Response.Result)
        {
            Managers.Audio.PlaySound(SuccessSound);
            ClosePopup();
        }
        else
        {
            Managers.Audio.PlaySound(FailureSound);
            ClosePopup();

            // The popup is already closed when the failure message appears; confirming the message
            // leads on to OnFailMessageConfirmed.
            Managers.ScreenMgr.Say("Buy Upgrade", response.Response.ResultMessage, OnFailMessageConfirmed);
        }
    }

    void OnFailMessageConfirmed()
    {
        // Passes the player's war bonds minus the war-bond deck slot cost, so 30 war bonds against
        // a cost of 50 sends -20. It uses the war-bond cost even when the failed purchase was the
        // gold one.
        Messenger<int>.Broadcast("OPEN_BUY_WARBONDS", Managers.Player.WarBonds - Managers.Store.DeckSlotWBUpgrade.WarBondCost);
    }

    public void Refresh()
    {
        ServiceUpgradeData goldUpgradeData = Managers.Store.DeckSlotGoldUpgrade;
        ServiceUpgradeData wbUpgradeData = Managers.Store.DeckSlotWBUpgrade;

        _purchasePending = false;

        // Gold takes precedence: the war-bond price shows only when the gold upgrade cannot be
        // bought, and if neither can be bought the popup closes.
        if (goldUpgradeData.CanPurchase)
        {
            GoldIcon.gameObject.SetActive(true);
            GoldText.gameObject.SetActive(true);
            GoldText.text = goldUpgradeData.GoldCost.ToString();

            WarBondIcon.gameObject.SetActive(false);
            WarBondText.gameObject.SetActive(false);
        }
        else if (wbUpgradeData.CanPurchase)
        {
            WarBondIcon.gameObject.SetActive(true);
            WarBondText.gameObject.SetActive(true);
            WarBondText.text = wbUpgradeData.WarBondCost.ToString();

            GoldIcon.gameObject.SetActive(false);
            GoldText.gameObject.SetActive(false);
        }
        else
        {
            ClosePopup();
        }
    }

    public void BuyButtonTapped()
    {
        if (_purchasePending) return;

        _purchasePending = true;

        Managers.Audio.PlaySound(ButtonTappedSound);

        ServiceUpgradeData goldUpgradeData = Managers.Store.DeckSlotGoldUpgrade;
        ServiceUpgradeData wbUpgradeData = Managers.Store.DeckSlotWBUpgrade;

        // If neither upgrade can be bought, no request goes out and the pending flag stays set
        // until Refresh clears it.
        if (goldUpgradeData.CanPurchase)
        {
            Managers.Store.BuyUpgrade(goldUpgradeData.UpgradeID);
        }
        else if (wbUpgradeData.CanPurchase)
        {
            Managers.Store.BuyUpgrade(wbUpgradeData.UpgradeID);
        }
    }
    
    public override void CloseButtonTapped()
    {
        base.CloseButtonTapped();
        
        Managers.Audio.PlaySound(ButtonTappedSound);
    }
}
