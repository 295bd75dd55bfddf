/*
 * Data entry for one faction: an icon sprite name and an ordered list of commander blueprints in
 * which no two share a card ID.
 */
using System.Collections.Generic;
using System.Linq;
using Tyrant.Data;
using Tyrant.Utils;

public class FactionCommanders : DataObject
{
    #region Public Properties

    public string icon { get; private set; }
    public List<Blueprint> commanders { get; private set; }

    #endregion


    #region Constructor

    /// <summary>
    /// Without an argument the entry uses the Imperial faction icon.
    /// </summary>
    public FactionCommanders(string filename = "icon_faction_imperial")
    {
        icon = filename;
        commanders = new List<Blueprint>();
    }

    #endregion


    #region Public Methods

    // adds a new commander to the collection
    public void AddCommander(Blueprint new_commander)
    {
        // Compares by card ID, so a later blueprint for a card already listed is ignored and the
        // first one is kept; insertion order decides which slot each commander fills.
        var commander = commanders
            .FirstOrDefault(c => c.card == new_commander.card);

        if (commander != null)
            return;

        commanders.Add(new_commander);
    }

    #endregion
}
