// Stand-in for the Google Play billing plugin: no purchase can start here, so each answers unpaid,
// nothing is owned and prices come from the game's own list.
using System;

public class GPPurchaseComponent
{
	public enum PurchaseStartingResult
	{
		Error,
		AlreadyPurchased
	}

	public static Action<string> analytics_receiver;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;

	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate restoreDelegate)
	{
		purchaseCompleteReceiver = purchaseDelegate;
		return true;
	}

	public static PurchaseStartingResult PurchaseConsumableItem(string productId, PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate, bool isNeedVerify)
	{
		return PurchaseStartingResult.Error;
	}

	public static PurchaseStartingResult PurchaseNonConsumableItem(string productId, PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate, bool isNeedVerify)
	{
		return PurchaseStartingResult.Error;
	}

	public static bool IsPurchaseExist(string productId)
	{
		return false;
	}

	public static void ConsumeNotEndedPurchase(string productId)
	{
	}

	public static double getPriceUnit(string productId, double defaultPrice)
	{
		return defaultPrice;
	}

	public static string getCurrency(string productId, string defaultCurrency)
	{
		return defaultCurrency;
	}
}
