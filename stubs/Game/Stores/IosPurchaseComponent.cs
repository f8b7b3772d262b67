// Stand-in for the iOS in-app purchase plugin: no purchase can start here, so each answers unpaid,
// nothing is owned and prices come from the game's own list.
using System;

public class IosPurchaseComponent
{
	public enum ProductRequestResult
	{
		Failed
	}

	public delegate void ProductRequestDelegate(ProductRequestResult requestResult);

	public static Action<string> analytics_receiver;

	public static bool EnablePurchaseSystem(string[] existingPurchases, PluginConstants.PurchaseCompleteDelegate purchaseDelegate)
	{
		return true;
	}

	public static void StartProductRequestAsync(string[] productIds, ProductRequestDelegate requestDelegate)
	{
		requestDelegate(ProductRequestResult.Failed);
	}

	public static bool StartPurchasingProduct(string productId, PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate)
	{
		return false;
	}

	public static bool IsProductPurchased(string productId)
	{
		return false;
	}

	public static void ConsumeNotEndedPurchases()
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
