/*
 * Displays the random battle grid. ShowGrid stores the grid parameters on the layer. It then opens
 * this menu through a loader, or, if the grid layer is already displayed, shows that layer again
 * with the new parameters. Before the menu appears, five sprite atlases and then one asset bundle
 * are loaded, one after another.
 */
using System;
using System.Collections;
using UnityEngine;

public class RandomBattleMenu : BaseMenu
{
    public static void ShowGrid(IDictionary gridParameters)
    {
        RandomBattleGridLayer.gridParameters = gridParameters;

        if (!BaseLayer.IsDisplayed<RandomBattleGridLayer>())
        {
            BaseMenu.ShowWithLoader<RandomBattleMenu>(
                delegate()
                {
                    
                });
        }
        else
        {
            BaseLayer.Show<RandomBattleGridLayer>();
        }
    }

    /// <summary>
    /// Each load starts in the completion callback of the one before it, so the order is fixed.
    /// onFinishLoadResources runs only after the bundle callback fires; if any step never calls
    /// back, the menu never finishes preloading.
    /// </summary>
    protected override void OnResourcePreload(Action onFinishLoadResources)
    {
        BundleSprite.LoadAtlas("newui_icons", null, delegate
        {
            BundleSprite.LoadAtlas("newui_gold_digits", null, delegate
            {
                BundleSprite.LoadAtlas("newui_itemsicons_money", null, delegate
                {
                    BundleSprite.LoadAtlas("newui_titles", null, delegate
                    {
                        BundleSprite.LoadAtlas("newui_mapatlas", null, delegate
                        {
                            BundleManager.GetAssetBundleAsync("Environment_WheelAndChest", new OnFinishLoad(delegate
                            {
                                onFinishLoadResources();
                            }));
                        });
                    });
                });
            });
        });
    }

    protected override void OnShow()
    {
        BaseLayer.Show<RandomBattleGridLayer>();
    }
}
