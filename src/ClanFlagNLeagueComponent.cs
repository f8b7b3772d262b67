/*
 * Shows a clan's flag, league and rank, and laurels for the top three leaderboard positions;
 * compact mode hides the league and laurels and moves the flag icon.
 */
using UnityEngine;

public class ClanFlagNLeagueComponent : MonoBehaviour {

    public ClanFlagComponent clan_flag;
    public ClanLeagueComponent clan_league;

    public GameObject obj_laurels;
    public ImageLoader img_left_laurel;
    public ImageLoader img_right_laurel;

    bool is_minimal;
    /// <summary>
    /// -1 means no position, so laurels stay hidden until a position from 0 to 2 is set.
    /// </summary>
    int lb_pos=-1;

    public void SetClanData(Clan clan)
    {
        SetFlagData(clan.flag);
        SetLeagueNRank((int)clan.league, clan.rank);
        SetLeaderboardPosition(clan.leaderboardPosition);
    }

    public void SetClanData(ChatManager.SenderClanData data)
    {
        SetFlagData(data.flag);
        SetLeagueNRank((int)data.league, data.rank);
        SetLeaderboardPosition(data.leaderboard_position);
    }       
   

    public void SetFlagData(ClanFlagData flag)     
    {
        clan_flag.flagData = flag;
        clan_flag.UpdateImages();
    }

    public void SetLeagueNRank(int league, int rank)
    {
        clan_league.clanLeague = league;
        clan_league.clanRank = rank;
        clan_league.UpdateImages();
    }

    /// <summary>
    /// Positions are zero-based: 0 loads laurels_1 on both sides, 2 loads laurels_3, anything else
    /// hides them.
    /// </summary>
    public void SetLeaderboardPosition(int pos)
    {
        lb_pos = pos;
        if (pos>-1 && pos < 3 && !is_minimal)
        {            
            obj_laurels.SetActive(true);
            img_left_laurel.imageName = "laurels_" + (pos+1).ToString();
            img_left_laurel.ShowImage();
            img_right_laurel.imageName = "laurels_" + (pos + 1).ToString();
            img_right_laurel.ShowImage();
        }
        else
        {
            obj_laurels.SetActive(false);
        }
    }


    /// <summary>
    /// Recomputes laurel visibility from the stored position and sets the first flag icon to y 33
    /// in compact mode versus 42.7 otherwise.
    /// </summary>
    public void SetMinimal(bool is_minimal)
    {
        this.is_minimal = is_minimal;
        obj_laurels.SetActive(lb_pos>-1 && lb_pos<3 && !is_minimal);
        clan_league.gameObject.SetActive(!is_minimal);
        if (clan_flag.icons.Length > 0)
        {
            ((RectTransform)clan_flag.icons[0].transform).anchoredPosition = new Vector2(0, is_minimal ? 33 : 42.7f);
        }
    }
}
