/*
 * Fills a table with ranking data for one board. Refresh shows the waiting indicator and asks the
 * stats manager for the board, period and rank type. The answer comes back as a
 * "RANKINGS_RETRIEVED" message, filtered by BoardID. A coroutine then turns one ranking per frame
 * into row data, and ProcessingComplete hands the rows to the base table and jumps to the page
 * holding the player's name. The decorator overrides add a tier badge to column 1 and a rating
 * icon to column 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaLeaderBoard: Table {
    public string       BoardID = "arena";
    public string       Period = "all_time";
    public string       RankType;
    public string       RatingName = "arena_rating";

    /// <summary>
    /// Upper rank bounds for the badge tiers, checked in order. With the defaults: rank 1 gets tier
    /// 1, 2–10 tier 2, 11–100 tier 3, 101–1000 tier 4 and 1001–10000 tier 5. Later ranks get no
    /// badge.
    /// </summary>
    public int          BadgeTier1MinRank = 1;
    public int          BadgeTier2MinRank = 10;
    public int          BadgeTier3MinRank = 100;
    public int          BadgeTier4MinRank = 1000;
    public int          BadgeTier5MinRank = 10000;

    public tk2dSprite   RatingIcon;
    public tk2dSprite   BadgeTier1Icon;
    public tk2dSprite   BadgeTier2Icon;
    public tk2dSprite   BadgeTier3Icon;
    public tk2dSprite   BadgeTier4Icon;
    public tk2dSprite   BadgeTier5Icon;

    /// <summary>
    /// Time of the last request or response, used only by the timing logs.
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
        // Both leaderboard classes hear the same sort message, so the board id check keeps one
        // board's sort from refreshing another.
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
        // Reset so the parsing log measures only the conversion time.
        _starttime = Time.realtimeSinceStartup;

        // A newer response replaces the rows still being built from an older one.
        StopAllCoroutines();
        StartCoroutine(ProcessRankingData(response));
    }


    /// <summary>
    /// _dataSource is replaced at once and filled one ranking per frame, so it holds a partial list
    /// until ProcessingComplete runs.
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
        // Calls the base Table refresh, not this class's override, so displaying the rows sends no
        // new request.
        base.Refresh();

        WaitingGears.gameObject.SetActive(false);

        // Finds the page of the first row containing the player's name. pageCount starts at 1 and
        // goes up each time rowCount reaches RowsPerPage. With RowsPerPage 10, a name at row index
        // 23 passes two wraps and lands on page 3.
        int rowCount = 0;
        int pageCount = 1;
        bool nameFound = false;
        foreach(TableRowData row in _dataSource) {
            if(row.ContainsCellValue(Managers.Player.PlayerName)) {
                nameFound = true;
                break;
            }
            rowCount++;
            if(rowCount >= RowsPerPage) {
                rowCount = 0;
                pageCount++;
            }
        }

        // If the name is absent, the page is left as the base refresh set it.
        if(nameFound) {
            _pageIndex = pageCount;
            DisplayDataForPage(pageCount);
            RefreshPageButtons();
        }

        float currentTime = Time.realtimeSinceStartup;
        Debug.LogWarning("arena data parsing took: "+(currentTime-_starttime)+" secs");
    }


    /// <summary>
    /// Returns the column type for a key. An unknown key gets a made-up type named after the key
    /// and marked unsortable.
    /// </summary>
    private ServiceRankingTypeData RankingTypeByKey(List<ServiceRankingTypeData> columns, string key) {
        foreach(ServiceRankingTypeData type in columns) {
            if(type.ColKey == key) {
                return type;
            }
        }
        return new ServiceRankingTypeData{ ColKey = key, Name = key, Unsortable = true };
    }
    
    
    /// <summary>
    /// Builds one cell per key/value pair of a ranking, in enumeration order. It marks the cell
    /// whose key equals the active rank type.
    /// </summary>
    private List<TableCellData> RankingsToCellData(List<ServiceRankingTypeData> cols, ServiceRankingData data, string activeRankType) {
        List<TableCellData> results = new List<TableCellData>();
        foreach (KeyValuePair<string,string> item in data.RankingValues) {
            ServiceRankingTypeData type = RankingTypeByKey(cols, item.Key);
            results.Add(new TableCellData{
                MaxChars=16,
                CellValue=item.Value,
                ColumnName=type.Name,
                Sortable=!type.Unsortable,
                RankType=item.Key,
                ActiveSort=(activeRankType == item.Key),
                BoardID=BoardID,
            });
        }
        return results;
    }


    /// <summary>
    /// Left empty, so no vertical grid lines are drawn.
    /// </summary>
    protected override void CreateVerticalGridLines() {
    }


    protected override void CreateColumnDecorator(int colIndex, int rowIndex, tk2dTextMesh col, float rowMiddle) {
        // The badge follows the row's position, not any rank value in the data. The zero-based
        // index is raised by one to compare with one-based ranks, so row 9 becomes rank 10 and
        // gets tier 2.
        if(colIndex == 1) {
            rowIndex ++;
            tk2dSprite sprite = null;
            if(rowIndex <= BadgeTier1MinRank) {
                sprite = BadgeTier1Icon;
            } else if (rowIndex <= BadgeTier2MinRank) {
                sprite = BadgeTier2Icon;
            } else if (rowIndex <= BadgeTier3MinRank) {
                sprite = BadgeTier3Icon;
            } else if (rowIndex <= BadgeTier4MinRank) {
                sprite = BadgeTier4Icon;
            } else if (rowIndex <= BadgeTier5MinRank) {
                sprite = BadgeTier5Icon;
            }

            // return if there's no sprite to display
            if(sprite == null) { return; }

            // The badge is cloned under the cell text and moved left by its own width. It becomes
            // the cell's child that RefreshColumnDecorator looks up.
            tk2dSprite myIcon = (tk2dSprite)Instantiate(sprite);
            myIcon.transform.parent = col.transform;
            myIcon.transform.localPosition = new Vector3(-myIcon.GetBounds().size.x, -rowMiddle - 7.0f, -1.0f);
        }
        else if(colIndex == 2) {
            // Every column 2 cell gets a rating icon clone, placed the same way as the badge.
            tk2dSprite myIcon = (tk2dSprite)Instantiate(RatingIcon);
            myIcon.transform.parent = col.transform;
            myIcon.transform.localPosition = new Vector3(-myIcon.GetBounds().size.x, -rowMiddle - 7.0f, -1.0f);
        }
    }


    /// <summary>
    /// Re-tiers the badge already created under a column 1 cell for the given row index. A cell
    /// without a child badge is skipped.
    /// </summary>
    protected override void RefreshColumnDecorator(int colIndex, int rowIndex, tk2dTextMesh col) {
        if(colIndex == 1) {

            // The badge is the cell's only child, found even while hidden.
            tk2dSprite sprite = col.transform.childCount > 0 ? col.transform.GetChild(0).GetComponent<tk2dSprite>() : null;
            if(sprite == null) { return; }

            rowIndex ++;
            tk2dSprite tierIcon = null;
            if(rowIndex <= BadgeTier1MinRank) {
                tierIcon = BadgeTier1Icon;
            } else if (rowIndex <= BadgeTier2MinRank) {
                tierIcon = BadgeTier2Icon;
            } else if (rowIndex <= BadgeTier3MinRank) {
                tierIcon = BadgeTier3Icon;
            } else if (rowIndex <= BadgeTier4MinRank) {
                tierIcon = BadgeTier4Icon;
            } else if (rowIndex <= BadgeTier5MinRank) {
                tierIcon = BadgeTier5Icon;
            }

            // Past the last tier the badge is hidden rather than destroyed, so a later call with a
            // lower index can show it again.
            if (tierIcon == null) { 
              sprite.gameObject.SetActive(false);
              return; 
            }

            // The tier template's sprite name is applied to the existing badge instead of creating
            // a new clone.
            Managers.Sprite.SwapSprite(sprite, TSprite.UI, tierIcon.GetCurrentSpriteDef().name);
            sprite.gameObject.SetActive(true);
        }
    }
}
