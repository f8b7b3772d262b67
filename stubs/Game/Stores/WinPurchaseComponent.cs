// Stand-in for the Windows store billing plugin: no purchase can start here, so each answers unpaid
// and nothing is owned.
public class WinPurchaseComponent
{
	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate restoreDelegate)
	{
		return true;
	}

	public static bool StartPurchaseProduct(string productId, PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate, bool isItemConsumable)
	{
		return false;
	}

	public static bool StartPurchaseApp(PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate)
	{
		return false;
	}

	public static bool IsProductPurchased(string productId)
	{
		return false;
	}
}
