/*
 * Faction row that fills three old_CommanderSlot entries from a FactionCommanders entry the same
 * way CommandersBox does. A tapped, unlocked commander is passed to a CommanderController to be
 * shown, instead of being offered for unlock.
 */
using UnityEngine;
using Tyrant.Data;
using Tyrant.Utils;

public class old_CommandersBox : GridElement
{
    #region Public Fields
    
    public tk2dSprite           factionIcon;

    public old_CommanderSlot         slot1;
    public old_CommanderSlot         slot2;
    public old_CommanderSlot         slot3;

    public CommanderController  mainPanel;
    public AudioClip            buttonTappedSound;

    #endregion


    #region Public Methods

    // Use this to update the row with the new data
    public override void UpdateElement(int index, DataObject data)
    {
        _index                  = index;
        // The data is expected to be a FactionCommanders; commanders past the third are not shown.
        var faction_commanders  = data as FactionCommanders;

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

    public void ShowCommander(Blueprint commander)
    {
        // Called from old_CommanderSlot.Tapped; plays the tap sound, then forwards the blueprint.
        Managers.Audio.PlaySound(buttonTappedSound);
        mainPanel.ShowCommander(commander);
    }

    #endregion
}
