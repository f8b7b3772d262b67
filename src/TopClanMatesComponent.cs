/*
 * Fills a leaderboard tab with the current clan's members, ranked by their quest score. Each row
 * loads in a coroutine, and a shared counter, rowsLoadingCount, tracks how many rows are still
 * pending. OnLoad fires the caller's completion delegate once that counter returns to zero. When
 * the last row arrives, rows past maxElementsInScreen are moved under the tab object and hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TopClanMatesComponent : LeaderBoardHorizontalComponent
{
    /// <summary>
    /// Called after each row and once after queuing; only a zero pending count reports completion,
    /// so the delegate does not fire while rows remain.
    /// </summary>
    private void OnLoad(MainInterface.AsyncOperationDelegate operationDelegate)
    {
        if (rowsLoadingCount == 0 && operationDelegate != null)
        {
            operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
        }
    }

    /// <summary>
    /// Lists the members of the shown clan by their score in its daily quest, best first.
    /// </summary>
    public override void GetTabData(MainInterface.AsyncOperationDelegate operationDelegate)
    {
        ClearBoard();
        contentTansform.sizeDelta = new Vector2(0, 130);

        Clan clan = ClanMenu.currentClan;
        // Sorting a copy leaves clan.members in its order, but the scores are written onto the
        // same shared member objects.
        List<ClanMember> members = new List<ClanMember>(clan.members);
        for (int i = 0; i < members.Count; i++)
        {
            int score = 0;
            if (clan.quest != null)
            {
                // TryGetValue leaves score at 0 for a member absent from topUsers; without a
                // quest, every member scores 0.
                clan.quest.topUsers.TryGetValue(members[i].userId, out score);
            }
            members[i].currentQuestScore = score;
        }
        // Compares b to a, giving descending score; members with equal scores have no guaranteed
        // order.
        members.Sort((a, b) => b.currentQuestScore.CompareTo(a.currentQuestScore));

        for (int i = 0; i < members.Count; i++)
        {
            // A per-iteration copy, so each callback stores its row at its own slot rather than at
            // the final loop value.
            int index = i;
            CreateRowAsync(members[i], index, members[i].userId == ConnectionManager.ClientToken, delegate(LeaderboardShortRowComponent rowScript)
            {
                leaderBoardRows[index] = rowScript;
                OnLoad(operationDelegate);
            });
        }
        // Covers a clan with no members, where no row callback ever calls OnLoad.
        OnLoad(operationDelegate);
    }

    protected override void CreateRowAsync(object member, int index, bool isPlayer, Action<LeaderboardShortRowComponent> onFinishloading, bool add_to_scroll = true)
    {
        // Incremented before the coroutine starts, so the count already includes this row when
        // OnLoad runs in GetTabData.
        ++rowsLoadingCount;
        
        if (add_to_scroll)
        {
            // A null placeholder reserves slot index, so leaderBoardRows[index] = rowScript in the
            // callback lands in place.
            leaderBoardRows.Add(null);
        }
        
        BaseMenu.instanceForCoroutine.StartCoroutine(LeaderboardShortRowComponent.SetLeaderboardRow(member as ClanMember, index, isPlayer, (LeaderboardShortRowComponent rowScript) =>
        {
            --rowsLoadingCount;
            onFinishloading(rowScript);
            if (add_to_scroll)
            {
                AddRowToContent(rowScript, index);
            }
            // Only after the last row loads is every slot filled, so the loop can walk the whole
            // list without meeting a null.
            if (rowsLoadingCount == 0)
            {
                for (int i = 0; i < leaderBoardRows.Count; i++)
                {
                    if (i >= maxElementsInScreen)
                    {
                        leaderBoardRows[i].transform.SetParent(mainTabObject.transform);
                        leaderBoardRows[i].gameObject.SetActive(false);
                    }
                }
            }
        }));
    }
}
