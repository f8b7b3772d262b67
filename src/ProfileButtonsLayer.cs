/*
 * Profile screen layer. Init builds one achievement tile per achievement once, and each show
 * refreshes the flag, leaderboard score and tiles through UpdateUIContent, then resizes images.
 * Button handlers open the related menus. UpdateUIContent is static and does nothing unless the
 * layer is displayed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileButtonsLayer : BaseLayer
{
    public ProfileFlagComponent flagComponent;
    public Text leaderboardScoreText;
    public RectTransform achievements_panel;
    public ScrollRect achievements_scroll;
    public BadgeLabel achievements_badge;
    public AchievementComponent[] achievements;
    public RawImageUV[] resizedRawImages;


    protected override void Init()
    {
        // Tiles are laid out five per row: row i / 5 sits 120 units lower each step from -75, and
        // column i % 5 anchors at (column + 1) / 6 of the width; for example, i = 7 gives y -195
        // and anchor x 0.5.
        int length = Achievements.achievement_list.Length;
        achievements = new AchievementComponent[length];
        for (int i = 0; i < length; i++)
        {
            achievements[i] = AchievementComponent.Create(achievements_panel);
            achievements[i].SetOffstarsBackColor(new Color32(100, 145, 35, 255));
            achievements[i].rtransform.anchoredPosition = new Vector2(0, -75.0f - i / 5 * 120.0f);
            Vector2 anchorMinMax = new Vector2(1.0f / 6.0f * ((float)(i % 5) + 1), 1.0f);
            achievements[i].rtransform.anchorMin = anchorMinMax;
            achievements[i].rtransform.anchorMax = anchorMinMax;
            achievements[i].rtransform.localScale = Vector3.one * 0.44f;
        }
    }

    protected override void OnShow()
    {
        UpdateUIContent();
        OnResize();
        GoogleAnalytics.SetScreen("profile");
    }

    #region Button activity

    public void OnButtonTitles()
    {
        BaseMenu.Show<ProfileStatsTitleMenu>();
    }

    public void OnButtonRatings()
    {
        LeaderboardMenu.ShowForPlayer(-1);
    }

    public void OnButtonConfiguration()
    {
        BaseMenu.Show<ProfileConfigurationMenu>();
    }

    public void OnButtonAchievements()
    {
        ProfileStatsAchievementsMenu.ShowWithData(Achievements.GetSortedList(null), false);
    }

    public void OnButtonCommunity()
    {
        // The two named store builds do nothing here; every other store opens the community page.
        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.Huawei)
        {
        }
        else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.Checkitout)
        {
        }
        else
        {
            BaseFunctions.OpenPageOverFacebook("000000000000000");
        }
    }

    public void OnButtonRandomBattles()
    {
        BattlesDetailMenu.ShowOwn();
    }

    public void OnButtonTournaments()
    {
        TournamentBattleDetailMenu.ShowOwn();
    }

    public void OnButtonClans()
    {
        ClanMenu.ShowClan(PlayerData.preferences.clan, false);
    }
    #endregion

    protected override void OnResize()
    {
        // A null array and null entries are both skipped.
        if (!ReferenceEquals(resizedRawImages, null))
        {
            for (int i = 0; i < resizedRawImages.Length; i++)
            {
                if (resizedRawImages[i] != null)
                {
                    resizedRawImages[i].GetImageSize();
                }
            }
        }

        flagComponent.OnResize();
    }

    public static void UpdateUIContent()
    {
        if (IsDisplayed<ProfileButtonsLayer>())
        {
            var layer = registered_layers[typeof(ProfileButtonsLayer)] as ProfileButtonsLayer;
            layer.flagComponent.SetData(PlayerData.preferences);
            layer.leaderboardScoreText.text = PlayerData.preferences.leaderBoardScore.ToString();

            // fill trof data
            int winCount = 0;
            // Sums wins and losses over progress entries whose map point is a tournament; break
            // stops at the first matching point id.
            int loseCount = 0;
            foreach (var progress in PlayerData.preferences.mapProgress)
            {
                for (int j = 00; j < MapCatalog.points.Length; j++)
                {
                    if (progress.Key == MapCatalog.points[j].id && MapCatalog.points[j].icon == MapCatalog.IconType.Tournament)
                    {
                        winCount += progress.Value.winCount;
                        loseCount += progress.Value.loseCount;
                        break;
                    }
                }
            }

            // Achievements with fulfillment above 0 fill the first tiles in list order, and the
            // remaining tiles are cleared.
            int oc = 0;
            for (int i = 0; i < Achievements.achievement_list.Length; i++)
            {
                if (Achievements.achievement_list[i].fulfillment > 0)
                {
                    layer.achievements[oc].SetContent(Achievements.achievement_list[i], true);
                    oc++;
                }
            }
            // Scrolling is enabled only for more than 10 filled tiles, that is, more than two full
            // rows of five.
            layer.achievements_scroll.enabled = oc > 10 ? true : false;
            for (int i = oc; i < layer.achievements.Length; i++)
            {
                layer.achievements[i].SetContent(null, true);
            }

            layer.achievements_badge.SetNumber(Achievements.GetAllRewards());
        }
    }
}
