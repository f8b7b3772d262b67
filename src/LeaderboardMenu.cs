/*
 * Shows the leaderboard focused on one player and forwards glory updates outward. ShowForPlayer
 * stores the id on the menu and passes it to LeaderBoardLayer, and OnShow repeats that when an id
 * is stored. OnGloryUpdate reports glory_count to Google Play and Xbox Live, each only when signed
 * in there.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class LeaderboardMenu : BaseMenu 
{
    /// <summary>
    /// -1 means no player chosen, so OnShow leaves the layer's current user as it is.
    /// </summary>
    int player_id = -1;
    
    public static void ShowForPlayer(int serverId = -1)
    {
        var menu = BaseMenu.Show<LeaderboardMenu>() as LeaderboardMenu;
        // -1 falls back to the local ClientToken.
        menu.player_id = serverId != -1 ? serverId : ConnectionManager.ClientToken;
        LeaderBoardLayer.SetCurrentUser(menu.player_id);
    }
	

    protected override void OnShow()
    {
        var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Multiplayer, .29f);
        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(new int[]{5});

        BaseLayer.Show<NavigationHintsLayer>();

        BaseLayer.Show<MoneyPanelLayer>();
        
        var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.Unvisible();

        BaseLayer.Show<LeaderBoardLayer>();
        
        if(player_id > -1)
            LeaderBoardLayer.SetCurrentUser(player_id);

        background.WhenBGImageShowed(() => {
            shadow_layer.chameleon_fader.FadeTo(background.image_bg);
        });
    }

    public static void OnGloryUpdate(IDictionary data)
    {
        if (data.Contains("glory_count"))
        {
            // Unboxed as double then cast, so a stored 120.0 becomes 120.
            int gloryCount = (int)(double)data["glory_count"];
            if (LoginManager.isGPLogined)
                GoogleAccountComponent.UpdateLeaderboard("YOUR_LEADERBOARD_ID", gloryCount, () =>
                {
                    Debug.Log("GP Score Updated");
                });

            // Also requires the isXboxConnected delegate to return true; the event carries the
            // player level as title and the store name.
            if (LoginManager.isXboxLogined && XboxLiveComponent.isXboxConnected.Invoke())
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                Dictionary<string, object> events = new Dictionary<string, object>();
                parameters.Add("title", PlayerData.preferences.level);
                parameters.Add("store", PluginParameters.pluginParameters.usedStoreName.ToString());
                events.Add("Glory", gloryCount);
                XboxLiveComponent.SendEvent("UpdateGlory", parameters, events);
            }
        }
    }
}
