/*
 * Paged grid of all codex categories, loaded once, with a sprite indicator marking the selected
 * row.
 */
using UnityEngine;
using Tyrant.Utils;
using Tyrant.Data;

public class CategoryList : PagedGrid
{
    public tk2dSprite indicator;

    public void ShowCategories()
    {
        // Only the first call loads the data, so reopening does not add the categories twice.
        if (_dataSource.Count > 0)
            return;

        var cats = Managers.Codex.GetAllCategories();

        foreach (var cat in cats)
        {
            AddData(cat);
        }
    }

    public void IndicateCategory(int index)
    {
        // Rows stack downward, so index 2 puts the indicator at y = -2 × cellHeight, rounded to
        // whole units, and x is kept.
        indicator.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(indicator.transform.localPosition.x, cellHeight * -index, 0));
    }
}
