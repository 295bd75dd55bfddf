/*
 * Shows one featured store offer as a banner and sends a tap on it to the store controller.
 * UpdateElement fills the texts, the ribbons and the picture from the banner data. OnTapped then
 * uses that same stored data to decide which kind of purchase to start.
 */
using UnityEngine;

using Tyrant;
using Tyrant.Utils;
using Tyrant.Services;

[AddComponentMenu("Tyrant/Store/Store Banner")]
public class StoreBanner : MonoBehaviour {
	public tk2dTextMesh	bannerName;
	public tk2dTextMesh discountLabel;
	public tk2dTextMesh timeLeftLabel;
	
	public tk2dSprite discountRibbon;
	public tk2dSprite timeLeftRibbon;
	public tk2dSprite bannerImage;
	
	public StoreController storeController;
	
	/// <summary>
	/// Kept from the last UpdateElement call so OnTapped knows what to buy; it stays null until
	/// UpdateElement has run.
	/// </summary>
	ServiceStoreBannerData storeData;
	
	private double endTime;
	
	void Awake(){
		
	}
	
	void OnDestroy(){

	}
	
	public void UpdateElement(ServiceStoreBannerData data){
		// Both ribbons are hidden first so that a banner filled again with new data drops any
		// ribbon left over from the previous data.
		timeLeftRibbon.gameObject.SetActive(false);
		discountRibbon.gameObject.SetActive(false);
		
		storeData = data;
		bannerName.text = "" + storeData.Name;
		string discountLbl = storeData.Discount;
		endTime = storeData.EndTime;
		
		// Any positive end time shows a fixed "Limited Time!" label, not a countdown.
		if(endTime > 0) {
			timeLeftRibbon.gameObject.SetActive(true);
			timeLeftLabel.text = "Limited Time!";
		}
		
		if(discountLbl != null && discountLbl.Length > 0) {
			discountRibbon.gameObject.SetActive(true);
			discountLabel.text = discountLbl;
		}
		
		Managers.Sprite.SwapSprite(bannerImage, TSprite.UI, data.Picture);
	}

	public void OnTapped(){
		// A pack ID wins over a promo ID. When both are zero, the tap opens the war bond purchase
		// flow.
		if(storeData.PackID > 0){
			storeController.BuyPack(storeData.PackID);
		}
		else if(storeData.PromoID > 0){
			storeController.BuyPromoItem(storeData.PromoID);
		}
		else{ // War Bonds
			storeController.AddWarBondsTapped();
		}
		
	}
}
