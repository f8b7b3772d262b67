using System;
using UnityEngine;

public class TopClanMatesComponent : LeaderBoardHorizontalComponent
{
    private void OnLoad(MainInterface.AsyncOperationDelegate operationDelegate)
    {
        if (rowsLoadingCount == 0 && operationDelegate != null)
        {
            operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
        }
    }

    /// <summary>
    /// A null placeholder is added at once so the list length already counts every pending row, and
    /// AddRowToContent can fill the slot by index.
    /// </summary>
    protected override void CreateRowAsync(object member, int index, bool isPlayer, Action<LeaderboardShortRowComponent> onFinishloading, bool add_to_scroll = true)
    {
        ++rowsLoadingCount;
        
        if (add_to_scroll)
        {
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
            // Only when the last pending row finishes are rows past maxElementsInScreen moved
            // under mainTabObject and hidden.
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
