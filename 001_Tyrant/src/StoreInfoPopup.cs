/*
 * Shows a confirm popup with an item's title, description, war bond price and picture, and asks
 * the controller to buy again when confirmed. OpenPopup must run first because it stores the
 * controller that YesTapped uses. setBundle may then replace the price with a store SKU price and
 * hide the cost icon.
 */
using UnityEngine;
using Tyrant.Audio;

[AddComponentMenu("Tyrant/Store/Store Confirm Purchase")]
public class StoreInfoPopup : Popup {

    public tk2dTextMesh PriceText;
    public tk2dTextMesh TitleLabel;
    public tk2dTextMesh DetailLabel;
    public tk2dSprite itemImage;
    public tk2dSprite costIcon;
    protected StoreController _controller;

    void Start () {
	
	}

    public void OpenPopup(StoreController controller, string name, string image, string desc, int warBondPrice, string webImage) {
        _controller = controller;
        TitleLabel.text = name;
        DetailLabel.text = desc;
        PriceText.text = warBondPrice.ToString();

         // clear image

        itemImage.scale = Vector3.one;

        foreach (Transform t in itemImage.transform) {
            Destroy(t.gameObject);
        }

        // If both are given, the named sprite is replaced by black_pixel and the web sprite loads
        // on top of it.
        if (!string.IsNullOrEmpty(image)) {
            Managers.Sprite.SwapSprite(itemImage, TSprite.UI, image);
        }
        if (!string.IsNullOrEmpty(webImage)) {
            Managers.Sprite.SwapSprite(itemImage, TSprite.UI, "black_pixel");
            Managers.Sprite.LoadCachedSprite(webImage, ImageLoaded, true);
        }


        // Re-shown on each opening because setBundle hides it for SKU prices.
        costIcon.gameObject.SetActive(true);
        base.OpenPopup();
        Managers.Tutorial.SendEvent("confirmPopup", "1");
    }

    public void setBundle(string bundle) {
        IAPManager iapMgr = (IAPManager)Managers.IAP;
        string bundleCost = iapMgr.GetSkuCost(bundle);
        if (bundleCost != null) {
            PriceText.text = "" + bundleCost;
        } else {
            PriceText.text = "";
        }

        costIcon.gameObject.SetActive(false);
    }

    void ImageLoaded(GameObject sprite) {

        sprite.transform.parent = itemImage.transform;
        sprite.transform.localPosition = Vector3.zero;

        tk2dSprite spr = sprite.GetComponent<tk2dSprite>();


        Bounds bounds = spr.GetBounds();

        // Thresholds are larger than the grid tile's: over 600x400 gives 0.5, and over 400x300
        // gives 0.75.
        if (bounds.size.x > 600 || bounds.size.y > 400) {
            spr.scale = new Vector3(0.50f, 0.50f, 0.50f);
        } else if (bounds.size.x > 400 || bounds.size.y > 300) {
            spr.scale = new Vector3(0.75f, 0.75f, 0.75f);
        }
    }
	public void YesTapped() {
        Managers.Audio.PlaySound(ButtonTappedSound);
        ClosePopup();
        // The popup closes first, then the controller repeats its last purchase.
        _controller.BuyAgain();

	}

    public void NoTapped() {
        Managers.Audio.PlaySound(ButtonTappedSound);
        ClosePopup();
    }
}
