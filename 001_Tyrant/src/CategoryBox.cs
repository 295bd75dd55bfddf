/*
 * Grid cell for one codex category that shows the category's picture; ShowEntries plays a sound,
 * moves the category list's indicator to this cell and loads the category into the entry list.
 */
using UnityEngine;

using Tyrant.Utils;
using Tyrant.Data;

public class CategoryBox : GridElement
{
    public CategoryList categoryList;
    public EntryList entryList;
    public AudioClip buttonTappedSound;

    int _id;
    string _name;

    public override void UpdateElement(int index, DataObject data)
    {
        _index = index;

        CodexCategory cat = data as CodexCategory;
        _id = cat.ID;
        _name = cat.Name;

        Managers.Sprite.SwapSprite(GetComponent<tk2dSprite>(), TSprite.UI, cat.picture);

        // Filling the cell for category ID 1 also selects it, sound included, as if it had been
        // tapped.
        if (_id == 1)
        {
            ShowEntries();
        }
    }

    public void ShowEntries()
    {
        Managers.Audio.PlaySound(buttonTappedSound);
        categoryList.IndicateCategory(_index);
        entryList.ShowCategory(_id, _name);
    }
}
