/*
 * Shows a clan's league and rank with ImageLoaders. Leagues 1 to 3 show the same league sprite on
 * both sides plus a rank-number icon, and league 0 shows only an empty placeholder. The inputs are
 * clamped in place before use, so the fields hold the clamped values afterwards.
 */
using UnityEngine;
public class ClanLeagueComponent : MonoBehaviour
{
    /// <summary>
    /// Indexed by clanLeague; slot 0 is empty because league 0 shows emptyLeague instead.
    /// </summary>
    public readonly string[] leagueSpriteName = new string[4] { string.Empty, "league_bronze", "league_silver", "league_gold"};

    public int clanLeague;
    public int clanRank;

    public ImageLoader leftLeagueIcon;
    public ImageLoader rightLeagueIcon;
    public ImageLoader rankNumberIcon;
    public ImageLoader emptyLeague;

    public float imageSizes = 1.0f;

    public void UpdateImages()
    {
        // Clamps to 0-3, so 7 becomes 3 and -1 becomes 0.
        clanLeague = Mathf.Max(0, Mathf.Min(3, clanLeague));

        if (clanLeague == 0)
        {
            leftLeagueIcon.gameObject.SetActive(false);
            rightLeagueIcon.gameObject.SetActive(false);
            rankNumberIcon.gameObject.SetActive(false);
            emptyLeague.gameObject.SetActive(true);
            // The placeholder is scaled to 1.8 times imageSizes.
            emptyLeague.SetImageSize(imageSizes * 1.8f);
        }
        else
        {
            // Clamps the rank to 1-5, so 0 shows "rank_1" and 9 shows "rank_5".
            clanRank = Mathf.Max(1, Mathf.Min(5, clanRank));

            leftLeagueIcon.gameObject.SetActive(true);
            rightLeagueIcon.gameObject.SetActive(true);
            rankNumberIcon.gameObject.SetActive(true);
            emptyLeague.gameObject.SetActive(false);

            string spriteName = leagueSpriteName[clanLeague];
            leftLeagueIcon.imageName = spriteName;
            leftLeagueIcon.assetName = spriteName;
            leftLeagueIcon.ShowImage(delegate
            {
                leftLeagueIcon.SetImageSize(imageSizes);
            });

            rightLeagueIcon.imageName = spriteName;
            rightLeagueIcon.assetName = spriteName;
            rightLeagueIcon.ShowImage(delegate
            {
                rightLeagueIcon.SetImageSize(imageSizes);
            });

            rankNumberIcon.imageName = "rank_" + clanRank;
            rankNumberIcon.assetName = "rank_" + clanRank;
            rankNumberIcon.ShowImage(delegate
            {
                rankNumberIcon.SetImageSize(imageSizes);
            });
        }
    }
}
