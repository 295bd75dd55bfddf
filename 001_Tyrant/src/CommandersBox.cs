/*
 * Grid row for one faction on the commander unlock screen: it shows the faction icon and fills up
 * to three commander slots from a FactionCommanders entry, emptying the unused ones. Tapping a
 * commander opens a confirmation popup, and confirming asks the store to unlock the remembered
 * commander.
 */
using UnityEngine;
using Tyrant.Data;
using Tyrant.Utils;

public class CommandersBox : GridElement
{
    #region Private Fields
        
    private const string _confirmTitle   = "Unlock Commander";
    private const string _confirmMessage = "Use points to unlock a new {0} commander?";
    
    /// <summary>
    /// Static, so every box shares it: the most recent BuyCommander call from any row decides what
    /// UnlockConfirmTapped unlocks.
    /// </summary>
    private static int   _commanderToBuy;
    
    #endregion


    #region Public Fields

    public tk2dSprite       factionIcon;

    public CommanderSlot    slot1;
    public CommanderSlot    slot2;
    public CommanderSlot    slot3;
    public AudioClip        buttonTappedSound;

    public ConfirmPopup     confirmPopup;

    #endregion


    #region Public Methods

    // Use this to update the row with the new data
    public override void UpdateElement(int index, DataObject data)
    {
        _index = index;

        // The data is expected to be a FactionCommanders; commanders past the third are not shown.
        var faction_commanders = data as FactionCommanders;

        // update the faction icon
        Managers.Sprite.SwapSprite(factionIcon, TSprite.UI, faction_commanders.icon);

        // update the commanders slots
        if (faction_commanders.commanders.Count >= 1)
        {
            slot1.SetCommander(faction_commanders.commanders[0]);
        }
        else
        {
            slot1.SetEmpty();
        }

        if (faction_commanders.commanders.Count >= 2)
        {
            slot2.SetCommander(faction_commanders.commanders[1]);
        }
        else
        {
            slot2.SetEmpty();
        }

        if (faction_commanders.commanders.Count >= 3)
        {
            slot3.SetCommander(faction_commanders.commanders[2]);
        }
        else
        {
            slot3.SetEmpty();
        }
    }

    // Call this function when a commander is tapped
    public void BuyCommander(Blueprint commander)
    {
        Managers.Audio.PlaySound(buttonTappedSound);

        _commanderToBuy = commander.card;

        var card = Managers.Card.GetCardByID(_commanderToBuy);

        // The callback is set before the popup opens, so the confirm button routes to
        // UnlockConfirmTapped.
        confirmPopup.setConfirmCallback(UnlockConfirmTapped);
        // The message names the faction from the card's type: type 3 gives "Use points to unlock a
        // new Bloodthirsty commander?".
        confirmPopup.OpenPopup(
            _confirmTitle,
            string.Format(_confirmMessage, GetCardTypeDescription(card.Type))
        );
    }

    protected string GetCardTypeDescription(int typeID)
    {
        // Type IDs 1 to 5 map to the five factions; any other ID falls back to "Imperial".
        switch (typeID)
        {
            default:
                return "Imperial";                
            case 1:
                return "Imperial";
            case 2:
                return "Raider";
            case 3:
                return "Bloodthirsty";
            case 4:
                return "Xeno";
            case 5:
                return "Righteous";
        }
    }

    public void UnlockConfirmTapped()
    {
        // Sends the ID saved by the last BuyCommander call from any box.
        Managers.Store.UnlockCommander(_commanderToBuy);
    }

    #endregion
}
