/*
 * Fills one clan leaderboard row from a dictionary of parsed values: SetRowValues stores id,
 * league, rank and position, picks a background, then hands flag and league data to the flag
 * component and refreshes the laurels and position display. The profile button handler relies on
 * the clanId stored there, so SetRowValues must run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ClanRowComponent: ScrollElement {

    public Text clanPointsLabel;
    public Text clanNameText;
    public Text positionLabel;
    public ImageLoader positionImage;
    public ClanFlagNLeagueComponent flag_n_league;
    public GameObject profileButtonObject;
    public GameObject baseBackground;
    public GameObject alterBackground;

    private int clanId = -1;
    private int primaryLeagueNumber;
    private int secondaryLeagueNumber;
    private int positionInBoard;

    public void SetRowValues(int position, IDictionary rowData) {
        positionInBoard = position;
        positionLabel.text = position.ToString();
        clanNameText.text = (string)rowData["clan_name"];
        // Numbers are boxed doubles, so each is unboxed as double before the int cast; 1520.0
        // shows as "1520".
        clanPointsLabel.text = ((int)((double)rowData["clan_points"])).ToString ();
        clanId = (int)((double)rowData ["id"]);
        primaryLeagueNumber = ((int)((double)rowData["league"]));
        secondaryLeagueNumber = ((int)((double)rowData["rank"]));

        // Only one background is turned off, so the player's own clan keeps alterBackground and
        // every other clan keeps baseBackground.
        if (clanId == PlayerData.preferences.clanId) {
            baseBackground.SetActive (false);
        } else {
            alterBackground.SetActive (false);
        }

        flag_n_league.SetFlagData(new ClanFlagData((IDictionary)rowData["flag_data"]));
        flag_n_league.SetLeagueNRank(primaryLeagueNumber, secondaryLeagueNumber);
        UpdateLaurels();
        UpdatePositionObjectAndMesh();
    }

    public void OnClanProfileButtonClick () {
        ClanMenu.ShowClan( clanId, ClanMenu.MenuType.MainProfile, false );
    }

    private void UpdateLaurels () {
        // The laurel index is zero-based, so position 1 passes 0.
        flag_n_league.SetLeaderboardPosition (positionInBoard - 1);
    }

    private void UpdatePositionObjectAndMesh () {

        // Positions 1 to 3 show an image, so position 2 loads "prize_position_2"; -1 hides both
        // image and label.
        if (positionInBoard < 4 && positionInBoard != -1) {

            positionImage.gameObject.SetActive (true);
            positionLabel.gameObject.SetActive (false);
            positionImage.imageName = "prize_position_" + positionInBoard.ToString();
            positionImage.ShowImage (null);
        
        } else {

            positionImage.gameObject.SetActive (false);

            if (positionInBoard != -1) {
                positionLabel.gameObject.SetActive (true);

                positionLabel.text = positionInBoard.ToString ();
            
            } else {
                positionLabel.gameObject.SetActive (false);

            }

        }

    }

}
