/*
 * Opens the tournament grid. ShowGrid stores the grid parameters first, then either loads the
 * whole menu asynchronously, after unloading bundles, or re-shows the grid layer already on
 * screen. OnResourcePreload loads the scene bundle, then its lightmap bundle, then the scene
 * prefab, each after the previous finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class GuardianMenu : BaseMenu 
{
    public static void ShowGrid(IDictionary gridParameters)
    {
        GuardianGridLayer.gridParameters = gridParameters;
        if (!BaseLayer.IsDisplayed<GuardianGridLayer>())
        {
            BundleManager.ForceUnloadAllBundlesForLow();
            AsyncShowWithLoader<GuardianMenu>("Tournament_1", () =>
            {
                CharacterAnimation.HideCharacters();
            });
        }
        else
        {
            DisconnectDialogLayer.HideIfExist();
            BaseLayer.Show<GuardianGridLayer>();
        }
    }
    
    protected override void OnResourcePreload(Action onFinishLoadResources)
    {
        BundleManager.GetAssetBundleAsync(SceneLoader.instance.sceneBundleName, new OnFinishLoad(() =>
        {
            // The lightmap bundle name adds the lowercased quality name, for example
            // "_lightmaps_high" for a quality named High.
            BundleManager.GetAssetBundleAsync(SceneLoader.instance.sceneBundleName + "_lightmaps_" + MapWheelLightmapLoader.GetLighmapQuality().ToString().ToLower(), new OnFinishLoad(() =>
            {
                SceneLoader.instance.LoadScenePrefab(() =>
                {
                    onFinishLoadResources();
                });
            }));
        }));
    }
    
	protected override void OnShow()
	{
        BaseLayer.Show<GuardianGridLayer>();
	}
}
