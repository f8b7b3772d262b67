/*
 * Opens the tournament grid scene. ShowGrid stores the parameters statically for
 * TournamentGridLayer, unloads bundles, and shows this menu behind a loader with the
 * "Tournament_0" key.
 */
using System.Collections.Generic;
using System.Collections;

public class TournamentMenuNew : BaseMenu
{ 
    public static void ShowGrid(IDictionary gridParameters)
    {
        TournamentGridLayer.gridParameters = gridParameters;

        BundleManager.ForceUnloadAllBundlesForLow();

        TournamentMenuNew.AsyncShowWithLoader<TournamentMenuNew>("Tournament_0", delegate
        {
            CharacterAnimation.HideCharacters();
        });    
    }

    /// <summary>
    /// Preloading is a strict chain: the scene bundle first, then its lightmap bundle, then the
    /// scene prefab, and only then the finish callback.
    /// </summary>
    protected override void OnResourcePreload(System.Action onFinishLoadResources)
    {       
        BundleManager.GetAssetBundleAsync(
            SceneLoader.instance.sceneBundleName,
            new OnFinishLoad(() => {
                // The lightmap bundle name is built from the scene bundle name plus "_lightmaps_"
                // plus the lowercased quality text. For example, a quality printing as High gives
                // "<scene>_lightmaps_high".
                BundleManager.GetAssetBundleAsync(
                    SceneLoader.instance.sceneBundleName + "_lightmaps_" + MapWheelLightmapLoader.GetLighmapQuality().ToString().ToLower(),                     
                    new OnFinishLoad(() => {
                        SceneLoader.instance.LoadScenePrefab(delegate 
                        {
                            onFinishLoadResources.Invoke();
                        });
                    })
                );
            })
        );
    }

    protected override void OnShow()
    {
        BaseLayer.Show<TournamentGridLayer>();
    }
}
