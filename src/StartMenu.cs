/*
 * Runs the main start screen. On show it either hands control to the main guide or builds the
 * background. After the background's shadow animation it shows the navigation layer. When
 * navigation animates in, it shows the start dialog and the player model, and shows the flag once
 * the model has loaded. Each deferred callback checks that the current menu is still a StartMenu,
 * so a late callback after leaving the screen does nothing. The static atlas flag controls both
 * the shadow delay and whether navigation animates in. Pressing back opens the exit dialog.
 */
using UnityEngine;

public class StartMenu : BaseMenu
{
    private static bool is_atlases_loaded = false;

    protected override void OnShow()
    {
        // If the main guide has not started, the start guide layer is shown with the background.
        // If it is in progress, GuideManager takes over and no background is built here.
        if (!GuideManager.IsMainGuideEnded())
        {
            if (PlayerData.Guides.MainGuide == Guides.MainState.NotStarted)
            {
                BaseLayer.Show<StartGuideLayer>();
                DisplayBackground();
            }
            else
            {
                GuideManager.ShowMainGuide();
            }                
        }
        else         
            DisplayBackground();
    }

    private void DisplayBackground()
    {
        // This is true only when the NavigationPanel atlas is loaded and NavigationLayer is
        // already registered. The flag is static so DisplayNavigation can read it later.
        is_atlases_loaded = BundleSprite.IsAtlasLoaded("NavigationPanel") && BaseLayer.registered_layers.ContainsKey(typeof(NavigationLayer));

        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Splash, 1);
        background.ShowBGType(BackgroundLayer.BackgroundTypes.Start, 1, false);
        // The shadow animates with no delay when navigation assets are already present and with a
        // 0.6 delay otherwise. Navigation is shown only in its completion callback.
        background.DisplayLeftShadowAnimated(true, is_atlases_loaded ? 0 : 0.6f, delegate
        {
            DisplayNavigation();
        });
        GoogleAnalytics.SetScreen("main_menu");
    }

    private void DisplayNavigation()
    {
        // The callback may fire after another menu has replaced this one, so it stops here.
        if ((BaseMenu.current_menu as StartMenu) == null)
            return;

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonNamesVisible(true);


        if (GuideManager.IsMainGuideEnded())
        {
            NavigationLayer.SetButtonsHighlight(new int[] { (int)NavigationLayer.NavigationType.Quests,
                                                            (int)NavigationLayer.NavigationType.Map,
                                                            (int)NavigationLayer.NavigationType.Battle,
                                                            (int)NavigationLayer.NavigationType.Profile,
                                                            (int)NavigationLayer.NavigationType.Shop,
                                                            (int)NavigationLayer.NavigationType.SuperDeal,
                                                            (int)NavigationLayer.NavigationType.Clan });
            GuideManager.ShowGuidesAndDailyQuestAfterNotifications();
        }

        // This runs only when the atlases were missing at DisplayBackground time. When they were
        // present, neither the start dialog nor the model is shown from here.
        if (!is_atlases_loaded && (BaseMenu.current_menu as StartMenu) != null)
            NavigationLayer.AnimateManifestation(delegate
            {
                if ((BaseMenu.current_menu as StartMenu) != null)
                {
                    // The start dialog appears for the NotStarted, StartedOld and Started guide
                    // states.
                    if (PlayerData.preferences.guides.MainGuide == Guides.MainState.NotStarted || PlayerData.preferences.guides.MainGuide == Guides.MainState.StartedOld || PlayerData.preferences.guides.MainGuide == Guides.MainState.Started)
                        StartGuideLayer.ShowStartDialog();
                    DisplayModelNFlag();
                }
            });
    }

    private void DisplayModelNFlag()
    {
        PlayerModelInMainMenuLayer model_inmain_layer = BaseLayer.Show<PlayerModelInMainMenuLayer>();
        // The flag waits for the model layer to finish loading and is skipped if the menu changed
        // meanwhile.
        model_inmain_layer.OnLayerLoadComplete(delegate
        {
            if ((BaseMenu.current_menu as StartMenu) != null)
                BaseLayer.Show<PlayerFlagLayer>();
            else        
                Debug.Log("WORNENG: Try to show player flag not in StartMenu");
        });
    }

    protected override int OnBackActionCheck()
    {
        // This returns 1 when an exit dialog can be shown and -1 otherwise.
        if (ExitDialogLayer.IsPossible())
            return 1;
        else
            return -1;        
    }

    protected override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }
}
