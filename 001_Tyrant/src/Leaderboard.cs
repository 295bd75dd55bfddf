/*
 * Shows a ranking board as a table for a chosen period. Start lights the current period button and
 * requests data. A period tap sets Period, re-lights the buttons and requests again. A sort
 * message for this BoardID sets RankType and requests again. Responses for this board are turned
 * by a coroutine, one ranking per frame, into rows that the base table displays. Each request
 * shows the waiting indicator, and the end of processing hides it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Arena/Leaderboard")]
public class Leaderboard : Table {
    /// <summary>
    /// Ranking messages carry a board id and are ignored unless it matches this field. This keeps
    /// boards that share the messages separate.
    /// </summary>
    public string       BoardID;
    public string       Period = "all_time";
    public string       RankType;

    public tk2dSprite   PeriodAllTimeButton;
    public tk2dSprite   PeriodDailyButton;
    public tk2dSprite   PeriodWeeklyButton;
    public tk2dSprite   PeriodMonthlyButton;
    public AudioClip    PeriodTappedSound;

    /// <summary>
    /// Request or response time, used only for the timing logs.
    /// </summary>
    private float _starttime;

//  virtual
    protected override void Awake() {
        base.Awake();

        Messenger<GetRankingResponse>.AddListener("RANKINGS_RETRIEVED", OnRankingsRetrieved);
        Messenger<string, string>.AddListener("RANKINGS_SORT_SELECTED", OnRankingsSortSelected);
    }


    protected override void Start() {
        base.Start();
        RefreshPeriodState();
        Refresh();
    }


    protected override void Update() {
        base.Update();
    }


    protected override void OnDestroy() {
        base.OnDestroy();

        Messenger<GetRankingResponse>.RemoveListener("RANKINGS_RETRIEVED", OnRankingsRetrieved);
        Messenger<string, string>.RemoveListener("RANKINGS_SORT_SELECTED", OnRankingsSortSelected);
    }

    
    public override void Refresh() {
        _starttime = Time.realtimeSinceStartup;
        WaitingGears.gameObject.SetActive(true);
        Managers.Stats.GetBoardData(BoardID, Period, RankType);
    }


    private void OnRankingsSortSelected(string boardID, string sortField) {
        Debug.Log("rankings sort selected received event: "+boardID+", "+sortField);
        if(boardID != BoardID) { return; }
        RankType = sortField;
        Refresh();
    }

    
    private void OnRankingsRetrieved(GetRankingResponse response) {
        if(response.RankBoard != BoardID) { return; }

        Debug.Log("ranking slots: "+_rows.Length);
        Debug.Log("ranking data: "+response.Rankings.Count);
        float currentTime = Time.realtimeSinceStartup;
        Debug.LogWarning("arena data download took: "+(currentTime-_starttime)+" secs");
        _starttime = Time.realtimeSinceStartup;

        // A newer response replaces the rows still being built from an older one.
        StopAllCoroutines();
        StartCoroutine(ProcessRankingData(response));
    }


    /// <summary>
    /// _dataSource is replaced at the start, so after StopAllCoroutines a newer response builds
    /// from an empty list.
    /// </summary>
    private IEnumerator ProcessRankingData(GetRankingResponse response) {
        _dataSource = new List<TableRowData>();
        foreach(ServiceRankingData ranking in response.Rankings) {
            TableRowData rowData = new TableRowData();
            rowData.CellData = RankingsToCellData(response.RankingTypes, ranking, response.RankType);
            _dataSource.Add(rowData);
            yield return 0;
        }
        ProcessingComplete();
    }


    private void ProcessingComplete() {
        // Calls the base Table refresh, not this override, so the finished rows are shown without
        // sending another request.
        base.Refresh();

        WaitingGears.gameObject.SetActive(false);
        float totalTime = Time.realtimeSinceStartup;
        Debug.LogWarning("arena data parsing took: "+(totalTime-_starttime)+" secs");
    }


    private ServiceRankingTypeData RankingTypeByKey(List<ServiceRankingTypeData> columns, string key) {
        foreach(ServiceRankingTypeData type in columns) {
            if(type.ColKey == key) {
                return type;
            }
        }
        // Unknown keys get a made-up unsortable type named after the key, with no icon set.
        return new ServiceRankingTypeData{ ColKey = key, Name = key, Unsortable = true };
    }

    
    /// <summary>
    /// One cell per key/value pair. The column type's icon is carried into the cell.
    /// </summary>
    private List<TableCellData> RankingsToCellData(List<ServiceRankingTypeData> cols, ServiceRankingData data, string activeRankType) {
        List<TableCellData> results = new List<TableCellData>();
        foreach (KeyValuePair<string,string> item in data.RankingValues) {
            ServiceRankingTypeData type = RankingTypeByKey(cols, item.Key);
            results.Add(new TableCellData{
                MaxChars=16,
                CellValue=item.Value,
                ColumnName=type.Name,
                Icon=type.Icon,
                Sortable=!type.Unsortable,
                RankType=item.Key,
                ActiveSort=(activeRankType == item.Key),
                BoardID=BoardID,
            });
        }
        return results;
    }


    public void PeriodAllTimeTapped() {
        // Tapping the period already active does nothing: no sound and no request.
        if(Period == "all_time") { return; }
        Managers.Audio.PlaySound(PeriodTappedSound);
        Period = "all_time";
        RefreshPeriodState();
        Refresh();
    }
    
    
    public void PeriodDailyTapped() {
        if(Period == "daily") { return; }
        Managers.Audio.PlaySound(PeriodTappedSound);
        Period = "daily";
        RefreshPeriodState();
        Refresh();
    }
    
    
    public void PeriodWeeklyTapped() {
        if(Period == "weekly") { return; }
        Managers.Audio.PlaySound(PeriodTappedSound);
        Period = "weekly";
        RefreshPeriodState();
        Refresh();
    }
    
    
    public void PeriodMonthlyTapped() {
        if(Period == "monthly") { return; }
        Managers.Audio.PlaySound(PeriodTappedSound);
        Period = "monthly";
        RefreshPeriodState();
        Refresh();
    }
    
    
    private void RefreshPeriodState() {
        // Skips all highlighting if the daily, weekly or monthly button is missing. The all-time
        // button is not checked.
        if(PeriodDailyButton == null || PeriodWeeklyButton == null || PeriodMonthlyButton == null) return;
        // Every button is first switched to its "_off" sprite by name substitution, and then the
        // current period's button is switched back to "_on". Sprite names without these parts stay
        // unchanged.
        Managers.Sprite.SwapSprite(PeriodAllTimeButton, TSprite.UI, PeriodAllTimeButton.GetCurrentSpriteDef().name.Replace("_on", "_off"));
        Managers.Sprite.SwapSprite(PeriodDailyButton, TSprite.UI, PeriodDailyButton.GetCurrentSpriteDef().name.Replace("_on", "_off"));
        Managers.Sprite.SwapSprite(PeriodWeeklyButton, TSprite.UI, PeriodWeeklyButton.GetCurrentSpriteDef().name.Replace("_on", "_off"));
        Managers.Sprite.SwapSprite(PeriodMonthlyButton, TSprite.UI, PeriodMonthlyButton.GetCurrentSpriteDef().name.Replace("_on", "_off"));
        switch(Period) {
            case "all_time":
                Managers.Sprite.SwapSprite(PeriodAllTimeButton, TSprite.UI, PeriodAllTimeButton.GetCurrentSpriteDef().name.Replace("_off", "_on"));
                break;
            case "daily":
                Managers.Sprite.SwapSprite(PeriodDailyButton, TSprite.UI, PeriodDailyButton.GetCurrentSpriteDef().name.Replace("_off", "_on"));
                break;
            case "weekly":
                Managers.Sprite.SwapSprite(PeriodWeeklyButton, TSprite.UI, PeriodWeeklyButton.GetCurrentSpriteDef().name.Replace("_off", "_on"));
                break;
            case "monthly":
                Managers.Sprite.SwapSprite(PeriodMonthlyButton, TSprite.UI, PeriodMonthlyButton.GetCurrentSpriteDef().name.Replace("_off", "_on"));
                break;               
            // An unknown period leaves every button off.
            default:
                break;
        }
    }
}
