/*
 * Shows store packs on a fixed row of buttons and sends a tapped button's pack to the controller,
 * to be bought with war bonds or gold. Refresh must run before any purchase, since BuyPack relies
 * on the stored pack list and controller.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Audio;

[AddComponentMenu("Tyrant/Store/Pack Panel")]
public class StorePackPanel : MonoBehaviour {
    public tk2dSprite[] packIcons;
    public tk2dSprite[] currencyIcons;
    public tk2dTextMesh[] costLabels;
    public AudioClip ButtonTappedSound       = null;

    protected StoreController _controller;
    protected List<ServiceStorePackData> _storePacks;


	// Use this for initialization
	void Start () {
		
	}

    public void Refresh(StoreController controller, List<ServiceStorePackData> packs) {
        _controller = controller;

        // A null or empty list returns before being stored, leaving the previous packs and labels
        // unchanged.
        if(packs == null || packs.Count == 0) {
            return;
        }

        _storePacks = packs;

        for (int a = 0; a < _storePacks.Count; a++) {
            // Packs beyond the label count are skipped; packIcons and currencyIcons are indexed
            // alike, so they need at least as many entries as costLabels.
            if(a + 1 > costLabels.Length) {
                continue;
            }

            int price = _storePacks[a].GoldCost;
            string icon = "icon_gold";

            // A positive WarBondCost wins over GoldCost; for example, GoldCost 50 and WarBondCost
            // 5 shows 5 with icon_warbond.
            if (_storePacks[a].WarBondCost > 0) {
                price = _storePacks[a].WarBondCost;
                icon = "icon_warbond";
            }

            costLabels[a].text = price.ToString();
            Managers.Sprite.SwapSprite(currencyIcons[a], TSprite.UI, icon);
            Managers.Sprite.SwapSprite(packIcons[a], TSprite.UI, _storePacks[a].Picture);
            packIcons[a].scale = Vector3.one;

            // The larger side is scaled to 175 only when it exceeds 185; a 250x200 picture gets
            // 175/250 = 0.7, and z stays at 1.
            Vector3 packPictureSize = packIcons[a].GetBounds().size;
            float scale = packPictureSize.x;
            if(packPictureSize.y > scale) {
                scale = packPictureSize.y;
            }
            if(scale > 185) {
                packIcons[a].scale = new Vector3(175/scale, 175/scale, 1);
            }

        }

        // Buttons with no pack left show no price.
        for (int a = _storePacks.Count; a < costLabels.Length; a++) {
            costLabels[a].text = "";
        }
    }

    public void BuyPack1() {
        BuyPack(0);
    }
    public void BuyPack2() {
        BuyPack(1);
    }
    public void BuyPack3() {
        BuyPack(2);
    }
    /// <summary>
    /// button indexes _storePacks directly and uses the same currency rule as Refresh. A button
    /// with no pack behind it does nothing.
    /// </summary>
    public void BuyPack(int button) {
        Managers.Audio.PlaySound(ButtonTappedSound);
        if(_storePacks == null || button >= _storePacks.Count) {
            return;
        }
        if(_storePacks[button].WarBondCost > 0) {
            _controller.BuyPackTokens(_storePacks[button].PackID, true);
        } else {
            _controller.BuyPackGold(_storePacks[button].PackID, true);
        }
    }
}
