using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;

/// <summary>
/// The achievement popup's list, a paged grid of the latest "ACHIEVEMENTS_UPDATED" list.
/// </summary>
public class AchievementList : PagedGrid
{
    private void Awake()
    {
        Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_UPDATED", OnDataUpdated);
    }

    private void OnDestroy()
    {
        Messenger<List<DataObject>>.RemoveListener("ACHIEVEMENTS_UPDATED", OnDataUpdated);
    }

    /// <summary>
    /// 0 until a list has arrived.
    /// </summary>
    public int getCount()
    {
        return _dataSource != null ? _dataSource.Count : 0;
    }

    private void OnDataUpdated(List<DataObject> dataList)
    {
        _dataSource = dataList;
        _dirty = true;
    }
}
