/*
 * Keeps a local cache of asset bundles in line with a per-platform manifest, and serves bundles
 * and sprites from that cache. ReadAssetBundleManifest must run first, filling
 * bundleRowsInManifest with the quality variants for this device. CheckAssetBundles then queues
 * missing or wrong-sized files, and DownloadAndCache copies what it can from recent older version
 * folders, downloads the rest and deletes the old folders. At runtime bundles live in
 * loadedBundles, loaded synchronously or through a one-at-a-time async queue, and stay alive on a
 * ten-second timer unless frozen. Sprite loaders fill the BundleSprite atlas tables and then top
 * up an atlas with any sprites it still lacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// All state is static, so every caller shares one cache; the component instance exists only to run
/// coroutines and the per-frame progress smoothing in Update.
/// </summary>
public class BundleManager : MonoBehaviour
{

    /// <summary>
    /// Names both the local cache folder and a server path segment, so bundles for different
    /// versions never share a folder; the four lower numbers are searched for reusable files.
    /// </summary>
    public static int clientAssetBundlesVersion = 55;

    /// <summary>
    /// Keys are lower-case names already resolved to their .low or .hd variant; an entry can exist
    /// before its bundle is loaded while an async load is pending.
    /// </summary>
    public static Dictionary<string, BundleData> loadedBundles = new Dictionary<string, BundleData>();

    /// <summary>
    /// Holds only rows that suit this device: low-RAM devices drop .hd rows and others drop .low
    /// rows.
    /// </summary>
    public static List<BundleRow> bundleRowsInManifest = new List<BundleRow>();
    /// <summary>
    /// Appended to by CheckAssetBundles and walked in order by DownloadAndCache.
    /// </summary>
    public static List<BundleRow> bundlesForDownload = new List<BundleRow>();
    /// <summary>
    /// Total bytes of the queued bundles, used as the denominator for every progress fraction.
    /// </summary>
    public static long size_to_download = 0;
    public static long size_downloaded = 0;

    /// <summary>
    /// The overall progress fractions at the start and end of the bundle now being downloaded;
    /// Update interpolates between them using the request's own progress.
    /// </summary>
    public static float startProgress = 0;
    public static float endProgress = 0;

    /// <summary>
    /// Optional hook run after the manifest is read, letting a caller reorder bundleRowsInManifest
    /// before it is checked.
    /// </summary>
    public static System.Action changeLoadOrder = null;

    /// <summary>
    /// Raised with a bundle name whenever that bundle is found valid on disk, copied from an older
    /// folder or written after download.
    /// </summary>
    public static System.Action<string> bundleLoaded = null;

    public static BundleLoadingProgress currentBundleLoadingDelegate;
    public static DownloadProcessResult onFinishDownloadProcess = null;
    /// <summary>
    /// The current request, read by Update through GetRealProgress; it is null between downloads,
    /// which stops the smoothing.
    /// </summary>
    public static WWW download = null;
    public static bool isBundleLoadingNow = false;

    public delegate void ConnectionProblem(bool isProblemExist);
    /// <summary>
    /// Raised with true on the first failed download and with false on the next success, never
    /// repeatedly for the same state.
    /// </summary>
    public static ConnectionProblem onConncetionProblem = null;

    public static bool isAppUpdated = false;
    public static bool isDiskFull = false;
    /// <summary>
    /// Stops a second disk-full alert from being queued while one is open.
    /// </summary>
    static bool isDiskFullAlertShowed = false;
    static string diskIsFullLocalizedMessage = string.Empty;
    /// <summary>
    /// Selects which quality variant of each bundle is used and makes unloading and garbage
    /// collection more aggressive.
    /// </summary>
    public static bool isLowRamDevice = false;

    public static bool isConnectionProblem = false;
    public static bool isWeb = false;
    public static bool isWebNotEditor = false;
    public static bool isWebGL = false;

    /// <summary>
    /// Set only at the end of a completed DownloadAndCache; it stays false if the run stops on a
    /// full disk.
    /// </summary>
    public static bool isBundleSystemInitialized = false;

    /// <summary>
    /// Names waiting for AsyncLoadBundle; the head is the one loading, and the coroutine started
    /// for each finished load takes the new head.
    /// </summary>
    public static List<string> loadingQueue = new List<string>();
    /// <summary>
    /// While true, UpdateBundlesLiveTime ages nothing, so bundles cannot be removed mid-load.
    /// </summary>
    public static bool isNeedLockUnloadProcess = false;
    public static string currentLoadingBundleName = string.Empty;
    /// <summary>
    /// Counts unloads since the last Resources.UnloadUnusedAssets call.
    /// </summary>
    public static int unloadedCount = 0;

    /// <summary>
    /// Seconds over which the displayed bar eases from 0.10 to 0.5 while the real progress is still
    /// below half.
    /// </summary>
    private float fake_half_load_time = 30f;

    private float fake_progress = 0.10f;
    public static bool is_fake_progress = true;
    private float fake_progress_timer = 0.0f;
    private float real_progress = 0.0f;
    /// <summary>
    /// The value the first smoothing phase aimed at (0.5), reused as the start of the second phase.
    /// </summary>
    private float real_moment = 0.0f;

    private static BundleManager instance = null;
    
    /// <summary>
    /// Lazily finds an existing BundleManager in the scene or creates one on a new GameObject that
    /// survives scene loads, so StartCoroutine always has a host.
    /// </summary>
    public static BundleManager Instance
    {
        get
        {
            if (instance == null)
            {
                BundleManager bm = FindObjectOfType<BundleManager>();
                if (bm == null)
                {
                    GameObject go = new GameObject("BundleManager");
                    instance = go.AddComponent<BundleManager>();
                    DontDestroyOnLoad(go);
                }
                else
                    instance = bm;
            }
            return instance;
        }
    }

    /// <summary>
    /// Returns false if the manifest text asset is missing or any line fails to parse; the list is
    /// cleared first, so a failure can leave it partly filled.
    /// </summary>
    public static bool ReadAssetBundleManifest()
    {
        bundleRowsInManifest.Clear();
        try
        {
            // GetPlatformName always returns "Android", so the asset path is always
            // PluginParams/AssetBundleManifestAndroid.
            TextAsset t = Resources.Load("PluginParams/AssetBundleManifest" + GetPlatformName(), typeof(TextAsset)) as TextAsset;
            byte[] b = t.bytes;

            Stream s = new MemoryStream(b);
            StreamReader sr = new StreamReader(s);

            // Each line becomes one BundleRow in the "name size version hash" format.
            while (!sr.EndOfStream)
            {
                BundleRow nr = new BundleRow(sr.ReadLine());

                if (isLowRamDevice)
                {
                    if (!nr.bundleName.EndsWith(".hd"))
                        bundleRowsInManifest.Add(nr);
                }
                else
                {
                    if (!nr.bundleName.EndsWith(".low"))
                        bundleRowsInManifest.Add(nr);
                }

            }
            // Only the MemoryStream is disposed explicitly; the reader wraps the same stream.
            s.Dispose();

            if (changeLoadOrder != null)
                changeLoadOrder();

            return true;
        }
        catch (System.Exception e)
        {
            Debug.Log("Error when read AssetBundleManifest: " + e.Message);
            Debug.Log(e.Message);
            return false;
        }
    }

    /// <summary>
    /// Returns true only when every manifest bundle exists in the current version folder with
    /// exactly the manifest size; the size is the only check, and the hash is not compared.
    /// </summary>
    public static bool CheckAssetBundles()
    {
        isDiskFull = false;
        bool result = true;

        // On web builds nothing is cached locally, so nothing is queued and the method reports
        // false.
        if (isWeb)
            return false;

        for (int i = 0; i < bundleRowsInManifest.Count; i++)
        {
            string currentPath = GetDevicePath() + "/" + clientAssetBundlesVersion.ToString() + "/" + bundleRowsInManifest[i].bundleName;
            // A missing file is queued and its bytes are added to size_to_download.
            if (!IsFileExist(currentPath))
            {
                result = false;
                size_to_download += bundleRowsInManifest[i].bundleSyzeInBytes;
                bundlesForDownload.Add(bundleRowsInManifest[i]);
            }
            else
            {
                // A present file with a different length is treated as stale and queued again,
                // just like a missing one.
                if (GetFileLength( currentPath) != bundleRowsInManifest[i].bundleSyzeInBytes)
                {
                    isAppUpdated = true;
                    result = false;
                    size_to_download += bundleRowsInManifest[i].bundleSyzeInBytes;
                    bundlesForDownload.Add(bundleRowsInManifest[i]);
                }
                else
                {
					isAppUpdated = true;
					if (bundleLoaded != null)
                        bundleLoaded(bundleRowsInManifest[i].bundleName);
                }

            }
         
        }

        return result;
    }
    
    /// <summary>
    /// Coroutine that fills the current version folder with every queued bundle. It raises
    /// onFinishDownloadProcess(true) only if it reaches the end, and it stops early on a full disk.
    /// </summary>
    public static IEnumerator DownloadAndCache()
    {
        // Keeps the device awake for the download.
        BaseFunctions.AcquireWakeLock();
        // The folder is flagged no-backup so cached bundles are not included in device backups.
        string destinationDirectory = GetDevicePath() + "/" + clientAssetBundlesVersion.ToString();
        if (!Directory.Exists(destinationDirectory))
        {
            CreateDirectory(destinationDirectory);
            BaseFunctions.SetNoBackupFlagToFile(destinationDirectory);
        }

        size_downloaded = 0;

        if (isAppUpdated)
            GoogleAnalytics.StartTimingEvent("bundles", "update");
        else
            GoogleAnalytics.StartTimingEvent("bundles", "download");

        // Resets the bar to zero before any copies or downloads report progress.
        UpdateProgressBar(0);

        for (int i = 0; i < bundlesForDownload.Count; i++)
        {
            string destinationFileName = destinationDirectory + "/" + bundlesForDownload[i].bundleName;

            bool isFinded = false;

            // With version 55 this checks folders 54, 53, 52 and 51, newest first, and uses the
            // first file whose length matches the manifest.
            for (int j = clientAssetBundlesVersion - 1; j > clientAssetBundlesVersion - 5; j--)
            {
                string sourceDirectory = GetDevicePath() + "/" + j.ToString();
                string sourceFileName = sourceDirectory + "/" + bundlesForDownload[i].bundleName;
                if (IsDirectoryExist(sourceDirectory))
                {

                    if (IsFileExist(sourceFileName))
                    {
                        if (GetFileLength(sourceFileName) == bundlesForDownload[i].bundleSyzeInBytes)
                        {
                            isAppUpdated = true;
                            // Copying must happen before DeleteUnusedAssetBundleFolder at the end
                            // of the loop removes these older folders.
                            File.Copy(sourceFileName, destinationFileName, true);

                            size_downloaded += bundlesForDownload[i].bundleSyzeInBytes;
                            // A copied bundle moves the bar straight away. For example, 300 of
                            // 1000 bytes done gives 0.3.
                            UpdateProgressBar((float)size_downloaded / (float)size_to_download);
                            if (bundleLoaded != null)
                                bundleLoaded(bundlesForDownload[i].bundleName);

                            isFinded = true;
                            break;
                        }
                    }

                }
            }

            // A bundle found in an older folder skips the network entirely.
            if (isFinded)
                continue;

            isBundleLoadingNow = true;
            // For example, with 1000 bytes total, 400 already done and a 200-byte bundle, Update
            // will ease the bar between 0.4 and 0.6.
            startProgress = (float)size_downloaded / (float)size_to_download;
            endProgress = (float)(size_downloaded + bundlesForDownload[i].bundleSyzeInBytes) / (float)size_to_download;

            Debug.Log("LOAD " + GetServerLink() + bundlesForDownload[i].bundleName);
            download = new WWW(GetServerLink() + bundlesForDownload[i].bundleName);
            // Yields one frame at a time and also leaves the loop as soon as the request reports
            // an error.
            while (!download.isDone && string.IsNullOrEmpty(download.error))
            {
                yield return null;
            }

            isBundleLoadingNow = false;

            // An empty body counts as a failure as well as an error string.
            if (download.error != null || download.bytes.Length == 0)
            {
                Debug.Log("Load error " + download.error + "; link: " + bundlesForDownload[i].bundleName);
                if (!isConnectionProblem)
                {
                    isConnectionProblem = true;
                    if (onConncetionProblem != null)
                        onConncetionProblem(isConnectionProblem);
                }

                download.Dispose();
                download = null;
                // Stepping i back makes the next pass retry this same bundle, so the loop keeps
                // retrying until it succeeds.
                i--;
                continue;
            }

            // The first successful download after a failure clears the connection-problem state
            // and notifies listeners.
            if (isConnectionProblem)
            {
                isConnectionProblem = false;
                if (onConncetionProblem != null)
                    onConncetionProblem(isConnectionProblem);
            }
                

            byte[] b = download.bytes;

            bool isWriteFailed = false;
            try
            {
                using (FileStream file = new FileStream(destinationFileName, FileMode.Create))
                {
                BinaryWriter binary = new BinaryWriter(file);
                binary.Write(b);
                binary.Close();
                file.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                // Any write exception goes to CheckIsDiskFull, which sets isDiskFull only for the
                // two disk-full error codes.
                CheckIsDiskFull(ex);
                isWriteFailed = true;
                Debug.Log("Write error " + ex.Message + "; file: " + bundlesForDownload[i].bundleName);
                try
                {
                    if (File.Exists(destinationFileName))
                        File.Delete(destinationFileName);
                }
                catch (System.Exception)
                {
                }
            }


            
            b = null;
            download.Dispose();
            download = null;

            if (isDiskFull)
            {
                Debug.LogError("Disk is Full!");

                // The alert's only action quits the application.
                if (!isDiskFullAlertShowed)
                {
                    isDiskFullAlertShowed = true;
                    BaseFunctions.ShowAlert("Sword vs Sword", diskIsFullLocalizedMessage, "OK", delegate (BaseFunctions.DialogResult res) {
                        isDiskFullAlertShowed = false;
                        Application.Quit();
                    });
                }

                // Ending here leaves isBundleSystemInitialized false and never raises
                // onFinishDownloadProcess.
                yield break;
            }

            if (isWriteFailed)
            {
                i--;
                continue;
            }

            // A downloaded bundle's bytes are counted only after it is written, whereas a copied
            // bundle is counted when it is copied.
            size_downloaded += bundlesForDownload[i].bundleSyzeInBytes;
            if (bundleLoaded != null)
                bundleLoaded(bundlesForDownload[i].bundleName);
        }

        // Every lower-numbered version folder is removed, including ones that held reused files.
        DeleteUnusedAssetBundleFolder();

        if (isAppUpdated)
            GoogleAnalytics.EndTimingEvent("bundles", "update", string.Empty);
        else
            GoogleAnalytics.EndTimingEvent("bundles", "download", string.Empty);



        isBundleSystemInitialized = true;
        if (onFinishDownloadProcess != null)
            onFinishDownloadProcess(true);
    }

	/// <summary>
	/// Forwards a 0..1 fraction to the current listener, if any.
	/// </summary>
	public static void UpdateProgressBar(float newValue){
		if (currentBundleLoadingDelegate != null)
			currentBundleLoadingDelegate (newValue);
	}

    public enum BuildPlatforms
    {
        Android = 0,
        iOS = 1,
        WEB = 2,
        WebGL = 3,
        Standalone = 4,
        WSA = 5,
        WP8 = 6
    }

    public static string GetPlatformName()
    {        
        return BundleManager.BuildPlatforms.Android.ToString();
    }
    
    public static bool IsDirectoryExist(string directoryPath)
    {
        if (isWeb)
            return false;
        return Directory.Exists(directoryPath);
    }

    /// <summary>
    /// On iOS the persistent path's "/Documents" is replaced by "/Library/Application
    /// Support/Caches", so ".../Documents" becomes ".../Library/Application Support/Caches".
    /// </summary>
    public static string GetDevicePath()
    {

        
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return Application.persistentDataPath.Replace("/Documents", string.Empty) + "/Library/Application Support/Caches";
        
        return Application.persistentDataPath;
    }
    
    public static bool IsFileExist(string filePath)
    {
        if (isWeb)
            return false;
        return File.Exists(filePath);
    }

    /// <summary>
    /// Builds the base URL plus platform and version segments, ending in "Android/55/"; debug
    /// builds switch only the base.
    /// </summary>
    public static string GetServerLink()
    {
        string asset_link = @"https://cdn.example/SwordVsSwordBundles/";
        if (PluginParameters.pluginParameters.isDebugBuild)
        {
			asset_link = @"https://debug.example/SwordVsSwordBundles/";
        }
        string bundles_server = System.Environment.GetEnvironmentVariable("GAME_BUNDLES_URL");
        if (!string.IsNullOrEmpty(bundles_server))
            asset_link = bundles_server;

        asset_link += GetPlatformName() + "/";

        asset_link += clientAssetBundlesVersion.ToString() + "/";
        return asset_link;
    }

    /// <summary>
    /// With version 55 this probes folders 54 down to 1 and deletes each one that exists, along
    /// with its contents.
    /// </summary>
    public static void DeleteUnusedAssetBundleFolder()
    {
        for (int i = clientAssetBundlesVersion - 1; i > 0; i--)
        {
            if (IsDirectoryExist(GetDevicePath() + "/" + i.ToString()))
                Directory.Delete(GetDevicePath() + "/" + i.ToString(), true);
        }
    }


    /// <summary>
    /// Loads a bundle synchronously by reading the whole file into memory, or returns the cached
    /// one and restarts its ten-second unload timer.
    /// </summary>
    public static AssetBundle GetAssetBundle(string bundleName)
    {
		bundleName = bundleName.ToLower();

        // For example, "icons" becomes "icons.low" on a low-RAM device if the manifest lists that
        // row; otherwise the name is unchanged.
        bundleName = GetBundleNameByDeviceRam(bundleName);

        // A pending async entry (isLoaded false) does not count, so the file is read here.
        if (loadedBundles.ContainsKey(bundleName) && loadedBundles[bundleName].isLoaded == true)
        {
            loadedBundles[bundleName].timeToUnload = 10.0f;
            
            return loadedBundles[bundleName].loadedBundle;
        }

        AssetBundle ab = null;
        string bundlePath = GetDevicePath() + "/" + clientAssetBundlesVersion.ToString() + "/" + bundleName;

        byte[] b = File.ReadAllBytes( bundlePath);
        ab = AssetBundle.LoadFromMemory( b);
        b = null;

        // A new entry is added only when the name is absent or mapped to null.
        if (!loadedBundles.ContainsKey(bundleName))
        {
            
            BundleData d = new BundleData();
            d.loadedBundle = ab;
            d.isLoaded = true;
            d.timeToUnload = 10.0f;
            loadedBundles.Add(bundleName, d);
        }
        else
        {
            if (loadedBundles[bundleName] == null)
            {
                loadedBundles[bundleName] = new BundleData();
                loadedBundles[bundleName].loadedBundle = ab;
                loadedBundles[bundleName].isLoaded = true;
                loadedBundles[bundleName].timeToUnload = 10.0f;
            }
            else if (ab != null)
            {
                loadedBundles[bundleName].loadedBundle = ab;
                loadedBundles[bundleName].isLoaded = true;
                loadedBundles[bundleName].timeToUnload = 10.0f;
            }
        }

        // Low-RAM devices collect straight away to release the byte array just read.
        if (isLowRamDevice)
            System.GC.Collect();

        return ab;
    }

    /// <summary>
    /// Invokes onLoadDelegate at once if the bundle is loaded; otherwise subscribes it to the
    /// entry's finishLoadEvent. Only a brand-new name is queued.
    /// </summary>
    public static void GetAssetBundleAsync(string bundleName, OnFinishLoad onLoadDelegate)
    {
		bundleName = bundleName.ToLower();

        bundleName = GetBundleNameByDeviceRam(bundleName);

        if (loadedBundles.ContainsKey(bundleName))
        {
            if (loadedBundles[bundleName].isLoaded == true)
            {
                loadedBundles[bundleName].timeToUnload = 10.0f;
                onLoadDelegate();
                return;
            }
            else
            {
                // A name already pending only gains another subscriber and is not queued again.
                loadedBundles[bundleName].finishLoadEvent += onLoadDelegate;
            }
        }
        else
        {
            BundleData bd = new BundleData();
            bd.isLoaded = false;
            bd.finishLoadEvent += onLoadDelegate;
            loadedBundles.Add(bundleName, bd);

            loadingQueue.Add(bundleName);
            // A coroutine starts only when the queue goes from empty to one entry; later names
            // wait for AsyncLoadBundle to start the next one.
            if (loadingQueue.Count == 1)
                Instance.StartCoroutine(AsyncLoadBundle(bundleName));
        }
    }

	/// <summary>
	/// Expects loadedBundles to already hold an entry for the resolved name, as GetAssetBundleAsync
	/// creates one before queuing; after loading it starts the queue's next head or releases the
	/// unload lock.
	/// </summary>
	public static IEnumerator AsyncLoadBundle( string bundleName)
	{
		bundleName = bundleName.ToLower();
        bundleName = GetBundleNameByDeviceRam(bundleName);

		// A second start for the name already loading ends here, so each name is loaded once at a
		// time.
		if (isBundleLoadingNow && bundleName == currentLoadingBundleName) {
			yield break;
		}
		// Freezes all unload timers until the queue empties.
		isNeedLockUnloadProcess = true;
		isBundleLoadingNow = true;

		currentLoadingBundleName = bundleName;
		AssetBundle ab;
		if (isWebNotEditor) {
            WWW newDownload = null;
            // Non-WebGL web builds use the download cache keyed by the manifest's bundle version,
            // where 0 means the name is not in the manifest; WebGL always downloads.
            if (!isWebGL)
                newDownload = WWW.LoadFromCacheOrDownload (GetServerLink () + bundleName,
                    GetBundleVersion(bundleName));
            else
                newDownload = new WWW (GetServerLink () + bundleName);
            
            download = newDownload;

            while (!newDownload.isDone && string.IsNullOrEmpty (newDownload.error)) {
				yield return null;
			}

			ab = newDownload.assetBundle;
		} 
		else {
			string path = GetDevicePath() + "/" + clientAssetBundlesVersion.ToString() + "/" + bundleName;
            // In the Windows and macOS editors the path is redirected to local build output
            // folders instead of the cache folder.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (isWebGL)
                    path = Application.dataPath.Replace("/", "\\") + "\\AssetBundles\\WebGL\\" + clientAssetBundlesVersion.ToString() + "\\" + bundleName;
                else
                    path = Application.persistentDataPath.Replace("/", "\\") + "\\" + clientAssetBundlesVersion.ToString() + "\\" + bundleName;

            }
            if (Application.platform == RuntimePlatform.OSXEditor && isWebGL)
            {
                path = Application.dataPath + "/AssetBundles/WebGL/" + clientAssetBundlesVersion.ToString() + "/" + bundleName;
            }
			// An entry already loaded by a synchronous GetAssetBundle call is reused instead of
			// being loaded a second time.
			if (!loadedBundles [bundleName].isLoaded) {
				AssetBundleCreateRequest newBundle = AssetBundle.LoadFromFileAsync (path);
				yield return newBundle;
				ab = newBundle.assetBundle;
			} else {
				ab = loadedBundles [bundleName].loadedBundle;
			}
		}


		isBundleLoadingNow = false;


        // Marking the entry loaded before it is removed from the queue and before RaiseEvent runs
        // means subscribers see IsBundleAlreadyLoaded as true.
        loadedBundles[bundleName].isLoaded = true;
        loadedBundles[bundleName].loadedBundle = ab;
        loadedBundles[bundleName].timeToUnload = 10.0f;

        // Web builds freeze every bundle they load, so its timer never expires unless
        // UnFreezeAssetBundle is called.
        if (isWeb)
            FreezeAssetBundle(bundleName);
        
        loadingQueue.Remove(bundleName);
        currentLoadingBundleName = string.Empty;

        loadedBundles[bundleName].RaiseEvent();

        // The next name is started only after this one is fully registered, which keeps loads one
        // at a time.
        if (loadingQueue.Count > 0)
        {
			Instance.StartCoroutine(AsyncLoadBundle(loadingQueue[0]));
        }
        else
        {
            isNeedLockUnloadProcess = false;
        }
      
    }

    /// <summary>
    /// Linear search of the manifest; returns 0 when the name is not found.
    /// </summary>
    public static int GetBundleVersion(string bundleName)
    {
        for (int i = 0; i < bundleRowsInManifest.Count; i++)
        {
            if (bundleRowsInManifest[i].bundleName == bundleName)
                return bundleRowsInManifest[i].bundleVersion;
        }
        return 0;
    }

    /// <summary>
    /// Removes a delegate that is waiting on a pending load, so it is not called later.
    /// </summary>
    public static void ReleaseEvent(string bundleName, OnFinishLoad onLoadDelegate)
    {
		bundleName = bundleName.ToLower();
        bundleName = GetBundleNameByDeviceRam(bundleName);

        if ( loadedBundles.ContainsKey(bundleName) )
            loadedBundles[bundleName].finishLoadEvent -= onLoadDelegate;
    }


    /// <summary>
    /// True only for a finished load; a pending entry returns false.
    /// </summary>
    public static bool IsBundleAlreadyLoaded(string bundleName)
    {
        bundleName = bundleName.ToLower();
        bundleName = GetBundleNameByDeviceRam(bundleName);

        if ( loadedBundles.ContainsKey(bundleName) && loadedBundles[bundleName].isLoaded == true)
            return true;

        return false;
    }

    /// <summary>
    /// Each freeze stops aging and blocks ForceUnloadAssetBundle until a matching
    /// UnFreezeAssetBundle; nested freezes add up.
    /// </summary>
    public static void FreezeAssetBundle(string bundleName)
    {
        bundleName = GetBundleNameByDeviceRam(bundleName);

        if (!loadedBundles.ContainsKey(bundleName))
            return;

        // Restarting the timer gives a full ten seconds once the count drops back to zero.
        loadedBundles[bundleName].freezeCount++;
        loadedBundles[bundleName].timeToUnload = 10.0f;
    }

    public static void UnFreezeAssetBundle(string bundleName)
    {
        bundleName = GetBundleNameByDeviceRam(bundleName);

        if (!loadedBundles.ContainsKey(bundleName))
            return;

        // The count never goes below zero, so extra unfreezes have no effect.
        if (loadedBundles[bundleName].freezeCount > 0)
        {
            loadedBundles[bundleName].freezeCount--;
        }
    }

    /// <summary>
    /// Unloads at once, ignoring the timer, but only a loaded, unfrozen entry; Unload(false) keeps
    /// assets already taken from the bundle alive.
    /// </summary>
    public static void ForceUnloadAssetBundle(string bundleName)
    {
        bundleName = GetBundleNameByDeviceRam(bundleName);
        
        if (!loadedBundles.ContainsKey(bundleName))
            return;
        
        if(loadedBundles[bundleName].loadedBundle != null && loadedBundles[bundleName].freezeCount == 0)
        {
            loadedBundles[bundleName].loadedBundle.Unload(false);
            loadedBundles.Remove(bundleName);
            unloadedCount++;
        }
    }

    /// <summary>
    /// On low-RAM devices only, drops every loaded, unfrozen bundle and then frees unused assets.
    /// </summary>
    public static void ForceUnloadAllBundlesForLow()
    {
        if (isLowRamDevice)
        {
            // Keys are copied to an array because ForceUnloadAssetBundle removes dictionary
            // entries during the loop.
            string[] keys = new string[loadedBundles.Keys.Count];
            loadedBundles.Keys.CopyTo(keys, 0);

            // The bundle's own name is used as the key to unload.
            for (int i = 0; i < keys.Length; i++)
                if ( loadedBundles[keys[i]].isLoaded && loadedBundles[keys[i]].freezeCount == 0 && loadedBundles[keys[i]].loadedBundle != null)
                    ForceUnloadAssetBundle(loadedBundles[keys[i]].loadedBundle.name);

            Resources.UnloadUnusedAssets();
            unloadedCount = 0;
        }
    }

    /// <summary>
    /// Ages each loaded, unfrozen entry by Time.deltaTime, so a bundle untouched for about ten
    /// seconds of frames is unloaded and removed.
    /// </summary>
    public static void UpdateBundlesLiveTime()
    {
        if ( isNeedLockUnloadProcess)
            return;

        // A key snapshot lets entries be removed inside the loop.
        string[] keys = new string[loadedBundles.Keys.Count];
        loadedBundles.Keys.CopyTo(keys, 0);

        for (int i = 0; i < keys.Length; i++)
        {
            if ( loadedBundles[keys[i]].isLoaded && loadedBundles[keys[i]].freezeCount == 0 )
            {
                loadedBundles[keys[i]].timeToUnload -= Time.deltaTime;
                if (loadedBundles[keys[i]].timeToUnload <= 0)
                {
                    if (loadedBundles[keys[i]].loadedBundle != null)
                    {
                        loadedBundles[keys[i]].loadedBundle.Unload(false);
                    }

                    loadedBundles.Remove(keys[i]);
                    unloadedCount++;
                }
            }
        }

        // Calls Resources.UnloadUnusedAssets after more than 10 unloads, or more than 3 on low-RAM
        // devices, then resets the count.
        if (unloadedCount > 10 || (isLowRamDevice && unloadedCount >3))
        {
            Resources.UnloadUnusedAssets();
            unloadedCount = 0;
        }
    }

    /// <summary>
    /// Loads the named sprites, or every sprite when assetsNames is null or empty, into
    /// BundleSprite's atlas for bundle_name. It runs only for a loaded bundle and does nothing
    /// otherwise.
    /// </summary>
    public IEnumerator SpritesFromAssetAsync(string bundle_name, string[] assetsNames, System.Action act)
    {
        string changedBundleName = GetBundleNameByDeviceRam(bundle_name);

        if (loadedBundles.ContainsKey(changedBundleName) == true &&
                loadedBundles[changedBundleName].isLoaded == true)
        {
            // Freezing keeps the bundle from being unloaded between the yields below.
            isLoadingInProcess = true;
            FreezeAssetBundle(bundle_name);
            string[] assetNames = loadedBundles[changedBundleName].loadedBundle.GetAllAssetNames();
            for (int i = 0; i < assetNames.Length; i++)
            {
                int lastindex = assetNames[i].LastIndexOf("/");
                // Strips the folder path and the last four characters, so "assets/ui/icon.png"
                // becomes "icon".
                assetNames[i] = assetNames[i].Substring(lastindex + 1, assetNames[i].Length - 4 - lastindex - 1);
            }

            if (assetsNames == null || (assetsNames != null && assetsNames.Length == 0))
            {
                assetsNames = assetNames;
            }

            for (int j = 0; j < assetsNames.Length; j++)
            {
                // Null slots are skipped, which lets CheckAtlasFill pass a partly filled array, as
                // are names already in this atlas.
                if (assetsNames[j] == null ||
                        (BundleSprite.spriteNamesInAtlases.ContainsKey(bundle_name) &&
                        BundleSprite.spriteNamesInAtlases[bundle_name].ContainsKey(assetsNames[j]))
                    )
                    continue;

                AssetBundleRequest assetRequest = loadedBundles[changedBundleName].loadedBundle.LoadAssetAsync<Sprite>(assetsNames[j]);
                yield return assetRequest;
                if (assetRequest.asset == null)
                {
                    Debug.Log("FAILED GET " + assetsNames[j]);
                    continue;
                }

                // A failed request was skipped above, so currentSprite is not null here.
                Sprite currentSprite = assetRequest.asset as Sprite;

                // The sprite list and the name-to-index table for an atlas are always created
                // together.
                if (!BundleSprite.IsAtlasLoaded(bundle_name))
                {
                    BundleSprite.loadedAtlases[bundle_name] = new List<Sprite>();
                    BundleSprite.spriteNamesInAtlases[bundle_name] = new Dictionary<string, int>();
                }

                string nowName = currentSprite.name;

                if (BundleSprite.spriteNamesInAtlases[bundle_name].ContainsKey(nowName) == false)
                {
                    BundleSprite.loadedAtlases[bundle_name].Add(currentSprite);
                    // The stored value is the sprite's index in the atlas list, taken before the
                    // sprite is added.
                    BundleSprite.spriteNamesInAtlases[bundle_name].Add(nowName, BundleSprite.spriteNamesInAtlases[bundle_name].Count);
                }
            }

            // act runs before CheckAtlasFill; when called from CheckAtlasFill, this marks the
            // atlas full first, so the nested check returns at once.
            UnFreezeAssetBundle(bundle_name);
            act();
            isLoadingInProcess = false;

            CheckAtlasFill(bundle_name);
        }
    }

    /// <summary>
    /// Loads one sprite by lower-cased name and passes it to act, null if no sprite matches, then
    /// checks whether the atlas needs topping up.
    /// </summary>
    public IEnumerator SpriteFromAssetAsync(string bundle_name, string asset_name, System.Action<Sprite> act)
    {
        string changedBundleName = GetBundleNameByDeviceRam(bundle_name.ToLower());

        if (loadedBundles.ContainsKey(changedBundleName) == true &&
            loadedBundles[changedBundleName].isLoaded == true)
        {
            FreezeAssetBundle(bundle_name);

            AssetBundleRequest assetRequest = loadedBundles[changedBundleName].loadedBundle.LoadAssetAsync<Sprite>(asset_name.ToLower());
            yield return assetRequest;

            act(assetRequest.asset as Sprite);

            UnFreezeAssetBundle(bundle_name);

            CheckAtlasFill(bundle_name);
        }
    }

    /// <summary>
    /// Calls act once per requested name, with every asset that request returned.
    /// </summary>
    public IEnumerator SpritesBundleFromAssetAsync(string bundle_name, string[] assetsNames, System.Action<UnityEngine.Object[]> act)
    {
        string changedBundleName = GetBundleNameByDeviceRam(bundle_name.ToLower());

        if (loadedBundles.ContainsKey(changedBundleName) == true &&
            loadedBundles[changedBundleName].isLoaded == true)
        {
            FreezeAssetBundle(bundle_name);

            for (int i = 0; i < assetsNames.Length; i++)
            {
                AssetBundleRequest assetRequest = loadedBundles[changedBundleName].loadedBundle.LoadAssetAsync<Sprite>(assetsNames[i].ToLower());
                yield return assetRequest;

                act(assetRequest.allAssets);
            }

            UnFreezeAssetBundle(bundle_name);

            CheckAtlasFill(bundle_name);
        }
    }

    /// <summary>
    /// Smooths the displayed download progress while a network download is running; copies from
    /// older folders update the bar directly instead.
    /// </summary>
    private void Update()
    {
        if ( !isConnectionProblem && 
            !isWeb && isBundleLoadingNow && download != null)
        {
            real_progress = GetRealProgress();

            // Smoothing has three phases: time-based easing towards 0.5 while real progress is
            // below half, then easing towards 0.99 as real progress nears 0.85, then holding at
            // 0.99; the result never falls below real progress.
            if (is_fake_progress == true)
            {
                fake_progress_timer += Time.deltaTime;
                if (fake_progress_timer <= fake_half_load_time && real_progress < 0.5f)
                {
                    real_moment = (real_progress > 0.5f) ? real_progress : 0.5f;
                    // For example, 15 of 30 seconds gone with real progress 0.2 gives Lerp(0.10,
                    // 0.5, 0.5) = 0.3.
                    fake_progress = Mathf.Lerp(0.10f, real_moment, fake_progress_timer / fake_half_load_time);
                }
                else if (real_progress <= 0.85f)
                {
                    // For example, real progress 0.6 with real_moment 0.5 gives 0.5 + 0.49 × (0.6
                    // / 0.85), about 0.85.
                    fake_progress = Mathf.Lerp(real_moment, 0.99f, real_progress / 0.85f);
                }
                else
                {
                    fake_progress = 0.99f;
                }

                if (real_progress > fake_progress)
                    fake_progress = real_progress;
            }
            else
            {
                fake_progress = real_progress;
            }

            UpdateProgressBar(fake_progress);

        }
    }

    /// <summary>
    /// Maps the current request's 0..1 progress into this bundle's slice of the overall download.
    /// </summary>
    static float GetRealProgress()
    {
        float vas = Mathf.Lerp(startProgress, endProgress, download.progress);
        return vas;
    }

    public static long GetFileLength( string filePath)
    {
        FileInfo fileInfo = new FileInfo(filePath);
        return fileInfo.Length;
    }

    static void CheckIsDiskFull(System.Exception ex)
    {
        const int ERROR_DISK_FULL = 39;
        const int ERROR_HANDLE_DISK_FULL = 112;
        // The low 16 bits of the exception's HRESULT are compared with the two disk-full codes.
        int hr = System.Runtime.InteropServices.Marshal.GetHRForException(ex) & 0xFFFF;
        if (hr == ERROR_DISK_FULL)
        {
           
            OnDiskIsFull();
        }
        else if (hr == ERROR_HANDLE_DISK_FULL)
        {
            
            OnDiskIsFull();
        }
    }

    /// <summary>
    /// Sets the flag that DownloadAndCache checks after each write and picks the alert text by
    /// system language code, falling back to the default message.
    /// </summary>
    public static void OnDiskIsFull()
    {
        isDiskFull = true;

        switch (BaseFunctions.GetSystemLanguageInString())
        {
            case "ru": diskIsFullLocalizedMessage = "Ошибка загрузки файла. Недостаточно места."; break;
            default: diskIsFullLocalizedMessage = "Error downloading file. Insufficient storage available."; break;            
        }

    }

    /// <summary>
    /// Returns the .low or .hd variant name only when the manifest lists it; otherwise the name is
    /// returned unchanged.
    /// </summary>
    public static string GetBundleNameByDeviceRam(string _bundleName)
    {
        string tempName = _bundleName + (isLowRamDevice ? ".low" : ".hd");

        if (bundleRowsInManifest.Exists(row => row.bundleName == tempName)){
            return tempName;
        }

        return _bundleName;
    }
    
    private static void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    public class WaitStruct
    {
        public string bundleName;
        public string[] assetName;
        public System.Action<Sprite[]> action;

        public WaitStruct(string bundle_name, string[] asset_name, System.Action<Sprite[]> _action)
        {
            bundleName = bundle_name;
            assetName = asset_name;
            action = _action;
        }
    }



    /// <summary>
    /// Holds WaitStruct entries; these are public and not read anywhere in this class.
    /// </summary>
    public static List<WaitStruct> waitAsyncLoad = new List<WaitStruct>();


    public static bool isLoadingInProcess = false;

    public static List<string> bundlesLoadingToFull = new List<string>();
    /// <summary>
    /// Starts loading, at most once per bundle, the sprites a loaded bundle has that its atlas
    /// still lacks. Does nothing when BundleSprite.spriteNamesInAtlases holds no entry for
    /// bundle_name.
    /// </summary>
    public void CheckAtlasFill(string bundle_name)
    {

        string changedBundleName = GetBundleNameByDeviceRam(bundle_name);

        if (!loadedBundles.ContainsKey(changedBundleName))
            return;

        // Checks run per resolved name; a bundle already being filled is not started again.
        if (bundlesLoadingToFull.Contains(changedBundleName))
            return;

        if (BundleSprite.atlasLoadedToFull.Contains(bundle_name))
            return;

        if (!BundleSprite.spriteNamesInAtlases.ContainsKey(bundle_name))
            return;

        bundlesLoadingToFull.Add(changedBundleName);

        string[] assetNames = loadedBundles[changedBundleName].loadedBundle.GetAllAssetNames();

        Dictionary<string, int> dict = BundleSprite.spriteNamesInAtlases[bundle_name];

        // Comparing counts decides whether anything is missing; if the atlas is already as large
        // as the bundle, only the in-progress mark is cleared.
        if (dict.Count < assetNames.Length)
        {
            for (int i = 0; i < assetNames.Length; i++)
            {
                int lastindex = assetNames[i].LastIndexOf("/");
                assetNames[i] = assetNames[i].Substring(lastindex + 1, assetNames[i].Length - 4 - lastindex - 1);
            }

            // Missing names fill the front of the array and the rest stay null, which
            // SpritesFromAssetAsync skips.
            string[] skipAssets = new string[assetNames.Length];
            int counter = 0;
            for (int i = 0; i < assetNames.Length; i++)
            {
                if (!dict.ContainsKey(assetNames[i]))
                {
                    skipAssets[counter] = assetNames[i];
                    counter++;
                }
            }

            // The callback clears the in-progress mark and records the atlas as full, so later
            // CheckAtlasFill calls return early.
            StartCoroutine(SpritesFromAssetAsync(bundle_name, skipAssets, delegate ()
            {
                bundlesLoadingToFull.Remove(changedBundleName);
                BundleSprite.atlasLoadedToFull.Add(bundle_name);
                
            }));
        }
        else
            bundlesLoadingToFull.Remove(changedBundleName);


    }
}

/// <summary>
/// One manifest line: bundle name, size in bytes, version and hash.
/// </summary>
public class BundleRow
{
    public string bundleName = null;
    public long bundleSyzeInBytes;
    public int bundleVersion;
    public string bundleHash = null;

    public BundleRow(string newName, long newSize, int newVersion, string newHash)
    {
        bundleName = newName;
        bundleSyzeInBytes = newSize;
        bundleVersion = newVersion;
        bundleHash = newHash;
    }

    /// <summary>
    /// Parses space-separated fields, so "ui 2048 3 h" sets all four; missing trailing fields keep
    /// their defaults, and a non-numeric size or version throws.
    /// </summary>
    public BundleRow(string sourceData)
    {
        string[] parseData = sourceData.Split(' ');
        if (parseData.Length > 0)
            bundleName = parseData[0];
        if (parseData.Length > 1)
            bundleSyzeInBytes = long.Parse( parseData[1]);
        if (parseData.Length > 2)
            bundleVersion = int.Parse( parseData[2]);
        if (parseData.Length > 3)
            bundleHash = parseData[3];
    }

    /// <summary>
    /// Compares the stored hash with the string form of newHash's hash code; on a difference it
    /// stores the new value and bumps the version by one.
    /// </summary>
    public void CheckHash(Hash128 newHash)
    {
        if ( bundleHash != newHash.GetHashCode().ToString())
        {
            bundleHash = newHash.GetHashCode().ToString();
            bundleVersion++;
        }
    }

    /// <summary>
    /// Writes the same space-separated format that the string constructor parses.
    /// </summary>
    public string GetString()
    {
        return bundleName + " " + bundleSyzeInBytes.ToString() + " " + bundleVersion + " " + bundleHash;
    }
}
