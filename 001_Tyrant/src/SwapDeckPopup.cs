/*
 * Popup that lists the player's decks in slots, previews the chosen deck in the DeckPanel and
 * confirms the choice by broadcasting DECK_SWAPPED. Slots past the number of decks are shown
 * locked with DeckID 0, and picking such a slot opens the buy-slot popup instead. Listeners added
 * in Awake and removed in OnDestroy redraw the slots on DECK_UPDATED. After a store upgrade
 * purchase, they ask the deck manager to refresh its decks.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Deck Editor/Swap Deck Popup")]
public class SwapDeckPopup : Popup
{
    public DeckSlot[] DeckSlots;
    public DeckPanel Deck;
    public BuyDeckSlotPopup BuySlotPopup;
    public AudioClip DeckSlotSelectedSound;

    protected int _selectedDeckID;

    protected override void Awake()
    {
        base.Awake();

        // The selection starts at the deck currently in use.
        _selectedDeckID = Managers.Deck.CurrentDeckID;

        Messenger<int>.AddListener("DECK_SLOT_SELECTED", OnDeckSlotSelected);
        Messenger<BuyUpgradeResponse>.AddListener("STORE_UPGRADE_PURCHASE", OnUpgradePurchase);
        Messenger.AddListener("DECK_UPDATED", OnDeckUpdated);
    }

    protected override void Start()
    {
        base.Start();

        RefreshSlots();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Messenger<int>.RemoveListener("DECK_SLOT_SELECTED", OnDeckSlotSelected);
        Messenger<BuyUpgradeResponse>.RemoveListener("STORE_UPGRADE_PURCHASE", OnUpgradePurchase);
        Messenger.RemoveListener("DECK_UPDATED", OnDeckUpdated);
    }

    private void OnUpgradePurchase(BuyUpgradeResponse response)
    {
        // Update decks
        Managers.Deck.RefreshDecks();
    }

    private void OnDeckUpdated()
    {
        RefreshSlots();
    }

    private void RefreshSlots()
    {
        List<ServiceDeckData> decks = Managers.Deck.Decks;

        for (int i = 0; i < DeckSlots.Length; i++)
        {
            // With 3 decks and 5 slots, slots 3 and 4 take this branch.
            if (i > decks.Count - 1)
            {
                DeckSlots[i].DeckID = 0;
                DeckSlots[i].ShowLocked();
                continue;
            }

            DeckSlots[i].DeckID = decks[i].DeckID;

            var commanderCard = Managers.Card.GetCardByID(decks[i].CommanderID);
            if (commanderCard != null)
            {
                DeckSlots[i].SetCommander(commanderCard.Picture);
            }
            else
            {
                DeckSlots[i].SetEmpty();
            }

            // Loads the selected deck into the panel and highlights the slot that holds it.
            if (decks[i].DeckID == _selectedDeckID)
            {
                Deck.SetDeck(_selectedDeckID);
                DeckSlots[i].Select();
            }
        }
    }

    private void OnDeckSlotSelected(int deckID)
    {
        Managers.Audio.PlaySound(DeckSlotSelectedSound);

        // DeckID 0 marks a locked slot.
        if (deckID == 0)
        {
            BuySlotPopup.Refresh();
            BuySlotPopup.OpenPopup();
            return;
        }

        _selectedDeckID = deckID;

        Deck.SetDeck(_selectedDeckID);

        // Only the slot whose DeckID matches stays highlighted.
        for (int i = 0; i < DeckSlots.Length; i++)
        {
            if (DeckSlots[i].DeckID == deckID)
            {
                DeckSlots[i].Select();
            }
            else
            {
                DeckSlots[i].Deselect();
            }
        }
    }

    public void OKButtonTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        // Sends the deck shown in the panel, which follows the last slot selected.
        Messenger<int>.Broadcast("DECK_SWAPPED", Deck.DeckID);
        ClosePopup();
    }
}
