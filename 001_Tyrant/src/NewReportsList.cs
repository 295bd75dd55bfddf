/// <summary>
/// A paged grid of the latest reward reports, with a "none" label shown when the list is empty.
/// </summary>
public class NewReportsList : PagedGrid {
    public tk2dTextMesh none;
    
    protected override void Start() {
        base.Start();
        
        _dataSource = Managers.Reward.latestReports;
        // The reports are taken as the data source before the stored list is cleared.
        Managers.Initialization.clearLatestReports();
                
        _dirty = true;
    }
    
    protected override void UpdateElements() {
        base.UpdateElements();
        if(_dataSource.Count == 0)
        {
            none.gameObject.SetActive(true);
        }
        else
        {
            none.gameObject.SetActive(false);
        }
    }
}
