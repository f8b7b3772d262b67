/*
 * Lists the members of one clan with their ranks and the clan's flag and league, plus a floating
 * copy of the local player's row. SetClan rebuilds the rows and parents that copy under the
 * instance set in Awake, so Awake must run before SetClan. Each LateUpdate calls UpdatePlayerRow,
 * which pins the copy to the top or bottom edge while the player's real row is scrolled out of
 * view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanMembersLayer : BaseLayer
{
    public static ClanMembersLayer instance;

    public Text clanNameLabel;
    public ScrollComponent scrollComponent;

    public RectTransform topContentTransform;

    public RectTransform playerRowTransform;
    public RectTransform trackedRowTransform;
    public ClanFlagNLeagueComponent flag_n_league;

    GameObject playerHoverRow;

    static float maxPoint = 3.72f; // потолок списка - граница после которой надо перещёлкивать строку игрока
    static float minPoint = -3.8f; // пол списка - граница до которой надо перещёлкивать строку игрока

    /// <summary>
    /// Rows form one column, each 130 high, under a fixed 170 top indent.
    /// </summary>
    protected override void Init()
    {
        scrollComponent.Init();
        scrollComponent.row_height = 130;
        scrollComponent.rows_span = 14;
		scrollComponent.columns_span = 0;
        scrollComponent.SetColumnCount(1);
        
        scrollComponent.top_indent = 170;
        scrollComponent.top_max_indent = 170;
        scrollComponent.MakeCombinedIndent();
        scrollComponent.SetModeAuto(false);
    }

    protected override void OnShow()
    {
        OnResize();
    }

    /// <summary>
    /// Clears the old rows and the old floating row, then adds one row per member in list order,
    /// ranked from 1. Each row is told whether the local client is the clan's leader. The member
    /// whose userId equals the client token becomes the tracked row and gets a floating copy.
    /// </summary>
    public void SetClan(Clan clan)
    {
        Debug.Log("clan.leaderboardPosition " + clan.leaderboardPosition);
        flag_n_league.SetClanData(clan);
        scrollComponent.Clear(true);
        if (playerHoverRow != null)
        {
            GameObject.Destroy(playerHoverRow);
        }

        clanNameLabel.text = clan.name;
        for (int i = 0; i < clan.members.Count; i++)
        {
            GameObject row = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Components/ClanMemberRowComponent"));
            ClanMemberRowComponent component = row.GetComponent<ClanMemberRowComponent>();
            component.SetRowValues(i+1, clan.members[i], clan.IsPlayerClanLeader(ConnectionManager.ClientToken));
            scrollComponent.AddElement(component);
            if (clan.members[i].userId == ConnectionManager.ClientToken)
            {
                trackedRowTransform = (RectTransform)row.transform;
                playerHoverRow = (GameObject) GameObject.Instantiate(Resources.Load("Prefabs/Components/ClanMemberRowComponent"));
                playerHoverRow.transform.SetParent(instance.transform, false);                
                playerHoverRow.GetComponent<ClanMemberRowComponent>().SetRowValues(i + 1, clan.members[i], clan.IsPlayerClanLeader(ConnectionManager.ClientToken));                
                playerRowTransform = (RectTransform)playerHoverRow.transform;
            }
        }

        scrollComponent.UpdatecontentSize();
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }



    void LateUpdate()
    {
        UpdatePlayerRow();
    }

    /// <summary>
    /// Shows the floating copy clamped at maxPoint or minPoint when the tracked row is at or beyond
    /// either edge, and hides it otherwise; if either transform is null, nothing changes. A tracked
    /// row at y = 4.0, which is at least 3.72, pins the copy at 3.72.
    /// </summary>
    public void UpdatePlayerRow() 
    {
        
        if (playerRowTransform != null && trackedRowTransform != null)
        {
            if (trackedRowTransform.position.y >= maxPoint || trackedRowTransform.position.y <= minPoint)
            {
                if (!playerRowTransform.gameObject.activeSelf)
                {
                    playerRowTransform.gameObject.SetActive(true);
                }

                if (trackedRowTransform.position.y >= maxPoint)
                {
                    playerRowTransform.position = new Vector3(playerRowTransform.position.x, maxPoint, playerRowTransform.position.z);
                }
                else
                {
                    playerRowTransform.position = new Vector3(playerRowTransform.position.x, minPoint, playerRowTransform.position.z);
                }
            }
            else
            {
                if (playerRowTransform.gameObject.activeSelf)
                {
                    playerRowTransform.gameObject.SetActive(false);
                }
            }
        } 
    }
}
