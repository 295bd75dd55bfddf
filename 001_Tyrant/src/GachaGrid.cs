/*
 * Swipe grid of the cards in a gacha offer, plus one shared DetailCard that opens over a tapped
 * card. Refresh swaps the data source and sets the dirty flag, and UpdateElements hides the detail
 * card before the base grid rebuilds its cells. A tap on a card under this grid opens the detail
 * card for it, and a tap on the detail card itself hides it.
 */
using UnityEngine;
using Tyrant.Utils;

public class GachaGrid : SwipeGrid
{
    /// <summary>
    /// Unique ID passed when loading the shared detail card.
    /// </summary>
    protected const int DETAIL_CARD_UID = -2000;
    public InventoryCard DetailCard;

    protected override void OnEnable()
    {
        base.OnEnable();
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }

    public void Refresh(ServiceGachaData gachaData)
    {
        _dataSource = gachaData.Cards;
        // Sets the flag instead of rebuilding the cells here.
        _dirty = true;
    }

    protected override void UpdateElements()
    {
        DetailCard.Hide();
        base.UpdateElements();
    }

    protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        UICard card = ScreenUtil.PickCard(null, fingerPos, true, true);
        // Picking with no root object can hit cards anywhere; IsChildOf then keeps only cards
        // under this grid.
        if (card != null && card.transform.IsChildOf(transform))
        {
            if (card == DetailCard)
            {
                DetailCard.Hide();
            } else
            {
                OpenDetailCard(card);
            }
        }
    }

    public void OpenDetailCard(UICard card)
    {
        // determine wether it'd hit bottom and adjust accordingly
        float cardHeight = (DetailCard.FrameSlot.GetUntrimmedBounds().extents.y * 2) * DetailCard.transform.localScale.y;
        float endPos = card.transform.position.y + cardHeight;
        float overage = endPos > Managers.ScreenMgr.ScreenHeight ? (Managers.ScreenMgr.ScreenHeight - endPos) : 0;
        DetailCard.transform.position = ScreenUtil.ToWholeVector(new Vector3(card.transform.position.x, card.transform.position.y + overage, -1300));

        DetailCard.LoadCard(DETAIL_CARD_UID, card.CardID);
        DetailCard.Show();
        DetailCard.OpenDetail();
        
        // determine wether it'd hit bottom and adjust accordingly
        cardHeight = (DetailCard.FrameSlot.GetUntrimmedBounds().extents.y * 2) * DetailCard.transform.localScale.y;
        endPos = card.transform.position.y + cardHeight;
        overage = endPos > Managers.ScreenMgr.ScreenHeight ? (Managers.ScreenMgr.ScreenHeight - endPos) : 0;
        DetailCard.transform.position = ScreenUtil.ToWholeVector(new Vector3(card.transform.position.x, card.transform.position.y + overage, -1300));
    }
}
