/*
 * Fills one store tile from either a WarBondData or a StoreData object each time UpdateElement is
 * called, and routes a tap to the store controller or a broadcast. UpdateElement first resets the
 * ribbons, icons, background and any earlier picture. It then branches on the data's runtime type
 * to set labels, cost icons, tutorial hooks and the picture, and ends with the shared countdown,
 * discount, special-icon and side-dimming steps. Web pictures arrive later through
 * LoadCachedSprite, and the imageRequest counter ties each callback to the call that started it. A
 * LocalTimer added to the tile refreshes the countdown every refreshInterval seconds.
 */
using UnityEngine;
using System.Collections;
using Tyrant.Data;
using Tyrant.Audio;
using Tyrant.Utils;


public class StoreGridBox : SwipeElement {

    public tk2dSprite image;
    public tk2dSprite wbIcon;
    public tk2dSprite costIcon;
    public tk2dSprite discountRibbon;
    public tk2dSprite specialIcon;
    public tk2dSprite timeLeftRibbon;
    public tk2dTextMesh titleLabel;
    public tk2dTextMesh costLabel;
    public tk2dTextMesh bundleCostLabel;
    public tk2dTextMesh discountLabel;
    public tk2dTextMesh timeLeftLabel;
    public tk2dSprite blackOut;
    public StoreController storeController;
    public float refreshInterval;

    /// <summary>
    /// Added the first time an item with an end time is shown and reused by later calls;
    /// UpdateElement never stops or removes it.
    /// </summary>
    LocalTimer _timer;
    GameObject sprite;

    /// <summary>
    /// Each UpdateElement takes the next value. For example, two quick calls capture 1 and 2, so a
    /// web load started by call 1 is destroyed when it arrives.
    /// </summary>
    int imageRequest;
    StoreData storeData;
    bool isWarBondPackage;
    WarBondData wbData;

    /// <summary>
    /// Uses the same clock as Managers.GameTime.seconds; 0 means no countdown, and war bond
    /// packages always set it to 0.
    /// </summary>
    long endTime;

    public override void UpdateElement(int index, Tyrant.Utils.DataObject data) {
        // Copied into a local so each lambda below keeps this call's value rather than the field
        // that later calls increment.
        int request = ++imageRequest;
        timeLeftRibbon.gameObject.SetActive(false);
        discountRibbon.gameObject.SetActive(false);
        specialIcon.gameObject.SetActive(false);
        costIcon.gameObject.SetActive(false);

        // Resets the plain tile background; the bundle and end-time branches below may switch it
        // to the featured one.
        Managers.Sprite.SwapSprite(GetComponent<tk2dSprite>(), TSprite.UI, "button_tile_store_item");


        // Detaching the previous web sprite first keeps it out of the Destroy loop below; it is
        // deactivated instead of destroyed.
        if (sprite != null) {
            sprite.transform.parent = null;
            sprite.SetActive(false);
            sprite = null;
        }

        image.scale = Vector3.one;

        // Removes anything still parented under image, such as an animated prefab instance from an
        // earlier StoreData.
        foreach(Transform t in image.transform) {
            Destroy(t.gameObject);
        }

        string discount;
        string special;

        // This is an exact type check, so any other type takes the StoreData branch and its cast.
        if(data.GetType() == typeof(WarBondData)) {
            wbData = (WarBondData) data;
            isWarBondPackage = true;

            wbIcon.gameObject.SetActive(true);
            titleLabel.text = "" + wbData.WarBondAmount;

            // A WebPicture of "0" counts as no web picture, and the built-in WarBondIcon sprite is
            // used instead.
            if(!string.IsNullOrEmpty(wbData.WebPicture) && wbData.WebPicture != "0") {
                // black_pixel fills the slot while the web sprite loads; ImageLoaded parents the
                // loaded sprite under image.
                Managers.Sprite.SwapSprite(image, TSprite.UI, "black_pixel");
                Managers.Sprite.LoadCachedSprite(wbData.WebPicture, s => ImageLoaded(s, request), true);
            } else {
                image.gameObject.SetActive(true);
                Managers.Sprite.SwapSprite(image, TSprite.UI, wbData.WarBondIcon);

            }

            costLabel.text = "" + wbData.WarBondCost;

            special = wbData.SpecialIcon;
            discount = wbData.Discount;

            endTime = 0;
        } else {

            storeData = (StoreData)data;
            isWarBondPackage = false;

            wbIcon.gameObject.SetActive(false);

            titleLabel.text = "" + storeData.ItemTitle;
            costLabel.text = "" + storeData.Cost;

            // add on-boarding messages
            if (storeData.PackID == 1 || storeData.PackID == 100) {
                // The tile must carry a TutorialElement. Pack 1 becomes buyCardButton and pack 100
                // becomes buySilverPackButton, with the message anchored LowerCenter and offset
                // 170 on y.
                TutorialElement elem = this.gameObject.GetComponent<TutorialElement>();
                elem.ElementID = storeData.PackID == 1 ? "buyCardButton" : "buySilverPackButton";
                elem.OverrideMessagePosition = true;
                elem.MessagePosition = tk2dBaseSprite.Anchor.LowerCenter;
                elem.MessageOffset.y = 170;
            } else {
                // Cleared for every other item so a reused tile stops being a tutorial target.
                this.gameObject.GetComponent<TutorialElement>().ElementID = null;
            }


            if(storeData.CostIcon.Length > 0) {
                Managers.Sprite.SwapSprite(costIcon, TSprite.UI, storeData.CostIcon);
                costIcon.gameObject.SetActive(true);
            } else {
                costIcon.gameObject.SetActive(false);
            }

            // A bundle shows the SKU price from IAPManager and the featured background, and the
            // cost icon is hidden even if CostIcon turned it on above.
            if(storeData.Bundle != null && storeData.Bundle.Length > 0) {
                Managers.Sprite.SwapSprite(GetComponent<tk2dSprite>(), TSprite.UI, "button_tile_store_featured_item");
                costIcon.gameObject.SetActive(false); // not bundle cost icon
                bundleCostLabel.gameObject.SetActive(true);

                IAPManager iapMgr = (IAPManager) Managers.IAP;
                string bundleCost = iapMgr.GetSkuCost(storeData.Bundle);
                // A null price blanks the label so no text is left over from a previous item.
                if(bundleCost != null) {
                    bundleCostLabel.text = "" + bundleCost;
                } else {
                    bundleCostLabel.text = "";
                }

            } else {
                bundleCostLabel.gameObject.SetActive(false);
            }

            special = storeData.SpecialIcon;
            discount = storeData.DiscountString;

            endTime = storeData.EndTime;

            // set image

            if (!string.IsNullOrEmpty(storeData.AnimImage)) {
                // AnimImage takes priority over WebImage and ItemImage, and its prefab is loaded
                // from Resources under "Game Objects/Store/".
                Managers.Sprite.SwapSprite(image, TSprite.UI, "black_pixel");
                Transform animInstance = (Transform)Instantiate(Resources.Load("Game Objects/Store/" + storeData.AnimImage, typeof(Transform)));
                animInstance.parent = image.transform;
                animInstance.localPosition = Vector3.zero;

                // Scales the whole instance by its children's sprite bounds: over 320x200 on
                // either axis gives 0.5, and over 250x140 gives 0.75. The continue does not end
                // the loop, so the last child to cross a threshold decides the scale. For example,
                // children 400 and then 260 wide end at 0.75.
                foreach (Transform child in animInstance.transform) {
                    tk2dSprite baseSprite = child.GetComponent<tk2dSprite>();
                    if (baseSprite != null) {
                        Bounds bounds = baseSprite.GetBounds();
                        if (bounds.size.x > 320 || bounds.size.y > 200) {
                            animInstance.localScale = new Vector3(0.50f, 0.50f, 0.50f);
                            continue;
                        } else if (bounds.size.x > 250 || bounds.size.y > 140) {
                            animInstance.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                            continue;
                        }

                    }
                }
            }else if (!string.IsNullOrEmpty(storeData.WebImage)) {
				Managers.Sprite.SwapSprite (image, TSprite.UI, "black_pixel");
				Managers.Sprite.LoadCachedSprite(storeData.WebImage, s => ImageLoaded(s, request), true);
			} else {
				Managers.Sprite.SwapSprite (image, TSprite.UI, storeData.ItemImage);

				// Bounds are measured at scale one because of the reset above. A 300x120 sprite
				// exceeds 250 wide and gets 0.75; a 300x210 sprite exceeds 200 high and gets 0.5.
				Bounds bounds = image.GetBounds ();

				if (bounds.size.x > 320 || bounds.size.y > 200) {
					image.scale = new Vector3 (0.50f, 0.50f, 0.50f);
				} else if (bounds.size.x > 250 || bounds.size.y > 140) {
					image.scale = new Vector3 (0.75f, 0.75f, 0.75f);
				}
			}
       }

        if(endTime > 0) {
            timeLeftRibbon.gameObject.SetActive(true);
            // Created once per tile; NotifyMethod calls UpdateTime by name. UpdateTime also runs
            // at once so the label is right before the first tick.
            if (_timer == null) {
                _timer = gameObject.AddComponent<LocalTimer>();
                _timer.Interval = refreshInterval;
                _timer.NotifyMethod = "UpdateTime";
                _timer.StartTimer();
            }
            UpdateTime();
            Managers.Sprite.SwapSprite(GetComponent<tk2dSprite>(), TSprite.UI, "button_tile_store_featured_item");
        }

        // Applies to both branches; the ribbons were hidden at the top, so an empty string leaves
        // them hidden.
        if(discount != null && discount.Length > 0) {
            discountRibbon.gameObject.SetActive(true);
            discountLabel.text = discount;
        }

        if(special != null && special.Length > 0) {
            specialIcon.gameObject.SetActive(true);
            Managers.Sprite.SwapSprite(specialIcon, TSprite.UI, special);
        }

        // _isSide comes from SwipeElement; a side tile is dimmed here and ignores taps in
        // OnTapped.
        if (_isSide) {
            blackOut.gameObject.SetActive(true);
        } else {
            blackOut.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Callback for LoadCachedSprite. The sprite is kept so the next UpdateElement can detach it;
    /// one that arrives after a later UpdateElement is dropped. Same size thresholds
    /// as the tile image.
    /// </summary>
    void ImageLoaded(GameObject sprite, int request) {
        if (request != imageRequest) {
            Destroy(sprite);
            return;
        }
        this.sprite = sprite;
        sprite.transform.parent = image.transform;
        sprite.transform.localPosition = Vector3.zero;


        tk2dSprite spr = sprite.GetComponent<tk2dSprite>();

        Bounds bounds = spr.GetBounds();

        if (bounds.size.x > 320 || bounds.size.y > 200) {
            spr.scale = new Vector3(0.50f, 0.50f, 0.50f);
        } else if (bounds.size.x > 250 || bounds.size.y > 140) {
            spr.scale = new Vector3(0.75f, 0.75f, 0.75f);
        }
    }

    void UpdateTime() {
        // For example, endTime 1000 at game time 940 passes 60 to TimeConcise; after the end the
        // value goes to zero or below.
        long seconds = endTime - Managers.GameTime.seconds;
        timeLeftLabel.text = FormatUtils.TimeConcise(seconds) + " left";
    }

	public override void OnTapped () {
        if (_isSide) {
            return;
        }
        // A war bond package broadcasts STORE_WB_ITEM_SELECTED. Otherwise a positive PackID wins
        // over PromoID, and an item with neither falls back to AddWarBondsTapped.
        if(isWarBondPackage) {
            Messenger<WarBondData>.Broadcast("STORE_WB_ITEM_SELECTED", wbData);
        } else if (storeData.PackID > 0) {
            storeController.BuyPack(storeData.PackID);
        } else if (storeData.PromoID > 0) {
            storeController.BuyPromoItem(storeData.PromoID);
        } else {
            storeController.AddWarBondsTapped();
        }

        // The target is captured before the 1.08 multiply, so iTween eases the bumped tile back to
        // its original scale over 0.1 s.
        Hashtable ht = new Hashtable();
        ht.Add("scale", transform.localScale);
        ht.Add("time", 0.1);

        iTween.ScaleTo(gameObject, ht);
        transform.localScale *= 1.08f;

    }
}
