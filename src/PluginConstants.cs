/*
 * Shared enums, callback delegates, build-file paths and display-name tables for the plugin
 * system. PluginParameters stores a StoreNames and an Orientation value, and GameServices compares
 * the stored store against AmaznStore.
 */
using UnityEngine;

public class PluginConstants
{
	/// <summary>
	/// PluginParameters writes this enum to XML by member name, so renaming a member makes existing
	/// config files holding that value fail to deserialize.
	/// </summary>
	public enum Orientation
	{
		NotSetted = 0,
		Behind = 1,
		Portrait = 2,
		Landscape = 3,
	}

	public delegate void PurchaseCompleteDelegate(string productId);
	
	/// <summary>
	/// Purchase transaction result.
	/// </summary>
	public enum PurchaseTransactionResult
	{
		TransactionCanceled = 0,
		TransactionFailed = 1,
		TransactionSuccess = 2
	}
	
	public delegate void PurchaseTransactionResultDelegate(PurchaseTransactionResult purchaseResult);

	/// <summary>
	/// This enum is also serialized by member name in the plugin config XML. Its explicit numbers
	/// keep values 0 to 8 aligned with the indices of storeNames.
	/// </summary>
	public enum StoreNames
	{
		NotSetted = 0,
		GooglePlay = 1,
		AmaznStore = 2,
		SamsungStore = 3,
		TStore = 4,
		WindowsPhoneStore = 5,
		WindowsStore = 6,
		FBPayments = 7,
		AppleStore = 8,
		Xiaomi = 9,
		Huawei = 10,
		DmmGameStore = 11,
		XsollaStore = 12,
		OneStore = 13,
		ADNIStore = 14,
		kongregate = 15,
		Checkitout = 16,
		NokiaStore = 17,
		OkPayments = 18,
		VkPayments = 19,
		UnityAdsMarketplace = 20,
		YandexStore = 21,
		YandexD = 22
	}
	
	// Eclipse project's constants.
	public const string antOutputResDir		= "/EclipsePlugins/output/res/";
	public const string antOutputJarsDir	= "/EclipsePlugins/output/jars/";
	public const string antOutputAssetsDir	= "/EclipsePlugins/output/assets/";
	public const string androidManifestFile	= "/EclipsePlugins/output/AndroidManifest.xml";
	public const string settingsDir			= "/EclipsePlugins/settings/";
	public const string bashFileForRunAnt	= "/EclipsePlugins/settings/build_plugin.sh";	
	public const string bashFileForUpdateProjects		= "/EclipsePlugins/settings/update_project.sh";	
	public const string bashFileForUpdateLibrariesList	= "/EclipsePlugins/settings/update_libraries_list.sh";	
	
	// Settings for eclipse project.
	public const string settingsBundleNameFile	= "/EclipsePlugins/settings/project_bundle_name.txt";
	public const string settingsBundlePathFile	= "/EclipsePlugins/settings/project_bundle_path.txt";	
	public const string settingsLibraryFile		= "/EclipsePlugins/settings/libraries.txt";
	
	/// <summary>
	/// Labels indexed by the numeric StoreNames value, covering values 0 to 8.
	/// </summary>
	public static readonly string[] storeNames = { "NotSetted", "GooglePlay", "AmazonStore", "SamsungStore", "TStore", "WindowsPhoneStore", "WindowsStore", "FBPayments", "AppleStore" };
	/// <summary>
	/// Labels indexed by the numeric Orientation value; index 1, Behind, is shown as Auto.
	/// </summary>
	public static readonly string[] orientationNames = { "NotSetted", "Auto", "Portrait", "Landscape" };
}
