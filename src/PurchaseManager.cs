/*
 * Routes in-app purchase requests to a store component chosen by Application.platform and, on
 * Android, by PluginParameters.pluginParameters.usedStoreName. InicializePurchaseSystem has to run
 * first: it sets the shared isSystemInicialized flag that the purchase methods and
 * IsProductAlreadyPurchased check before doing anything else. Purchase methods answer through the
 * caller's result delegate, calling it with TransactionFailed themselves when the network is
 * unavailable, the system is uninitialised or a store component refuses to start; otherwise the
 * delegate is handed to the component.
 */
using UnityEngine;
public class PurchaseManager {
	/// <summary>
	/// True only from the start of Google Play initialisation until its completion callback runs.
	/// </summary>
	public static bool isInitialisationProcess;


	/// <summary>
	/// The enum is concatenated into a string, so its name rather than its number ends the
	/// preference record StartPurchaseSubscription writes.
	/// </summary>
	public enum subscriptionPurchaseStatus
	{
		started=0,
		completed=1
	}


	/// <summary>
	/// Written only by InicializePurchaseSystem; until it is true, purchase calls fail at once and
	/// IsProductAlreadyPurchased returns false.
	/// </summary>
	public static bool isSystemInicialized=false;

	/// <summary>
	/// The product's price as the store shows it; where the store gives no price, the caller's own
	/// price text.
	/// </summary>
	public static string getPrice(string productId, string defaultPrice)
	{
		// Only the Windows Phone 8 and Windows Store players ask the store; every other platform
		// gets defaultPrice back unchanged.
		if(Application.platform==RuntimePlatform.WP8Player || Application.platform==RuntimePlatform.WSAPlayerARM || Application.platform==RuntimePlatform.WSAPlayerX64|| Application.platform==RuntimePlatform.WSAPlayerX86)
		{
			return WinPlugin.WinApp.GetPrice(productId);
		}
		return defaultPrice;
	}

	/// <summary>
	/// Returns the value it stores in isSystemInicialized; purchaseDelegate goes to the chosen
	/// store component, and purchaseRestoreDelegate is either passed on or, on iOS, called
	/// directly.
	/// </summary>
	public static bool InicializePurchaseSystem(string[] existingPurchases ,PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		if(PluginParameters.pluginParameters==null)
		{
			Debug.LogWarning("You try inicialize purchase system before initializin PluginSystem. Purchase system must be initialize on Start method.");
			PluginParameters.pluginParameters.LoadParameters(false);
		}

		if(Application.platform==RuntimePlatform.IPhonePlayer)
		{
			isSystemInicialized = IosPurchaseComponent.EnablePurchaseSystem(existingPurchases, purchaseDelegate);
			// After a successful enable on iOS the restore delegate gets TransactionSuccess at
			// once, and a null restore delegate is skipped.
			if(isSystemInicialized)
			{
				if(purchaseRestoreDelegate!=null)purchaseRestoreDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			}
			return isSystemInicialized;
		}
		else
		if(Application.platform==RuntimePlatform.Android)
		{
			if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.GooglePlay)
			{
				// Marks the pending Google Play start; the callback below clears the mark and sets
				// isSystemInicialized before forwarding its result to purchaseRestoreDelegate.
				isInitialisationProcess=true;
				GPPurchaseComponent.EnablePurchaseSystem(purchaseDelegate,_=>
				{
					Debug.Log("GooglePlay Purchase System initialized, restoring purchases...");
					isSystemInicialized = true;
					isInitialisationProcess=false;
					purchaseRestoreDelegate(_);
				});
				isSystemInicialized = GPPurchaseComponent.EnablePurchaseSystem( purchaseDelegate,purchaseRestoreDelegate);
				return isSystemInicialized;
			}
			else
			if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.AmaznStore)
			{
				isSystemInicialized = AmazonInAppPurchaseComponent.EnablePurchaseSystem(purchaseDelegate,purchaseRestoreDelegate);
				return isSystemInicialized;
			}
			else
			if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.SamsungStore)
			{
				isSystemInicialized = PlasmaComponent.EnablePurchaseSystem(purchaseDelegate,purchaseRestoreDelegate);
				return isSystemInicialized;
			}
			else
			if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.TStore)
			{
				isSystemInicialized = TStoreComponent.EnablePurchaseSystem(existingPurchases,purchaseDelegate,purchaseRestoreDelegate);
				return isSystemInicialized;
			}

			// An Android build whose store name matches none of the four branches stays
			// uninitialised.
			isSystemInicialized=false;
			return isSystemInicialized;
		}
		else
		if(Application.platform==RuntimePlatform.WP8Player || Application.platform==RuntimePlatform.WSAPlayerARM || Application.platform==RuntimePlatform.WSAPlayerX64|| Application.platform==RuntimePlatform.WSAPlayerX86)
		{
			isSystemInicialized = WinPurchaseComponent.EnablePurchaseSystem(purchaseDelegate,purchaseRestoreDelegate);
			return isSystemInicialized;
		}
		else
		if(Application.isWebPlayer)
		{
			// The web player and the editor count as initialised without any store component, so
			// later calls get past the isSystemInicialized check.
			isSystemInicialized=true;
			return isSystemInicialized;
		}
		else
		if(Application.isEditor)
		{
			isSystemInicialized=true;
			return isSystemInicialized;
		}
		isSystemInicialized = false;
		return isSystemInicialized;
	}




	public static void StartPurchaseSubscription(string userIdInSocialNetwork, string productId, PluginConstants.PurchaseTransactionResultDelegate subscriptPurchaseResult)
	{
		if(!BaseFunctions.IsNetworkAvailable())
		{
			subscriptPurchaseResult(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}
		//сохранить в настройки id покупки
		if(!isSystemInicialized)
		{
			subscriptPurchaseResult(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}
		
		// The record is written before the store call, so it exists with status started even when
		// the start fails; for product gold and user 42 the key is gold:42, and the value is the
		// current time as MM/dd/yyyy hh:mm:ss, a semicolon, then started.
		BaseFunctions.SetStringToPreferences(productId+":"+userIdInSocialNetwork,
		                                     System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss", System.Globalization.CultureInfo.InvariantCulture)+";"+subscriptionPurchaseStatus.started);
		
		
		// Uses WinPurchaseComponent whatever the platform, with true where StartPurchaseProduct
		// passes isItemConsumable; a false return becomes TransactionFailed.
		if(!WinPurchaseComponent.StartPurchaseProduct(productId, subscriptPurchaseResult, true))
		{
			subscriptPurchaseResult(PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
	}
	
	
	/// <summary>
	/// Differs from StartPurchaseProduct only for Google Play on Android, where the
	/// GPPurchaseComponent calls get true as their third argument instead of false.
	/// </summary>
	public static void StartPurchaseProductWithVerify(string productId, PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate, bool isItemConsumable = false)
	{
		if(!BaseFunctions.IsNetworkAvailable())
		{
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}
		if(!isSystemInicialized)
		{
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}

		if(Application.platform==RuntimePlatform.Android && PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.GooglePlay)
		{
			if(isItemConsumable)
			{
				if(GPPurchaseComponent.PurchaseConsumableItem(productId, newPurchaseDelegate, true)==GPPurchaseComponent.PurchaseStartingResult.Error)
				{
					newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				}
			}
			else
			{
				GPPurchaseComponent.PurchaseStartingResult startingRes=GPPurchaseComponent.PurchaseNonConsumableItem(productId, newPurchaseDelegate, true);
				// For an owned item, productId goes to
				// GPPurchaseComponent.purchaseCompleteReceiver and the caller gets
				// TransactionSuccess at once; a result other than AlreadyPurchased or Error leaves
				// reporting to the component, which holds the delegate.
				if(startingRes==GPPurchaseComponent.PurchaseStartingResult.AlreadyPurchased)
				{
					GPPurchaseComponent.purchaseCompleteReceiver(productId);
					newPurchaseDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
				}
				else
				if(startingRes==GPPurchaseComponent.PurchaseStartingResult.Error)
				{
					newPurchaseDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				}
			}
		}
		else
		{
			// Every other platform and store goes through StartPurchaseProduct, which repeats the
			// network and initialisation checks before choosing a store.
			StartPurchaseProduct(productId,  newPurchaseDelegate,  isItemConsumable);
		}
	}
	
	
	
	public static void StartPurchaseProduct(string productId, PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate, bool isItemConsumable = false)
	{
		if(!BaseFunctions.IsNetworkAvailable())
		{
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}
		if(!isSystemInicialized)
		{
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}


		// Checked before the platform branches, so a web player whose store is not FBPayments
		// matches none of them and ends in TransactionFailed at the last else.
		if(Application.isWebPlayer && PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.FBPayments)
		{
            Debug.Log("is_useFBPurchase: "+FacebookComponent.currentParameters.is_useFBPurchase);
			// With FBPayments chosen but is_useFBPurchase off, the purchase fails at once instead
			// of reaching FacebookComponent.CanvasPay.
			if(FacebookComponent.currentParameters.is_useFBPurchase)
			{
				FacebookComponent.CanvasPay(productId, newPurchaseDelegate);
			}
			else
			{
				newPurchaseDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				return;
			}
		}
		else
		if(Application.platform==RuntimePlatform.IPhonePlayer)
		{
			if(!IosPurchaseComponent.StartPurchasingProduct(productId,  newPurchaseDelegate))
			{
				newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			}
		}
		else
		if(Application.platform==RuntimePlatform.WP8Player || Application.platform==RuntimePlatform.WSAPlayerARM || Application.platform==RuntimePlatform.WSAPlayerX64|| Application.platform==RuntimePlatform.WSAPlayerX86)
		{
			if(!WinPurchaseComponent.StartPurchaseProduct(productId, newPurchaseDelegate, isItemConsumable))
			{
				newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			}
		}
		else
		if(Application.platform==RuntimePlatform.Android)
		{
			
			// Here Google Play gets false as the third argument; StartPurchaseProductWithVerify is
			// the path that passes true.
			if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.GooglePlay)
			{
				if(isItemConsumable)
				{
					if(GPPurchaseComponent.PurchaseConsumableItem(productId, newPurchaseDelegate, false)==GPPurchaseComponent.PurchaseStartingResult.Error)
					{
						newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					}
				}
				else
				{
					GPPurchaseComponent.PurchaseStartingResult startingRes=GPPurchaseComponent.PurchaseNonConsumableItem(productId, newPurchaseDelegate, false);
					if(startingRes==GPPurchaseComponent.PurchaseStartingResult.AlreadyPurchased)
					{

						GPPurchaseComponent.purchaseCompleteReceiver.Invoke(productId);
						newPurchaseDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
					}
					else
					if(startingRes==GPPurchaseComponent.PurchaseStartingResult.Error)
					{
						newPurchaseDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					}
				}
			}
			else
			if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.AmaznStore)
			{
				if(!AmazonInAppPurchaseComponent.PurchaseItem(productId, newPurchaseDelegate))
				{
					newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				}
			}
			else
			if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.SamsungStore)
			{
				if(!PlasmaComponent.PurchaseItem(productId, newPurchaseDelegate))
				{
					newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				}
			}else
			if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.TStore)
			{
				if(!TStoreComponent.StartPurchaseItem(productId, newPurchaseDelegate))
				{
					newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				}
			}
		}
		else
		if(Application.platform==RuntimePlatform.WindowsEditor||Application.platform==RuntimePlatform.OSXEditor)
		{
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}else
		{
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
	}
	
	/// <summary>
	/// Buys the app itself through WinPurchaseComponent on every platform, after the same network
	/// and initialisation checks.
	/// </summary>
	public static void StartPurchaseApp(PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate, bool isItemConsumable = false)
	{
		if(!BaseFunctions.IsNetworkAvailable())
		{
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}
		
		if(!isSystemInicialized)
		{
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}

		if(!WinPurchaseComponent.StartPurchaseApp(newPurchaseDelegate))
		{
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
	}

	public static bool IsProductAlreadyPurchased(string productId)
	{
		// Before initialisation this logs an error and reports false without asking any store.
		if(!isSystemInicialized)
		{
			Debug.LogError("Try call IsProductAlreadyPurchased but purchases not initialized");
			return false;
		}

		if(Application.platform==RuntimePlatform.IPhonePlayer)
		{
			return IosPurchaseComponent.IsProductPurchased(productId);
		}
		else
		if(Application.platform==RuntimePlatform.WP8Player || Application.platform==RuntimePlatform.WSAPlayerARM || Application.platform==RuntimePlatform.WSAPlayerX64|| Application.platform==RuntimePlatform.WSAPlayerX86)
		{
			return WinPurchaseComponent.IsProductPurchased(productId);
		}
		else
			if(Application.platform==RuntimePlatform.Android)
			{
				
				// Google Play, Amazon and Samsung look up the lower-cased id, so Gold_Pack is
				// checked as gold_pack; TStore gets the id as given, and an unknown store name
				// yields false.
				if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.GooglePlay)
				{
					return GPPurchaseComponent.IsPurchaseExist(productId.ToLower());
				}
				else
				if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.AmaznStore)
				{
					return AmazonInAppPurchaseComponent.IsPurchaseExist(productId.ToLower());
				}else
				if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.SamsungStore)
				{
					return PlasmaComponent.IsPurchaseExist(productId.ToLower());
				}else
				if(PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.TStore)
				{
					return TStoreComponent.IsPurchaseExist(productId);
				}else
				{
					return false;
				}
			}else
			if(Application.platform==RuntimePlatform.WindowsEditor ||
			   Application.platform==RuntimePlatform.OSXEditor)
			{
				// The Windows and macOS editors count every product as owned.
				return true;
			}
			else
			{
				return false;
			}
	}


	public static bool AsyncTestProductPurchased(string productId, FacebookComponent.TransactionResultDelegate resultReceiver)
	{
		bool isPurchaseAccepted = false;

		return isPurchaseAccepted;
	}
}
