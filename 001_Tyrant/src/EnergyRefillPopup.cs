/*
 * A popup that offers an energy refill in exchange for war bonds. OpenPopup writes the current war
 * bond price into its slot before showing. The buy button closes the popup and then either asks
 * the store to buy the refill or shows a message when the player has too few war bonds. The
 * store's answer comes back later as a STORE_REFILL_PURCHASE message, which only selects the
 * success or failure sound.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Missions/Energy Refill Popup")]
public class EnergyRefillPopup : Popup
{
    public tk2dTextMesh EnergyNeededSlot;
    public tk2dTextMesh WarBondSlot;
    public AudioClip SuccessSound;
	public AudioClip FailedSound;
	
	/// <summary>
	/// This reads and writes the slot's text. With no slot assigned, the getter returns an empty
	/// string and the setter does nothing; WarBonds below behaves the same way.
	/// </summary>
	public string EnergyNeeded
    {
    	get
    	{
    		return EnergyNeededSlot != null ? EnergyNeededSlot.text : string.Empty;
		}
		set
		{
			if (EnergyNeededSlot == null) return;
			EnergyNeededSlot.text = value;
		}
    }
    
    public string WarBonds
    {
    	get
    	{
    		return WarBondSlot != null ? WarBondSlot.text : string.Empty;
		}
		set
		{
			if (WarBondSlot == null) return;
			WarBondSlot.text = value;
		}
    }


    protected override void Awake()
    {
	    base.Awake();
		
		Messenger<BuyRefillResponse>.AddListener("STORE_REFILL_PURCHASE", OnEnergyPurchased);
	}
    
    protected override void OnDestroy()
    {
 		Messenger<BuyRefillResponse>.RemoveListener("STORE_REFILL_PURCHASE", OnEnergyPurchased);
 	}

    public void BuyRefillTapped()
    {
    	Managers.Audio.PlaySound(ButtonTappedSound);
    	// The popup closes before either branch, so it is gone whether the purchase starts or the
    	// warning is shown.
    	ClosePopup();
	    // The comparison is >=, so a balance equal to the cost is enough: 10 war bonds against a
	    // cost of 10 goes ahead.
	    if (Managers.Player.WarBonds >= Managers.Store.WarBondEnergyCost)
	    {
			Managers.Store.BuyEnergyRefill();
		}
		else
		{
			Managers.ScreenMgr.Say("Buy Energy Refill", "You do not have enough war bonds to buy a refill.  Purchase more war bonds and try again.");
		}
    }
    
	public void DoBattleTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		Managers.ScreenMgr.NavigateTo(TScreen.Hunting);
	}
    
    public override void OpenPopup()
    {
    	WarBonds = Managers.Store.WarBondEnergyCost.ToString();
    	
	    base.OpenPopup();
	}
	
	void OnEnergyPurchased(BuyRefillResponse response)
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
