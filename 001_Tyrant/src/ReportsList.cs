/*
 * Paged list of battle reports. RefreshData asks the stats manager for reports. The broadcast
 * response replaces the data source and sets _dirty for the base grid. After each element update,
 * the none label shows only when the list is empty.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

public class ReportsList : PagedGrid 
{
    public tk2dTextMesh none;

	void Awake()
	{
		Messenger<GetReportsResponse>.AddListener("BATTLE_REPORTS_UPDATED", onReportsUpdated);
	}

	void OnDestroy()
	{
        try
        {
    		Messenger<GetReportsResponse>.RemoveListener("BATTLE_REPORTS_UPDATED", onReportsUpdated);
        }
        catch {}
	}

    protected override void UpdateElements()
    {
        base.UpdateElements();

        if (_dataSource.Count == 0)
        {
            none.gameObject.SetActive(true);
        }
        else
        {
            none.gameObject.SetActive(false);
        }
    }

    public void RefreshData()
    {
		Managers.Stats.GetReportsData();
    }

	void onReportsUpdated(GetReportsResponse response)
	{
		_dataSource = response.reports;
		
		_dirty = true;
	}
}
