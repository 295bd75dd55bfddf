/*
 * Popup that shows the War Bond price of shields and, when its buy button is tapped, checks the
 * player's War Bond balance and either asks the store to buy shields or shows a message. From
 * Awake until OnDestroy it listens for refill purchase responses and plays a success or failure
 * sound for each one.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Hunting/Buy Shield Popup")]
public class BuyShieldPopup : Popup
{
	public tk2dTextMesh WarBondSlot;

	public AudioClip SuccessSound;
	public AudioClip FailedSound;
				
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
	
	public void onClickBuyProtection()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		// The popup closes before the balance check, so both the purchase and the not-enough
		// message happen with it already hidden.
		ClosePopup();
		
		if (Managers.Player.WarBonds >= Managers.Store.WarBondShieldCost)
		{
            Managers.Store.BuyShields();
		}
		else
		{
			Managers.ScreenMgr.Say("Buy Shields", "You do not have enough War Bonds to buy Shields.");
		}
	}

	public override void OpenPopup()
    {
        // The cost is written before the base opens the popup, so the label shows the current
        // price.
        WarBonds = Managers.Store.WarBondShieldCost.ToString();
		base.OpenPopup();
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
