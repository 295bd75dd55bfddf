/*
 * Popup for buying War Bonds through in-app purchases. On opening it logs analytics and closes at
 * once if the device can't make payments. When the store grid reports ready, it either requests
 * the item list while showing spinning gears or displays the cached list. Tapping an item selects
 * and buys it, and _uiLocked blocks further selections. A success refreshes game data and closes
 * the popup, a failure closes it and shows the message, and closing always destroys the popup's
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Store/Buy War Bond Popup")]
public class BuyWarBondPopup : Popup 
{
	public StoreGrid storeGrid;
	
	public int SuggestedWarbonds = 220;
	
	public AudioClip SuccessSound;
	public AudioClip FailureSound;
	
	public SpinningGears Gears;
	public tk2dButton BuyButton;
				
	protected WarBondData _selectedItem;
	protected int _minWarBondsNeeded;
    protected bool _uiLocked;

	
	protected override void Awake()
	{
		base.Awake();
		
		Messenger<WarBondData>.AddListener("STORE_WB_ITEM_SELECTED", OnItemSelected);
		Messenger.AddListener("IAP_ITEMS_UPDATED", OnItemsRefreshed);
		Messenger.AddListener("IAP_PURCHASE_SUCCESS", OnPurchaseSuccess);
		Messenger<string>.AddListener ("IAP_PURCHASE_FAILED", OnPurchaseFailed);

		Messenger.AddListener("STORE_GRID_READY", OnStoreGridReady);

		Gears.gameObject.SetActive(false);
	}
	
	protected override void Start () 
	{
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		Messenger<WarBondData>.RemoveListener("STORE_WB_ITEM_SELECTED", OnItemSelected);
		Messenger.RemoveListener("IAP_ITEMS_UPDATED", OnItemsRefreshed);
		Messenger.RemoveListener("IAP_PURCHASE_SUCCESS", OnPurchaseSuccess);
		Messenger<string>.RemoveListener ("IAP_PURCHASE_FAILED", OnPurchaseFailed);

		Messenger.RemoveListener("STORE_GRID_READY", OnStoreGridReady);
	}
		
	public override void OpenPopup ()
	{
		base.OpenPopup ();
        Managers.Analytics.LogEvent("openPaymentBox", "canMakePayments".WithParamVal(Managers.IAP.CanMakePayments ? "yes" : "no"));
		Managers.Analytics.logCortexEvent ("openPaymentBox", string.Empty, string.Empty);

		if (!Managers.IAP.CanMakePayments)
		{
			ClosePopup();
			Managers.ScreenMgr.Say("In-app purchases are not enabled on this device.");
			return;
		}
	}

	/// <summary>
	/// An empty or null cached list triggers a fetch, whose IAP_ITEMS_UPDATED answer comes back to
	/// OnItemsRefreshed; otherwise the cached items are shown at once.
	/// </summary>
	void OnStoreGridReady ()
	{
        if (Managers.IAP.Items == null || Managers.IAP.Items.Count == 0)
        {
            RefreshItems();
        }
        else
        {
            OnItemsRefreshed();
        }
	}
	
	public void OpenPopup(int minWarBondsNeeded)
	{
		_minWarBondsNeeded = minWarBondsNeeded;
		
		OpenPopup();
	}
	
	public override void ClosePopup()
	{
		base.ClosePopup();
		
		Managers.Audio.PlaySound(CloseTappedSound);
		// Closing destroys the popup, so each opening needs a fresh instance; OnDestroy then
		// removes every listener added in Awake.
		Destroy(gameObject);
	}
	
	void RefreshItems()
	{
		ShowWaiting();
		Managers.IAP.RefreshItems();
	}
	
	void OnItemsRefreshed()
	{
        if (Managers.IAP.Items == null || Managers.IAP.Items.Count == 0)
        {
			// With nothing to sell after a refresh, the popup closes instead of showing an empty
			// grid.
			ClosePopup ();
			Managers.ScreenMgr.Say("No items available for purchase.");

			return;
		}

		DisplayItems(Managers.IAP.Items);
		HideWaiting();
	}
	
	void DisplayItems(List<WarBondData> items)
	{
        Debug.Log("displaying items..." + items.Count);

		var data = new List<DataObject>();

		foreach (var item in items)
		{
            // Items with Hidden above zero stay out of the grid: of three items where one has
            // Hidden 1, the grid gets two.
            if (item.Hidden > 0)
            {
                continue;
            }

            data.Add(item);
		}

        Debug.Log("store grid setting items..." + data.Count);
		storeGrid.SetData(data);
	}
	
	protected void SelectMinAmountNeeded()
    {
	}
	
	void OnItemSelected(WarBondData item)
	{
        if (_uiLocked)
        {
            Debug.Log("wb item already selected!");
            return;
        }

        Debug.Log("wb popup: onitemselected");

		_selectedItem = item;
        BuyTapped();
        // The lock is set after BuyTapped because BuyTapped itself returns early when locked. From
        // here on, further item taps and buy-button taps are ignored.
        _uiLocked = true;
	}
	
	public void BuyTapped()
	{
        Debug.Log("wb popup: buytapped");

		if (_uiLocked) return;

        Managers.Audio.PlaySound(ButtonTappedSound);

      	ShowWaiting();
		
		Managers.IAP.Purchase(_selectedItem.ProductID);
	}
	
	void OnPurchaseSuccess()
	{
        // _selectedItem is set in OnItemSelected before any purchase starts from this popup.
        Managers.Analytics.LogEvent("purchaseCurrency", "amount".WithParamVal(_selectedItem.WarBondAmount).AndParam("dollars", _selectedItem.WarBondCost));
		Managers.Initialization.Refresh();
		ClosePopup();
	}
	
	void OnPurchaseFailed(string message)
	{
		ClosePopup();
		Managers.ScreenMgr.Say("Transaction failed. " + message);
	}
	
	void ShowWaiting()
	{
		Gears.gameObject.SetActive(true);
		BuyButton.gameObject.SetActive(false);
	}
	
	void HideWaiting()
	{
		Gears.gameObject.SetActive(false);
		// The buy button comes back only once an item has been selected.
		BuyButton.gameObject.SetActive(_selectedItem != null);
	}
}
