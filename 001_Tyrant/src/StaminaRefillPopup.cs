/*
 * Popup offering a stamina refill for War Bonds. Opening it writes the current cost into the
 * label. Tapping buy closes it and either shows a not-enough-War-Bonds message or asks for
 * confirmation through ConfirmPopup, whose callback calls the store. Refill purchase responses,
 * heard from Awake until OnDestroy, play a success or failure sound.
 */
using UnityEngine;
using Tyrant;

public class StaminaRefillPopup : Popup 
{
    public tk2dTextMesh WarBondSlot;

    public AudioClip SuccessSound;
    public AudioClip FailedSound;

    public ConfirmPopup confirmPopup;

	public string WarBonds
	{
		get { return WarBondSlot != null ? WarBondSlot.text : string.Empty; }
		set {
			if (WarBondSlot == null) return;
			WarBondSlot.text = value;
		}
	}

    protected override void Awake()
    {
        base.Awake();
        Messenger<BuyRefillResponse>.AddListener("STORE_REFILL_PURCHASE", OnRefillPurchased);
    }
	
	protected override void OnDestroy()
	{
		Messenger<BuyRefillResponse>.RemoveListener("STORE_REFILL_PURCHASE", OnRefillPurchased);
	}

	public override void OpenPopup()
	{
        WarBonds = Managers.Store.WarBondStaminaCost.ToString();
		base.OpenPopup();
	}

	public void BuyStaminaRefillTapped()
	{
        Managers.Audio.PlaySound(ButtonTappedSound);
        ClosePopup();

        // A balance equal to the cost is enough, so 10 bonds against a cost of 10 go on to
        // confirmation.
        if (Managers.Player.WarBonds < Managers.Store.WarBondStaminaCost)
        {
            Managers.ScreenMgr.Say("Buy Stamina Refill", "You do not have enough War Bonds to buy a refill.");
        }
        else
        {
            confirmPopup.setConfirmCallback(onConfirm);
            confirmPopup.OpenPopup("Purchase Refill", "Do you want to purchase a refill?");
        }
	}

    /// <summary>
    /// Runs only after the player confirms in ConfirmPopup; the result arrives later as a
    /// STORE_REFILL_PURCHASE broadcast.
    /// </summary>
    void onConfirm()
    {
		Managers.Store.BuyStaminaRefill();
    }

    void OnRefillPurchased(BuyRefillResponse response)
    {
        if (response.Response.Result)
        {
            Managers.Audio.PlaySound(SuccessSound);
        }
		else
		{
            Managers.Audio.PlaySound(FailedSound);
		}
    }
}
