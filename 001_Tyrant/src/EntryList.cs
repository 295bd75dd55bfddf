/*
 * Paged grid of the codex entries in one category, titled with the category's name.
 */
using UnityEngine;

using Tyrant.Utils;
using Tyrant.Data;

public class EntryList : PagedGrid
{
    public tk2dTextMesh title;

    public void ShowCategory(int id, string name)
    {
        title.text = name;
        // A new list replaces the previous category's entries instead of adding to them.
        _dataSource = new System.Collections.Generic.List<DataObject>();
        var entries = Managers.Codex.GetEntriesByCategory(id);

        foreach (var entry in entries)
        {
            // An entry with requireMission 0 or less always shows; one that needs mission 5 shows
            // only once mission 5 is completed.
            if (entry.requireMission <= 0 || Managers.Player.HasCompletedMission(entry.requireMission))
            {
                AddData(entry);
            }
        }

        _page = 0;
        _dirty = true;
    }
}
