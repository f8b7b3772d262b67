/*
 * Shows achievement statistics for a supplied set of achievements, either the player's own or
 * another player's. ShowWithData creates the menu, stores the data on it, hides the current menu
 * and shows this one. OnShow then copies the stored data into the achievements layer's static
 * fields and shows that layer, with the usual profile background, navigation and money layers.
 */
using System;

public class ProfileStatsAchievementsMenu : BaseMenu
{
    public AchievementEntity[] achievements_sources;
    public Boolean is_other_player;

    /// <summary>
    /// The fields are assigned before Show is called, so they are already set when OnShow copies
    /// them to the layer.
    /// </summary>
    public static void ShowWithData(AchievementEntity[] achievements_sources, Boolean is_other_player = false)
    {
        var menu = BaseMenu.Create<ProfileStatsAchievementsMenu>();
        menu.achievements_sources = achievements_sources;
        menu.is_other_player = is_other_player;

        BaseMenu.HideCurrentMenu();
        BaseMenu.Show(menu);
    }
    
    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile);

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(NavigationLayer.NavigationButton.Settings);

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<MoneyPanelLayer>();

        MoneyShadowLayer shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.Unvisible();

        // Assigned before the layer is shown, so the layer is displayed with this menu's data and
        // not values left from an earlier use.
        ProfileStatsAchievementsLayer.achievements_sources = this.achievements_sources;
        ProfileStatsAchievementsLayer.is_other_player = this.is_other_player;
        BaseLayer.Show<ProfileStatsAchievementsLayer>();

        background.WhenBGImageShowed(
            delegate()
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
            }
        );

        GuideManager.ShowGuidesAndDailyQuestAfterNotifications();
    }
}
