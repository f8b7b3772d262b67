/*
 * Runs startup from the loader screen to game start. On the listed device and editor platforms it
 * may check the license, then registers the device and stores the returned id, then loads; other
 * platforms load at once. StartLoading reads the bundle manifest and either continues straight to
 * OnBundlesReady or wires BundleManager callbacks and starts a download coroutine that calls it
 * back. The static fields are shared state, and bundleloadIndex with bundlesForLoad drives
 * RecursiveLoadBundles.
 */
using System.Collections.Generic;

public class AssetBundleLoaderMenu : BaseMenu
{
	public static int deviceId = -1;
	/// <summary>
	/// Next index into bundlesForLoad for RecursiveLoadBundles; it is only ever increased here,
	/// never reset.
	/// </summary>
	public static int bundleloadIndex = 0;
	public static List<string> bundlesForLoad = new List<string>();
	public static bool isBundleLoadingNow = false;

	protected override void OnShow()
	{
		Show<AssetBundleLoaderLayer>();
		StartCheckingLicenseProcess();
	}

	public void StartCheckingLicenseProcess()
	{
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android
			|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer
			|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WP8Player
			|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer
			|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WSAPlayerARM
			|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WSAPlayerX64
			|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WSAPlayerX86
			|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor
			|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor)
		{
			// The license check runs for the GooglePlay store value only outside debug builds, and
			// for the AmaznStore value in every build.
			if ((!PluginParameters.pluginParameters.isDebugBuild
				&& PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
				|| PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AmaznStore)
			{
				CheckGameLicense(new ResultAction(() =>
					{
						RegisterMobileDevice();
					}));
			}
			else
			{
				RegisterMobileDevice();		
			}
		}
		else
		{
			StartLoading();
		}
	}

	void CheckGameLicense(ResultAction endAction)
	{
		// The cache key includes the client version, so a new version checks again; a
		// clientVersion of 5 gives the key pchecklc_5.
		string checkPrefenceKey = "pchecklc_" + MainInterface.clientVersion;
	
		string isLSSCheckSuccess = BaseFunctions.GetStringFromPreferences(checkPrefenceKey, LicenseCheckComponent.LicenseStatus.UnknownError.ToString());
	
		// Without a stored Success, the UnknownError default sends control to the remote check.
		if (isLSSCheckSuccess == LicenseCheckComponent.LicenseStatus.Success.ToString())
		{
			endAction();
		}
		else
		{
			LicenseCheckComponent.CheckLisence((LicenseCheckComponent.LicenseStatus result) =>
				{
					if (result == LicenseCheckComponent.LicenseStatus.Success)
					{
						BaseFunctions.SetStringToPreferences(checkPrefenceKey, LicenseCheckComponent.LicenseStatus.Success.ToString());
						ServerOperations.SendLisenceCheckResult(result);
						endAction();
					}
					else
					{
						// NoInternet is stored too, but only a stored Success skips the check on a
						// later launch.
						if (result == LicenseCheckComponent.LicenseStatus.NoInternet)
						{
							BaseFunctions.SetStringToPreferences(checkPrefenceKey, LicenseCheckComponent.LicenseStatus.NoInternet.ToString());
							ServerOperations.SendLisenceCheckResult(result);
						}

						if (result == LicenseCheckComponent.LicenseStatus.UnknownError)
						{
							ServerOperations.SendLisenceCheckResult(result);
						}

						// On any non-success result the server decides: if it requires the check,
						// the update message quits the app; otherwise startup continues.
						ServerOperations.IsNeedCheckLisence((bool needCheckResult) => 
							{
								if (needCheckResult)
								{
									UpdateAwailableLayer.ShowNeedUpdateMessage(new ResultAction(() =>
											{
												UnityEngine.Application.Quit();
											}));
								}
								else
								{
									endAction();
								}
							});
					}
				});
		}
	}

	void RegisterMobileDevice()
	{
		ServerOperations.RegisterDevice((int id) =>
			{
				deviceId = id;
				StartLoading();
			});
	}

	public void StartLoading()
	{
		// Low-RAM devices set the BundleManager flag, then allocate and drop a 10 MB buffer
		// between two collections.
		if (BaseFunctions.IsLowRAMDevice())
		{
			BundleManager.isLowRamDevice = true;
			System.GC.Collect();
			byte[] testArray = new byte[10 * 1024 * 1024];
			testArray = null;
			System.GC.Collect();
		}

		// A manifest read failure only logs; nothing further starts from here.
		if (BundleManager.ReadAssetBundleManifest())
		{
			if (BundleManager.CheckAssetBundles())
			{
				BundleManager.DeleteUnusedAssetBundleFolder();
				OnBundlesReady(true);
			}
			else
			{
				AssetBundleLoaderLayer.EnableProgressBar();

				if (PluginParameters.pluginParameters.isDebugBuild)
				{
					UnityEngine.Debug.Log("AssetBundles is missing");
				}

				BundleManager.onFinishDownloadProcess = new DownloadProcessResult(OnBundlesReady);
				BundleManager.onConncetionProblem = delegate(bool isProblem)
				{
					NoInternetAlert.Process(isProblem);
					if (!isProblem)
					{
						AssetBundleLoaderLayer.CheckLocalizations();
					}
				};

				BundleManager.Instance.StartCoroutine(BundleManager.DownloadAndCache());
				BundleManager.currentBundleLoadingDelegate = new BundleLoadingProgress(AssetBundleLoaderLayer.LoadingProgress);
			}
		}
		else
		{
			UnityEngine.Debug.Log("Error reading bundle manifest");
		}
	}

	/// <summary>
	/// Loads bundlesForLoad one per call: it requests the entry at bundleloadIndex with itself as
	/// the callback, then advances the index, so each completion starts the next load. Progress is
	/// index over count, e.g. 3 of 12 gives 0.25.
	/// </summary>
	public void RecursiveLoadBundles()
	{
		UnityEngine.Debug.Log("Recursive load bundles:" + bundleloadIndex + "/" + bundlesForLoad.Count);

		BundleManager.UpdateProgressBar((float)bundleloadIndex / (float)bundlesForLoad.Count);

		if (bundleloadIndex < bundlesForLoad.Count)
		{
			BundleManager.GetAssetBundleAsync(bundlesForLoad[bundleloadIndex], RecursiveLoadBundles);
			bundleloadIndex++;
		}
		else
		{
			if (PluginParameters.pluginParameters.isDebugBuild)
			{
				UnityEngine.Debug.Log("Bundles load complete");
			}

			MainInterface.isBundlesLoaded = true;

			// Stores with a login step sign in first and start the game whatever the login result;
			// others start at once, logging a warning for unlisted stores.
			if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsStore)
			{
				MainInterface.InitGame();
			}
			else
			if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.OkPayments)
			{
				OKComponent.Login((OKComponent.TransactionResult loginResult) =>
				{
					MainInterface.InitGame();
				});
			}
			else
			if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.VkPayments)
			{
				VKComponent.Login((VKComponent.TransactionResult loginResult) =>
				{
					MainInterface.InitGame();
				});
			}
			else
			{
				UnityEngine.Debug.LogWarning("Undefined Login for " + PluginParameters.pluginParameters.usedStoreName);
				MainInterface.InitGame();
			}
		}
	}

	/// <summary>
	/// A false result does nothing, leaving the loader screen in place.
	/// </summary>
	public void OnBundlesReady(bool checkResult)
	{
		if (checkResult)
		{
			LoadInterfaceAtlasesQueue();
		}
	}

	public void LoadInterfaceAtlasesQueue()
	{
		// Game start waits 1 s after UnloadUnusedAssets on low-RAM devices and 0.01 s otherwise.
		float unloadTime = 1f;
		if (!BaseFunctions.IsLowRAMDevice())
		{
			unloadTime = 0.01f;
		}

		UnityEngine.Resources.UnloadUnusedAssets();

		Timer.Add(1f * unloadTime, () =>
		{
			MainInterface.isBundlesLoaded = true;
			MainInterface.InitGame();

			if (PluginParameters.pluginParameters.isDebugBuild)
			{
				UnityEngine.Debug.Log("AssetBundles OK " + System.GC.GetTotalMemory(false));
			}
		});
	}

	protected override int OnBackActionCheck()
	{
		return 1;
	}

	protected override bool OnBackActionApply()
	{
		return true;
	}
}
