/*
 * Acts as the player's side of the combat area. It passes drawn and played cards to HandPopup so
 * the hand's contents match the area's. The countdown is shown only in arena battles.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Player Panel")]
public class CombatPlayerPanel : CombatArea
{
    protected override void Start()
    {
        base.Start();
        // The hand starts hidden until DisplayHand opens it.
        HandPopup.HideHand();
    }

    public override void DrawCard(int cardUID, int cardID)
    {
        base.DrawCard(cardUID, cardID);
        Debug.Log("player panel draw card: " + cardUID + ", " + cardID);
        // Adds the card to the hand after base.DrawCard, using the same unique ID.
        HandPopup.AddCardToHand(cardUID, cardID);
    }

    public override void DisplayHand()
    {
        // Must be set before ShowHand, which reads it to choose between starting the timer and
        // hiding the label.
        HandPopup.ShowTimeRemaining = this.IsArena;
        HandPopup.ShowHand();
    }

    public override void HideHand()
    {
        HandPopup.HideHand();
    }

    public override void PlayCard(int cardUID, int cardID)
    {
        base.PlayCard(cardUID, cardID);
        Debug.Log("player panel play card: " + cardUID);
        // Removes the card from the hand after base.PlayCard.
        HandPopup.RemoveCardFromHand(cardUID);
    }
}
