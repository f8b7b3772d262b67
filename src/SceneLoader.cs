/*
 * Loads the level scene that matches the current quality level, with its baked lightmaps, and
 * publishes the scene and lights through static fields. Awake registers the instance, derives the
 * bundle name, instantiates the serialized scene for the quality level and sets main-light
 * shadows. LoadScenePrefab destroys that scene; its coroutine then loads lightmaps, then the
 * bundled scene, shows the map, unloads both bundles and finally invokes the stored callback.
 */
using System;
using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour
{
    /// <summary>
    /// Overwritten on every Awake, so the loader that awoke most recently is the one held here.
    /// </summary>
    public static SceneLoader instance;
    public static GameObject lightObject;
    public static GameObject[] secondaryLightObject;
    public static GameObject mainSceneObject = null;

    [SerializeField]
    public Light mainLight;    
    public Light[] secondaryLights;
    public GameObject lowQualityScene;
    public GameObject midQualityScene;   
    public GameObject highQualityScene;

    public string sceneBundleName = string.Empty;
    public string lowQualityScenePath;
    public string midQualityScenePath;
    public string highQualityScenePath;

    public bool isNeedLoadFromAssetBundle = false;

    private void Awake()
    {
        instance = this;
        sceneBundleName = string.Empty;

        // Cuts the high-quality path at "/Prefabs", lowercases it and turns slashes into
        // underscores: "Levels/Cave/Prefabs/cave_level" becomes "levels_cave". The name stays
        // empty when bundle loading is off or the path is empty.
        if (isNeedLoadFromAssetBundle && !string.IsNullOrEmpty(highQualityScenePath))
        {
            // Remove /Prefabs/cave_level.prefab
            sceneBundleName = highQualityScenePath.Remove(highQualityScenePath.IndexOf("/Prefabs"), highQualityScenePath.Length - highQualityScenePath.IndexOf("/Prefabs"));
            sceneBundleName = sceneBundleName.ToLower();
            sceneBundleName = sceneBundleName.Replace("/", "_");
        } 

        // Low and Middle both turn main-light shadows off, and any other level uses soft shadows;
        // a missing prefab or light is skipped.
        if (QualityManager.currentQualityLevel == QualityManager.QualityLevels.Low)
        {
            if (lowQualityScene != null)
                mainSceneObject = Instantiate(lowQualityScene) as GameObject;
            if (mainLight != null)
            {
                mainLight.shadows = LightShadows.None;
                lightObject = mainLight.gameObject;
            }
        }
        else if (QualityManager.currentQualityLevel == QualityManager.QualityLevels.Middle)
        {
            if (midQualityScene != null)
                mainSceneObject = Instantiate(midQualityScene) as GameObject;          
            if (mainLight != null)
            {
                mainLight.shadows = LightShadows.None;
                lightObject = mainLight.gameObject;
            }
        }
        else
        {
            if (highQualityScene != null)
                mainSceneObject = Instantiate(highQualityScene) as GameObject;          
            if (mainLight != null)
            {
                mainLight.shadows = LightShadows.Soft;
                lightObject = mainLight.gameObject;
            }            
        }
        if (secondaryLights != null)
        {
            secondaryLightObject = new GameObject[secondaryLights.Length];
            for (int i = 0; i < secondaryLights.Length; i++)
            {
                secondaryLightObject[i] = secondaryLights[i].gameObject;
            }
        }
    }
    
    public System.Action onFifnishLoadScene;
    public void LoadScenePrefab(Action onFifnishload)
    {
        onFifnishLoadScene = onFifnishload;
        // The old scene is destroyed immediately, so it is gone while the new one loads.
        if (mainSceneObject != null)
        {
            DestroyImmediate(mainSceneObject);
        }


        if (QualityManager.currentQualityLevel == QualityManager.QualityLevels.Low)
        {
            StartCoroutine(LoadCoroutine("Assets/Resources_assets/" + lowQualityScenePath + ".prefab"));
        }
        else if (QualityManager.currentQualityLevel == QualityManager.QualityLevels.Middle)
        {
            StartCoroutine(LoadCoroutine("Assets/Resources_assets/" + midQualityScenePath + ".prefab"));
        }
        else
        {
            StartCoroutine(LoadCoroutine("Assets/Resources_assets/" + highQualityScenePath + ".prefab"));
        }
    }
    public string[] lightmapTextures;
    public string[] lightmapTextures_high;
    public IEnumerator LoadCoroutine(string assetName)
    {
        // Lightmaps are assigned to LightmapSettings before the scene prefab is instantiated.
        yield return LoadLightmapsCoroutine();



        BundleManager.FreezeAssetBundle(sceneBundleName);
        // In the Windows or macOS editor the bundle load is skipped, so this coroutine creates no
        // scene object there.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
        {
            AssetBundle usedBundle = BundleManager.GetAssetBundle(sceneBundleName);
            AssetBundleRequest loadRequest = usedBundle.LoadAssetAsync(assetName);
            yield return loadRequest;
            mainSceneObject = Instantiate(loadRequest.asset) as GameObject;
        }
        BundleManager.UnFreezeAssetBundle(sceneBundleName);

        MapController.SetAngleByTitle(PlayerData.preferences.level);
        MapController.Show(true);

        // The lightmap bundle name adds the lowercased quality, e.g. "levels_cave_lightmaps_high";
        // both bundles are dropped once the scene exists.
        BundleManager.ForceUnloadAssetBundle(sceneBundleName);
        BundleManager.ForceUnloadAssetBundle(sceneBundleName + "_lightmaps_" + MapWheelLightmapLoader.GetLighmapQuality().ToString().ToLower());
        Resources.UnloadUnusedAssets();

        if (onFifnishLoadScene != null)
            onFifnishLoadScene();
    }

    public IEnumerator LoadLightmapsCoroutine()
    {
        string[] usedTextureArray = lightmapTextures;
        // High quality uses the high name list and any other quality uses the default list; a null
        // or empty list leaves LightmapSettings unchanged.
        if (MapWheelLightmapLoader.GetLighmapQuality() == MapLightmapSaver.LightmapQuality.High)
        {
            usedTextureArray = lightmapTextures_high;
        }

        if (usedTextureArray != null && usedTextureArray.Length > 0)
        {
            AssetBundle usedBundle = BundleManager.GetAssetBundle(sceneBundleName + "_lightmaps_" + MapWheelLightmapLoader.GetLighmapQuality().ToString().ToLower());

            LightmapData[] lightmapsData = new LightmapData[usedTextureArray.Length];
            for (int i = 0; i < usedTextureArray.Length; i++)
            {
                lightmapsData[i] = new LightmapData();
                // An empty name still gets a LightmapData without a texture, so the slots keep the
                // list's indices.
                if (!string.IsNullOrEmpty(usedTextureArray[i]))
                {
                    // Replaces the seventh character with a slash to rebuild the folder, e.g.
                    // "levels_cave" becomes "levels/cave", giving
                    // "Assets/Resources_assets/levels/cave_lightmaps/high/<name>.exr"; the name
                    // needs more than six characters.
                    string changedName = sceneBundleName.Remove(6, 1);
                    changedName = changedName.Insert(6, "/");

                    string textureName = ("Assets/Resources_assets/" + changedName + "_lightmaps/" + MapWheelLightmapLoader.GetLighmapQuality().ToString().ToLower() + "/" + usedTextureArray[i]) + ".exr";
                    AssetBundleRequest loadRequest = usedBundle.LoadAssetAsync<Texture2D>(textureName);
                    yield return loadRequest;

                    lightmapsData[i].lightmapFar = loadRequest.asset as Texture2D;
                }
            }
            LightmapSettings.lightmaps = lightmapsData;
        }
    }
}
