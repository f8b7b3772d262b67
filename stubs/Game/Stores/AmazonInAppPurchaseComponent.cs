// Stand-in for the Amazon in-app purchase plugin: no purchase can start here, so each answers
// unpaid and nothing is owned.
public class AmazonInAppPurchaseComponent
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
}
