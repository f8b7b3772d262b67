/*
 * Shows the profile entry screen with a progress indicator that stays on until the profile buttons
 * and player model layers finish loading. Loading is launched only after the background image is
 * shown, and the money shadow fades to that image at the same moment. When loading completes,
 * guides are shown. A static flag makes the analytics timing cover only the first show after the
 * class is loaded.
 */
using System;

public class ProfileEntryMenu : BaseMenu
{
    /// <summary>
    /// Static, so it is shared by every instance; once cleared, later shows skip both timing calls.
    /// </summary>
    private static Boolean firstLoad = true;
    
    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile);
        background.DisplayProgress(true);

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(NavigationLayer.NavigationButton.Settings);

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<MoneyPanelLayer>();

        MoneyShadowLayer shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.Unvisible();

        ProfileButtonsLayer layer_profile_buttons = BaseLayer.Show<ProfileButtonsLayer>();
        PlayerModelLayer layer_player_model = BaseLayer.Show<PlayerModelLayer>();
        PlayerModelLayer.ShowAdvance(null, true);
        PlayerModelLayer.ShowStats();

        // This callback hides the progress indicator and shows guides. It ends the timing event
        // only while firstLoad is still true, then clears the flag.
        loading_pool = new LoadingPool(
            this,
            delegate()
            {
                background.DisplayProgress(false);
                GuideManager.ShowGuidesAndDailyQuestAfterNotifications();

                if (firstLoad)
                {
                    GoogleAnalytics.EndTimingEvent("interface", "load_profile_screen");
                    firstLoad = false;
                }
            }
        );
        loading_pool.SetWatchLayers(layer_profile_buttons, layer_player_model);

        background.WhenBGImageShowed(
            delegate()
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
                loading_pool.Launch();
            }
        );

        // The start call comes after setup, and the matching end call is in the pool callback
        // above, so each timing event is both started and ended.
        if (firstLoad)
        {
            GoogleAnalytics.StartTimingEvent("interface", "load_profile_screen");
        }
    }
}
