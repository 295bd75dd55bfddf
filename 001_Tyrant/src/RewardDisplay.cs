/*
 * Shows the rewards of one battle: gold, a won card, an item, arena and trophy or war-point
 * changes, and SP. Each Refresh hides every slot first, then turns on only the slots for rewards
 * that are present. SetRewardSlot activates an icon, can swap its sprite, and fills its text.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Combat/Reward Display")]
public class RewardDisplay : MonoBehaviour
{
    public tk2dSprite GoldIconSlot;
    public tk2dSprite SPIconSlot;
    public tk2dSprite ArenaIconSlot;
    public tk2dSprite TrophyIconSlot;
    public tk2dSprite ItemIconSlot;

    public tk2dTextMesh GoldTextSlot;
    public tk2dTextMesh SPTextSlot;
    public tk2dTextMesh ArenaTextSlot;
    public tk2dTextMesh TrophyTextSlot;

    public InventoryCard CardSlot;

    public Transform CardRevealEffect;

    void Start()
    {
        HideAll();
    }

    void Update()
    {

    }

    public void HideAll()
    {
        GoldIconSlot.gameObject.SetActive(false);
        GoldTextSlot.gameObject.SetActive(false);
        SPIconSlot.gameObject.SetActive(false);
        SPTextSlot.gameObject.SetActive(false);
        ArenaIconSlot.gameObject.SetActive(false);
        ArenaTextSlot.gameObject.SetActive(false);
        TrophyIconSlot.gameObject.SetActive(false);
        TrophyTextSlot.gameObject.SetActive(false);
        ItemIconSlot.gameObject.SetActive(false);

        if(CardSlot != null)
        {
            CardSlot.Hide();
        }
    }

    /// <summary>
    /// Short form for gold and cards only. An item key of zero and zero ratings leave those slots
    /// hidden.
    /// </summary>
    public void Refresh(List<int> cards, int gold)
    {
		var item = new KeyValuePair<int, int>(0,0);
        Refresh(cards, gold, item, 0, 0, 0);
    }

    public void Refresh(List<int> cards, int gold, KeyValuePair<int, int> item, int arenaRating, int trophyRating, int sp, int warPoints = 0)
    {
        HideAll();

        if(cards == null)
			cards = new List<int>();

        // Gold appears only when positive, while ratings and SP appear for any nonzero value.
        if(gold > 0)
        {
            SetRewardSlot(GoldIconSlot, GoldTextSlot, null, gold.ToString());
        }

        //获得新卡
        if (cards.Count > 0)
        {
            // The reveal effect needs a prefab set and device quality at EffectsMedium or higher.
            // It sits on the card at local (80, 110, -100) and is destroyed after 20 seconds.
            if ((CardRevealEffect != null) && (Managers.Effects.GetDeviceQuality() >= Device.EffectsMedium))
            {
                Transform effect = (Transform)Object.Instantiate(CardRevealEffect);
                foreach (Transform child in effect)
                {
                    child.gameObject.AddComponent("PhoneDoubleSize");
                }

                effect.parent = CardSlot.transform;
                effect.localPosition = new Vector3(40f * 2f, 55f * 2f, -100f);

                Destroy(effect.gameObject, 20f);
            }

            // Only the first card of the list is shown, and IsNew is set before it loads.
            CardSlot.IsNew = Managers.Deck.WouldBeNeverOwned(cards[0]);
            CardSlot.LoadCard(cards[0]);
            CardSlot.Show();
        }

        if (item.Key > 0)
        {
            Item foundItem = Managers.Item.GetItemByID(item.Key);
            // No text slot is passed, so the item name goes unused and only the icon shows.
            SetRewardSlot(ItemIconSlot, null, foundItem.picture, foundItem.Name);
            Managers.Tutorial.SendEvent("foundArtifact", "1");
        }

        if(arenaRating != 0)
        {
            // Positive values get a leading plus, and negatives keep their minus from ToString, so
            // 7 shows "+7" and -4 shows "-4".
            SetRewardSlot(ArenaIconSlot, ArenaTextSlot, null, (arenaRating > 0 ? "+" : string.Empty) + arenaRating);
        }

        // Trophy and war points share one slot. A nonzero trophy change takes the slot, and war
        // points are then not shown.
        if(trophyRating != 0)
        {
            SetRewardSlot(TrophyIconSlot, TrophyTextSlot, "ranking_trophy", (trophyRating > 0 ? "+" : string.Empty) + trophyRating);
        }
        else if(warPoints != 0)
        {
            SetRewardSlot(TrophyIconSlot, TrophyTextSlot, "icon_warpoints", (warPoints > 0 ? "+" : string.Empty) + warPoints);
        }

        if(sp != 0)
        {
            SetRewardSlot(SPIconSlot, SPTextSlot, null, (sp > 0 ? "+" : string.Empty) + sp);
        }
    }

    private void SetRewardSlot(tk2dSprite iconSlot, tk2dTextMesh textSlot, string iconSpriteName, string rewardText)
    {
        iconSlot.gameObject.SetActive(true);

        // A null sprite name keeps whatever sprite the slot already has.
        if(iconSpriteName != null)
            Managers.Sprite.SwapSprite(iconSlot, TSprite.UI, iconSpriteName);

        if(textSlot != null)
        {
            textSlot.gameObject.SetActive(true);
            textSlot.text = rewardText;
        }
    }
}
