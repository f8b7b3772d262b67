// Stand-in for the Samsung (Plasma) billing plugin: no purchase can start here, so each answers
// unpaid, nothing is owned and prices come from the game's own list.
public class PlasmaComponent
{
	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate restoreDelegate)
	{
		return true;
	}

	public static bool PurchaseItem(string productId, PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate)
	{
		return false;
	}

	public static bool IsPurchaseExist(string productId)
	{
		return false;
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
