/*
 * Grid cell that shows one codex entry's name and description in its two text labels.
 */
using UnityEngine;

using Tyrant.Utils;
using Tyrant.Data;

public class EntryBox : GridElement
{
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh descLabel;

    public override void UpdateElement(int index, DataObject data)
    {
        _index = index;

        var entry = data as CodexEntry;
        nameLabel.text = entry.Name;
        descLabel.text = entry.Desc;
    }
}
