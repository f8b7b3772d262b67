/*
 * Drives one leaderboard tab: a virtual scroll list built from a small pool of reused rows and
 * filled from server records, plus a detached row pinned to the top or bottom edge that shows the
 * current user. LeaderBoardTab must run first, because InitVirtualScroll creates tabRecords and
 * the row pool. GetTabData then requests records, rebuilds or merges tabRecords, sorts them and
 * resizes the virtual list. The scroll callbacks bind records to pooled rows on demand and track
 * the transform of the user's row, which UpdatePlayerRow uses to place the pinned row. The
 * selection lives in currentSelectedSid, which the height callback and the expand logic share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LeaderboardTabComponent : MonoBehaviour
{
    public GameObject mainTabObject;
    public RectTransform mainTabRectTransform;
    public RectTransform scrollRect;
    public int current_user_id;
    public TabType tabType;
    public RectTransform playerRowTransform;
    public RectTransform trackedRowTransform;
    public ScrollComponent scrollComponent;
    /// <summary>
    /// True when the user's record is absent from tabRecords; it makes the pinned row show at the
    /// bottom and reserves 130 units of extra scroll space.
    /// </summary>
    bool isPlayerNotInBoard;
    /// <summary>
    /// Detached copy of the user's row, parented to mainTabObject and hidden until UpdatePlayerRow
    /// shows it; ClearBoard destroys it.
    /// </summary>
    LeaderBoardRowComponent playerRow;
    /// <summary>
    /// Index in tabRecords where the user's record was added, or -1 before one is found;
    /// UpdatePlayerRow compares it with the visible index range.
    /// </summary>
    int trackedIndex = -1;
    public enum TabType { ContiniousLeaderBoard, TimedLeaderBoard, FriendBoard };

    public List<IDictionary> tabRecords;

    /// <summary>
    /// Number of pooled row objects; virtual rows beyond this count reuse them as the list scrolls.
    /// </summary>
    int real_objects_count = 12;
    public int currentSelectedSid;

    /// <summary>
    /// World-space y limits for the pinned row, which snaps to maxPoint at the top or minPoint at
    /// the bottom; GetTabPositionY also uses maxPoint as its upper clamp.
    /// </summary>
    static float maxPoint = 3.08f;
    static float minPoint = -3.79f;

    /// <summary>
    /// Configures the scroll component and creates its pool of rows; it also allocates tabRecords,
    /// so no record can be read or stored before it runs.
    /// </summary>
    void InitVirtualScroll()
    {
        scrollComponent.Init();
        scrollComponent.row_height =  130;
        scrollComponent.rows_span = 14;
        scrollComponent.columns_span = 0;
        scrollComponent.SetColumnCount(1);
        scrollComponent.select_action = OnElementSelected;
        scrollComponent.SetModeAuto(false);
        scrollComponent.top_indent = 216.4f;
        scrollComponent.top_max_indent = 216.4f;
        scrollComponent.MakeCombinedIndent();

        tabRecords = new List<IDictionary>();

        // Runs when a pooled row is bound to a virtual index: it loads that record into the row
        // and keeps trackedRowTransform on whichever row UpdateRowData flags as chosen, clearing
        // it when such a row is rebound to a different record.
        scrollComponent.get_vdata_action = (ScrollElement element) => 
        {
            int real_v_i = element.virtual_idx;
            if (element is LeaderBoardRowComponent && real_v_i < tabRecords.Count)
            {
                var leader_board_row = element as LeaderBoardRowComponent;
                bool prev_choosen = leader_board_row.is_choosen;
                leader_board_row.UpdateRowData(tabRecords[real_v_i] , real_v_i, current_user_id);
                if(leader_board_row.is_choosen)
                    trackedRowTransform = leader_board_row.transform as RectTransform;
                else if(prev_choosen)
                    trackedRowTransform = null;
            }
        };

        // Row height per virtual index is 130, or 210 for the record whose id equals
        // currentSelectedSid; with currentSelectedSid 57, only the row with id 57 gets 210. Ids
        // arrive from the JSON decoder as double, hence the double-then-int cast.
        scrollComponent.get_vhieght_action = (int _v_idx) => 
        {
            float result = 130;
            if(currentSelectedSid != -1)
                if(_v_idx < tabRecords.Count)
                    if((int)(double)tabRecords[_v_idx]["id"] == currentSelectedSid)
                        result = 210;
            return result;
        };

        for(int i = 0; i < real_objects_count; ++i)
        {
            LeaderBoardRowComponent new_row = LeaderBoardRowComponent.CreateRealRow();
            // When a row's content changes, an expanded row collapses and the selection is reset,
            // then the virtual content is flagged for refresh.
            new_row.onContentUpdate += (ScrollElement _element) =>
            {
                var element_ = _element as LeaderBoardRowComponent;
                if(element_.isExpandedMode)
                {
                    element_.ChangeExpand();
                    currentSelectedSid = -1;
                }
                scrollComponent.need_update_virtual_content = true;
            };
            scrollComponent.AddElement(new_row);
        }
        
        // The list starts with zero virtual rows until GetTabData supplies records.
        scrollComponent.UpdatePositionsOf();
        scrollComponent.SetVirtualRowsCount(0);
    }

    /// <summary>
    /// Entry point for a tab: stores the type, which GetTabData sends as board_type and SortContent
    /// checks, then builds the scroll.
    /// </summary>
    public void LeaderBoardTab(TabType newTabType)
    {
        tabType = newTabType;
        InitVirtualScroll();
    }

    public void SetActive(bool newActiveState)
    {
        gameObject.SetActive(newActiveState);
    }

    /// <summary>
    /// Requests records for user_id and calls operationDelegate with OperationComplete or
    /// OperationFailed once the response is handled.
    /// </summary>
    public void GetTabData(int user_id, MainInterface.AsyncOperationDelegate operationDelegate)
    {
        // Switching users drops the cached records, so the next request asks for a full update.
        if (current_user_id != user_id)
        {
            current_user_id = user_id;
            tabRecords.Clear();
            playerRowTransform = null;
            scrollComponent.UpdatePositionsOf();
            scrollComponent.SetVirtualRowsCount(0);
        }

        // forced_update is 1 when no records are cached and 0 otherwise, so the server can answer
        // NotNeedUpdate or IncrementalUpdate.
        ServerOperations.CallUniversallCommand("get_leader_board",
            new[] { "user_id", "board_type", "forced_update" },
            new[] { user_id.ToString(), ((int)tabType).ToString(), (tabRecords.Count > 0) ? "0" : "1" },
            (response) =>
            {
                var responseDict = (IDictionary)MiniJSON_dortador.jsonDecode(response);
                var dataStatus = responseDict.Contains("result") ? (string)responseDict["result"] : string.Empty;
                // Unity's equality reports a destroyed component as null, so a response that
                // arrives after this tab is destroyed is ignored.
                if (this == null)
                    return;
                // Full replacement: the board and the pinned row are cleared and rebuilt from
                // data.
                if (dataStatus == "UpdatedData")
                {
                    isPlayerNotInBoard = true;
                    ClearBoard();
                    var updatedData = (IList)responseDict["data"];
                    for (int rowId = 0; rowId < updatedData.Count; rowId++)
                    {
                        int tempRow = rowId;
                        var rowDict = (IDictionary)updatedData[rowId];
                        if ((int)(double)rowDict["id"] == current_user_id)
                        {
                            isPlayerNotInBoard = false;
                            // ClearBoard has just set playerRow to null, so the first record
                            // matching the user builds the pinned row and is added to the list; a
                            // later record with the same id is skipped here.
                            if (playerRow == null)
                            {
                                playerRow = LeaderBoardRowComponent.CreateRealRow();
                                playerRow.UpdateRowData(rowDict, tempRow, current_user_id);
                                playerRowTransform = playerRow.transform as RectTransform;
                                playerRow.transform.SetParent(mainTabObject.transform, false);
                                playerRowTransform.gameObject.SetActive(false);
                                trackedIndex = tempRow;
                                AddRecord(rowDict);
                            }
                        }
                        else
                        {
                            AddRecord(rowDict);
                        }
                    }
                    
                    // A separate player_row places the user outside the returned data, so a
                    // detached row with index -1 is built and the pinned row goes to the bottom;
                    // it replaces any playerRow reference set in the loop.
                    if (responseDict.Contains("player_row") && updatedData.Count > 0)
                    {
                        isPlayerNotInBoard = true;
                        playerRow = LeaderBoardRowComponent.CreateRealRow();
                        playerRow.UpdateRowData(responseDict["player_row"] as IDictionary, -1, current_user_id);
                        playerRowTransform = playerRow.transform as RectTransform;
                        playerRow.transform.SetParent(mainTabObject.transform, false);
                        playerRowTransform.gameObject.SetActive(false);
                    }
                    // trackedIndex keeps the position from before sorting; only FriendBoard tabs
                    // are reordered.
                    SortContent();
                    scrollComponent.UpdatePositionsOf();
                    scrollComponent.SetVirtualRowsCount(tabRecords.Count);
                    if (operationDelegate != null)
                        operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
                }
                else if (dataStatus == "NotNeedUpdate")
                {
                    if (operationDelegate != null)
                        operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
                }
                else if (dataStatus == "IncrementalUpdate")
                {
                    // Merge mode: starts from whether the user is already cached, then each
                    // incoming record replaces the cached record with the same id or is appended.
                    isPlayerNotInBoard = !tabRecords.Exists(r => r != null && (int)(double)r["id"] == current_user_id);
                    var updatedData = (IList)responseDict["data"];
                    for (int rowId = 0; rowId < updatedData.Count; rowId++)
                    {
                        var rowDict = (IDictionary)updatedData[rowId];
                        var userId = (int)(double)rowDict["id"];
                        if (userId == current_user_id)
                        {
                            isPlayerNotInBoard = false;
                        }

                        var foundInTab = false;
                        for (int tabId = 0; tabId < tabRecords.Count; tabId++)
                        {
                            var tabRow = tabRecords[tabId];
                            if (tabRow != null && (int)(double)tabRow["id"] == userId)
                            {
                                foundInTab = true;
                                tabRecords[tabId] = rowDict;
                                break;
                            }
                        }
                        if (!foundInTab)
                        {
                            // An appended record takes the next free index, which becomes
                            // trackedIndex when the record belongs to the user.
                            int tempRow = tabRecords.Count;
                            if (userId == current_user_id)
                            {
                                isPlayerNotInBoard = false;
                                if (playerRow == null)
                                {
                                    playerRow = LeaderBoardRowComponent.CreateRealRow();
                                    playerRow.UpdateRowData(rowDict, tempRow, current_user_id);
                                    playerRowTransform = playerRow.transform as RectTransform;
                                    playerRow.transform.SetParent(mainTabObject.transform, false);
                                    playerRowTransform.gameObject.SetActive(false);
                                    trackedIndex = tempRow;
                                    AddRecord(rowDict);
                                }
                                else
                                {
                                    playerRow.UpdateRowData(rowDict, tempRow, current_user_id);
                                    trackedIndex = tempRow;
                                    AddRecord(rowDict);
                                }
                            }
                            else
                            {
                                AddRecord(rowDict);
                            }
                        }
                    }
                    SortContent();
                    scrollComponent.UpdatePositionsOf();
                    scrollComponent.SetVirtualRowsCount(tabRecords.Count);
                    if (operationDelegate != null)
                        operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
                }
                else
                {
                    // Any other or missing result reports failure without touching the records.
                    if (operationDelegate != null)
                        operationDelegate(MainInterface.AsyncOperationResult.OperationFailed);
                }
                // Reserves one row height (130) below the list when the pinned row stands for a
                // user who is not in it; this runs for every response status.
                scrollComponent.additional_space = isPlayerNotInBoard ? 130 : 0;
            });
    }

    /// <summary>
    /// Appends only when add_to_scroll is true, which is the default; with false the record is
    /// dropped.
    /// </summary>
    void AddRecord(IDictionary rowDict, bool add_to_scroll = true)
    {
        if (add_to_scroll)
            tabRecords.Add(rowDict);
    }

    public void ClearBoard()
    {
        if (playerRow != null)
        {
            DestroyImmediate(playerRow.gameObject);
            playerRow = null;
        }
        tabRecords.Clear();
    }

    /// <summary>
    /// Only FriendBoard tabs are reordered, in descending order of the s field, with null entries
    /// placed first; other tab types keep the server's order.
    /// </summary>
    public void SortContent()
    {
        if (tabType == TabType.FriendBoard)
        {
            tabRecords.Sort((x, y) =>
            {
                if (x == null)
                    return -1;
                if (y == null)
                    return 1;
                return ((int)(double)y["s"]).CompareTo((int)(double)x["s"]);
            });
        }
    }

    /// <summary>
    /// Maps the content's world y to the range 0 to 1 by clamping y to [1, maxPoint]; y 2.04 gives
    /// (2.04 - 1) / 2.08 = 0.5. Returns 0 when there are no records or no content rect.
    /// </summary>
    public float GetTabPositionY()
    {
        if (tabRecords.Count > 0 && scrollComponent.contentRect != null)
        {
            float clampedY = Mathf.Min(Mathf.Max(scrollComponent.contentRect.position.y, 1), maxPoint);
            return (clampedY - 1) / (maxPoint - 1);
        }
        else
            return 0;
    }

    /// <summary>
    /// Places the pinned user row. It shows at the bottom when the user is not on the board, and at
    /// the edge the user's row has scrolled past when that row is off view or unbound. It is hidden
    /// while the user's own row is visible between minPoint and maxPoint.
    /// </summary>
    public void UpdatePlayerRow()
    {
        if (playerRowTransform != null)
        {
            if (isPlayerNotInBoard)
            {
                if (!playerRowTransform.gameObject.activeSelf)
                    playerRowTransform.gameObject.SetActive(true);
                playerRowTransform.position = new Vector3(playerRowTransform.position.x, minPoint, playerRowTransform.position.z);
            }
            else if (trackedRowTransform == null || trackedRowTransform.position.y >= maxPoint || trackedRowTransform.position.y <= minPoint)
            {
                if (!playerRowTransform.gameObject.activeSelf)
                    playerRowTransform.gameObject.SetActive(true);
                if (trackedRowTransform != null)
                {
                    if (trackedRowTransform.position.y >= maxPoint)
                        playerRowTransform.position = new Vector3(playerRowTransform.position.x, maxPoint, playerRowTransform.position.z);
                    else
                        playerRowTransform.position = new Vector3(playerRowTransform.position.x, minPoint, playerRowTransform.position.z);
                }
                else
                {
                    // With no bound row, the position comes from comparing trackedIndex with the
                    // visible index range; both checks run, so an index above actual_first_idx
                    // ends at the bottom even after the first check set the top.
                    if (trackedIndex < (scrollComponent.actual_last_idx ))
                        playerRowTransform.position = new Vector3(playerRowTransform.position.x, maxPoint, playerRowTransform.position.z);
                    if (trackedIndex > (scrollComponent.actual_first_idx))
                        playerRowTransform.position = new Vector3(playerRowTransform.position.x, minPoint, playerRowTransform.position.z);
                }
            }
            else if (playerRowTransform.gameObject.activeSelf)
            {
                playerRowTransform.gameObject.SetActive(false);
            }
        }
    }

    public void OnElementSelected(ScrollElement _element)
    {
        SwitchElementExpanded(_element as LeaderBoardRowComponent);
    }

    /// <summary>
    /// Collapses every other pooled row, then toggles the given row unless its serverId equals
    /// ConnectionManager.ClientToken; that serverId becomes the selection only if the row ends up
    /// expanded. Passing null just collapses all rows.
    /// </summary>
    public void SwitchElementExpanded(LeaderBoardRowComponent element = null)
    {
        currentSelectedSid = -1;
        for (int i = 0; i < scrollComponent.elements.Count; i++)
        {
            var element_ = scrollComponent.elements[i] as LeaderBoardRowComponent;
            if (element_ != element && element_.isExpandedMode)
                element_.ChangeExpand();
        }
        if (element != null && element.serverId != ConnectionManager.ClientToken)
        {
            element.ChangeExpand();
            currentSelectedSid = element.isExpandedMode ? element.serverId : -1;
        }
        scrollComponent.need_update_virtual_content = true;
    }

    /// <summary>
    /// Passes a resize to every pooled row and to the pinned row.
    /// </summary>
    public void Resize()
    {
        for (int i = 0; i < scrollComponent.elements.Count; i++)
        {
            if (scrollComponent.elements[i] != null)
            {
                (scrollComponent.elements[i] as LeaderBoardRowComponent).Resize();
            }
        }
        if (playerRow != null)
            playerRow.Resize();

    }
}
