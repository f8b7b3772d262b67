// Stand-in for the T-Store billing plugin: no purchase can start here, so each answers unpaid and
// nothing is owned.
public class TStoreComponent
{
	public static bool EnablePurchaseSystem(string[] existingPurchases, PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate restoreDelegate)
	{
		return true;
	}

	public static bool StartPurchaseItem(string productId, PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate)
	{
		return false;
	}

	public static bool IsPurchaseExist(string productId)
	{
		return false;
	}
}
