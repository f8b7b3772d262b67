/*
 * Builds the clan leaderboard screen: Clans background at .22f, navigation with button 8
 * highlighted, hints, money panel, the leaderboard layer, and a shadow faded straight to the
 * background image.
 */
using UnityEngine;

public class ClanLeaderboardsMenu : BaseMenu
{
    /// <summary>
    /// Static, so it holds the background from the most recent OnShow.
    /// </summary>
    public static BackgroundLayer background;
    protected override void OnShow()
    {
        background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Clans, .22f);
        background.CutOnlyTop();
        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(new int[] { 8 });
        BaseLayer.Show<NavigationHintsLayer>();

        BaseLayer.Show<MoneyPanelLayer>();

        BaseLayer.Show<ClanLeaderboardsLayer>();
        var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.FadeTo(background.image_bg);
    }
}
