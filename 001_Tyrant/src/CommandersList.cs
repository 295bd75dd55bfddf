/*
 * Paged grid with one FactionCommanders entry per faction, sorting every commander blueprint into
 * its faction. Start adds the five factions in a fixed order and then files each blueprint whose
 * card is a commander; a successful store purchase sets _dirty.
 */
using UnityEngine;
using Tyrant.Data;
using Tyrant.Utils;

public class CommandersList : PagedGrid
{
    #region Private Fields

    /// <summary>
    /// The order matters: Start relies on card type 1 being at index 0, type 2 at index 1, and so
    /// on.
    /// </summary>
    private readonly string[] _factions = new string[]
    {
        "imperial",
        "raider",
        "bloodthirsty",
        "xeno",
        "righteous"
    };

    #endregion


    #region View Events

    private void Awake()
    {
        Messenger<BuyResponse>.AddListener("STORE_PURCHASE", OnPurchase);
    }

    private void Start()
    {
        base.Start();

        // create the factions
        foreach (var faction in _factions)
        {
            AddData(new FactionCommanders("icon_faction_" + faction));
        }

        // retrieve all the commanders
        var blueprints = Managers.Item.GetAllBlueprints();
        
        foreach( var blueprint in blueprints)
        {
            var card = Managers.Card.GetCardByID(blueprint.card);
            
            if (card.IsCommander)
            {
                // Card type 2 goes to index 1, the "raider" entry, matching the type names in
                // CommandersBox.
                var faction = _dataSource[card.Type - 1] as FactionCommanders;
                
                // A blueprint for a card already listed in that faction is dropped there.
                faction.AddCommander(blueprint);
            }
        }
    }

    private void OnDestroy()
    {
        Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", OnPurchase);
    }

    private void OnPurchase(BuyResponse response)
    {
        // Failed purchases leave the grid untouched.
        if (response.Response.Result)
        {
            _dirty = true;
        }
    }

    #endregion
}
