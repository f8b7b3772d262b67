/*
 * Maps each in-game purchase kind to a product id and a fallback price for the store named in
 * PluginParameters. It starts store purchases and passes completed ones to the game server to be
 * granted. InitPurchaseSystem must run before ShopMakePurchase can buy anything. The store reports
 * each bought id to OnProductPurchased, which finds the matching GamePurchases value, saves it in
 * GamePreferences.unprocessedPurchases and pings the server. ProcessSavedPurchases then sends each
 * pending kind. ProcessPurchaseServerResponse applies the grant and clears the kind from the saved
 * list, while purchasesInProcessing keeps at most one request per kind in flight from that path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Every member is static, so the fields below are shared by the whole process rather than held per
/// instance.
/// </summary>
public class PurchaseHelper
{
	public PurchaseHelper()
	{
		return;
	}

	/// <summary>
	/// Set just before StartPurchaseProductWithVerify and cleared only in that call's result
	/// callback. While it is set, ShopMakePurchase returns at once, so a second tap during an open
	/// transaction starts nothing.
	/// </summary>
	private static bool isPurchaseStarted = false;

	/// <summary>
	/// Holds the kinds sent to the server whose reply has not yet been handled. It lives in memory
	/// only, unlike unprocessedPurchases, so after a restart it starts empty and every saved kind
	/// can be sent again.
	/// </summary>
	public static List<PurchaseHelper.GamePurchases> purchasesInProcessing = new List<PurchaseHelper.GamePurchases>();

	public static void InitPurchaseSystem()
	{
		// These seventeen ids registered at startup are the base items plus SuperDeal. YearLives
		// and the _poor and _rich variants are not in this list, although several store tables
		// give them ids. Each id is resolved now through GetPurchaseId, so the store choice in
		// PluginParameters must already be set.
		string[] purchases = new string[17]
		{
			GetPurchaseId(PurchaseHelper.GamePurchases.SmallGold), 
			GetPurchaseId(PurchaseHelper.GamePurchases.MediumGold), 
			GetPurchaseId(PurchaseHelper.GamePurchases.BigGold), 
			GetPurchaseId(PurchaseHelper.GamePurchases.LiveRestore), 
			GetPurchaseId(PurchaseHelper.GamePurchases.WeekLives), 
			GetPurchaseId(PurchaseHelper.GamePurchases.MonthLives), 
			GetPurchaseId(PurchaseHelper.GamePurchases.HalfYearLives), 
			GetPurchaseId(PurchaseHelper.GamePurchases.FirstCrystalItem), 
			GetPurchaseId(PurchaseHelper.GamePurchases.SecondCrystalItem), 
			GetPurchaseId(PurchaseHelper.GamePurchases.ThirdCrystalItem), 
			GetPurchaseId(PurchaseHelper.GamePurchases.FourthCrystalItem), 
			GetPurchaseId(PurchaseHelper.GamePurchases.SuperPack), 
			GetPurchaseId(PurchaseHelper.GamePurchases.FirstGoldItem), 
			GetPurchaseId(PurchaseHelper.GamePurchases.SecondGoldItem), 
			GetPurchaseId(PurchaseHelper.GamePurchases.ThirdGoldItem), 
			GetPurchaseId(PurchaseHelper.GamePurchases.FourthGoldItem), 
			GetPurchaseId(PurchaseHelper.GamePurchases.SuperDeal)
		};
		// Both validation receivers are assigned on every call, whichever store is in use, and
		// before the purchase system is initialized.
		GPPurchaseComponent.analytics_receiver = new Action<string>(CustomAnalytics.ValidateGPTransaction);
		IosPurchaseComponent.analytics_receiver = new Action<string>(CustomAnalytics.SendUnityiOSValidation);
		// OnProductPurchased becomes the completion handler for every bought product. The second
		// delegate receives the initialization result.
		PurchaseManager.InicializePurchaseSystem(purchases, new PluginConstants.PurchaseCompleteDelegate(OnProductPurchased), new PluginConstants.PurchaseTransactionResultDelegate((PluginConstants.PurchaseTransactionResult purchaseResult) =>
			{
				// Application.platform equals IPhonePlayer only in an iOS player build, not in the
				// Editor. On that platform the same ids are requested from the store
				// asynchronously, whatever initialization result was reported.
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					IosPurchaseComponent.StartProductRequestAsync(purchases, new IosPurchaseComponent.ProductRequestDelegate((IosPurchaseComponent.ProductRequestResult requestResult) => 
					{
						return;
					})
					);
				}
			})
		);
		return;
	}

	/// <summary>
	/// Returns the display price from the active store's component for this product's id, passing
	/// GetPrice as a second argument. Stores without a case here return GetPrice directly. For
	/// example, SmallGold on a store not listed below yields 5.0.
	/// </summary>
	public static double GetPurchasePriceUnit(PurchaseHelper.GamePurchases purchaseType)
	{
		var storeName = PluginParameters.pluginParameters.usedStoreName;

		switch (storeName)
		{
			case PluginConstants.StoreNames.GooglePlay:
			{
				// GetPrice returns a float that is widened to double for every branch. For
				// example, BigGold passes 20.0.
				return GPPurchaseComponent.getPriceUnit(GetPurchaseId(purchaseType), (double)GetPrice(purchaseType));
			}
			case PluginConstants.StoreNames.SamsungStore:
			{
				return PlasmaComponent.getPriceUnit(GetPurchaseId(purchaseType), (double)GetPrice(purchaseType));
			}
			case PluginConstants.StoreNames.AppleStore:
			{
				return IosPurchaseComponent.getPriceUnit(GetPurchaseId(purchaseType), (double)GetPrice(purchaseType));
			}
			default:
			{
				return (double)GetPrice(purchaseType);
			}
		}
	}

	/// <summary>
	/// Uses the same store dispatch as GetPurchasePriceUnit, but for the currency code. "USD" is
	/// passed to each store component and returned directly for any other store.
	/// </summary>
	public static string GetPurchaseCurrency(PurchaseHelper.GamePurchases purchaseType)
	{
		var storeName = PluginParameters.pluginParameters.usedStoreName;
		switch (storeName)
		{
			case PluginConstants.StoreNames.GooglePlay:
			{
				return GPPurchaseComponent.getCurrency(GetPurchaseId(purchaseType), "USD");
			}
			case PluginConstants.StoreNames.SamsungStore:
			{
				return PlasmaComponent.getCurrency(GetPurchaseId(purchaseType), "USD");
			}
			case PluginConstants.StoreNames.AppleStore:
			{
				return IosPurchaseComponent.getCurrency(GetPurchaseId(purchaseType), "USD");
			}
			default:
			{
				return "USD";
			}
		}
	}

	/// <summary>
	/// This single lookup feeds registration, purchasing, consuming open purchases, server reports,
	/// analytics and the reverse match in OnProductPurchased. The result therefore always depends
	/// on the store selected when the call is made.
	/// </summary>
	public static string GetPurchaseId(PurchaseHelper.GamePurchases purchaseType)
	{
		// Stays as this marker for any store with no case below, so on such a store every kind
		// maps to the same string.
		var purchaseId = "NotSetted";

		var storeName = PluginParameters.pluginParameters.usedStoreName;
		switch (storeName)
		{
			case PluginConstants.StoreNames.FBPayments:
			{
				purchaseId = GetPurchaseId_FBPayments(purchaseType);
				break;
			}
			case PluginConstants.StoreNames.OkPayments:
			{
				purchaseId = GetPurchaseId_OKPayments(purchaseType);
				break;
			}
			case PluginConstants.StoreNames.VkPayments:
			{
				purchaseId = GetPurchaseId_VKPayments(purchaseType);
				break;
			}
			case PluginConstants.StoreNames.AppleStore:
			{
				purchaseId = GetPurchaseId_AppleStore(purchaseType);
				break;
			}
			// These five store names share one id table, so the same product id string is sent to
			// each of them.
			case PluginConstants.StoreNames.GooglePlay:
			case PluginConstants.StoreNames.YandexStore:
			case PluginConstants.StoreNames.UnityAdsMarketplace:
			case PluginConstants.StoreNames.AmaznStore:
			case PluginConstants.StoreNames.WindowsStore:
			{
				purchaseId = GetPurchaseId_GoogleYandexWindows(purchaseType);
				break;
			}
			case PluginConstants.StoreNames.SamsungStore:
			{
				purchaseId = GetPurchaseId_SamsungStore(purchaseType);
				break;
			}
		}
		return purchaseId;
	}

	/// <summary>
	/// Unlike the other tables, the chosen id is not returned bare but wrapped into a catalog page
	/// address. The full address is therefore what the store receives and what OnProductPurchased
	/// compares against.
	/// </summary>
	private static string GetPurchaseId_FBPayments(PurchaseHelper.GamePurchases purchaseType)
	{
		// Kinds with no branch below, here only YearLives, keep this value and are still wrapped
		// into an address.
		var id = "nope";

		if (purchaseType == PurchaseHelper.GamePurchases.SmallGold)
		{
			id = "svs_gold_A";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.MediumGold)
		{
			id = "svs_gold_B";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.BigGold)
		{
			id = "svs_gold_C";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.LiveRestore)
		{
			id = "svs_battle_restore";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.WeekLives)
		{
			id = "svs_battle_week";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.MonthLives)
		{
			id = "svs_battle_mounth";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.HalfYearLives)
		{
			id = "svs_battle_halfyear";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem)
		{
			id = "svs_crystal_handfull";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem)
		{
			id = "svs_crystal_sack";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem)
		{
			id = "svs_crystal_chest";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem)
		{
			id = "svs_crystal_heap";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack)
		{
			id = "svs_super_pack";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem)
		{
			id = "svs_gold_handfull";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem)
		{
			id = "svs_gold_sack";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem)
		{
			id = "svs_gold_chest";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem)
		{
			id = "svs_gold_heap";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem_poor)
		{
			id = "svs_crystal_handfull_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem_poor)
		{
			id = "svs_crystal_sack_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem_poor)
		{
			id = "svs_crystal_chest_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem_poor)
		{
			id = "svs_crystal_heap_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack_poor)
		{
			id = "svs_super_pack_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem_poor)
		{
			id = "svs_gold_handfull_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem_poor)
		{
			id = "svs_gold_sack_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem_poor)
		{
			id = "svs_gold_chest_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem_poor)
		{
			id = "svs_gold_heap_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem_rich)
		{
			id = "svs_crystal_handfull_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem_rich)
		{
			id = "svs_crystal_sack_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem_rich)
		{
			id = "svs_crystal_chest_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem_rich)
		{
			id = "svs_crystal_heap_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack_rich)
		{
			id = "svs_super_pack_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem_rich)
		{
			id = "svs_gold_handfull_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem_rich)
		{
			id = "svs_gold_sack_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem_rich)
		{
			id = "svs_gold_chest_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem_rich)
		{
			id = "svs_gold_heap_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperDeal)
		{
			id = "svs_super_deal";
		}
		// The result is a fixed prefix, then the id, then ".html". For SmallGold the middle part
		// is svs_gold_A.
		return "http://catalog.example/fbcatalog/" + id + ".html";
	}

	/// <summary>
	/// Returns short numeric codes as strings. SmallGold, MediumGold, BigGold and YearLives have no
	/// branch and return the default. Each other kind has its own distinct code.
	/// </summary>
	private static string GetPurchaseId_OKPayments(PurchaseHelper.GamePurchases purchaseType)
	{
		var id = "nope";

		if (purchaseType == PurchaseHelper.GamePurchases.LiveRestore)
		{
			id = "101";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.WeekLives)
		{
			id = "201";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.MonthLives)
		{
			id = "202";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.HalfYearLives)
		{
			id = "203";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem)
		{
			id = "301";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem)
		{
			id = "302";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem)
		{
			id = "303";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem)
		{
			id = "304";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack)
		{
			id = "400";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperDeal)
		{
			id = "401";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem)
		{
			id = "501";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem)
		{
			id = "502";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem)
		{
			id = "503";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem)
		{
			id = "504";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem_poor)
		{
			id = "311";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem_poor)
		{
			id = "312";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem_poor)
		{
			id = "313";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem_poor)
		{
			id = "314";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack_poor)
		{
			id = "410";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem_poor)
		{
			id = "511";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem_poor)
		{
			id = "512";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem_poor)
		{
			id = "513";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem_poor)
		{
			id = "514";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem_rich)
		{
			id = "321";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem_rich)
		{
			id = "322";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem_rich)
		{
			id = "323";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem_rich)
		{
			id = "324";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack_rich)
		{
			id = "420";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem_rich)
		{
			id = "521";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem_rich)
		{
			id = "522";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem_rich)
		{
			id = "523";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem_rich)
		{
			id = "524";
		}
		return id;
	}

	/// <summary>
	/// Uses the same id strings as the FB table, without the address wrapper. SmallGold, MediumGold
	/// and BigGold have no branch and return the default, while YearLives does have one.
	/// </summary>
	private static string GetPurchaseId_VKPayments(PurchaseHelper.GamePurchases purchaseType)
	{
		var id = "nope";

		if (purchaseType == PurchaseHelper.GamePurchases.LiveRestore)
		{
			id = "svs_battle_restore";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.WeekLives)
		{
			id = "svs_battle_week";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.MonthLives)
		{
			id = "svs_battle_mounth";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.HalfYearLives)
		{
			id = "svs_battle_halfyear";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.YearLives)
		{
			id = "com.dortador.svs.buy.year.lives";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem)
		{
			id = "svs_crystal_handfull";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem)
		{
			id = "svs_crystal_sack";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem)
		{
			id = "svs_crystal_chest";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem)
		{
			id = "svs_crystal_heap";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack)
		{
			id = "svs_super_pack";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem)
		{
			id = "svs_gold_handfull";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem)
		{
			id = "svs_gold_sack";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem)
		{
			id = "svs_gold_chest";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem)
		{
			id = "svs_gold_heap";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem_poor)
		{
			id = "svs_crystal_handfull_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem_poor)
		{
			id = "svs_crystal_sack_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem_poor)
		{
			id = "svs_crystal_chest_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem_poor)
		{
			id = "svs_crystal_heap_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack_poor)
		{
			id = "svs_super_pack_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem_poor)
		{
			id = "svs_gold_handfull_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem_poor)
		{
			id = "svs_gold_sack_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem_poor)
		{
			id = "svs_gold_chest_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem_poor)
		{
			id = "svs_gold_heap_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem_rich)
		{
			id = "svs_crystal_handfull_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem_rich)
		{
			id = "svs_crystal_sack_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem_rich)
		{
			id = "svs_crystal_chest_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem_rich)
		{
			id = "svs_crystal_heap_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack_rich)
		{
			id = "svs_super_pack_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem_rich)
		{
			id = "svs_gold_handfull_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem_rich)
		{
			id = "svs_gold_sack_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem_rich)
		{
			id = "svs_gold_chest_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem_rich)
		{
			id = "svs_gold_heap_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperDeal)
		{
			id = "svs_super_deal";
		}
		return id;
	}

	/// <summary>
	/// This is the only table with a branch for every GamePurchases member, so on AppleStore no
	/// kind falls back to the default.
	/// </summary>
	private static string GetPurchaseId_AppleStore(PurchaseHelper.GamePurchases purchaseType)
	{
		var id = "nope";

		if (purchaseType == PurchaseHelper.GamePurchases.SmallGold)
		{
			id = "com.dortador.svs.buy.gold1tier";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.MediumGold)
		{
			id = "com.dortador.svs.buy.gold2tier";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.BigGold)
		{
			id = "com.dortador.svs.buy.gold3tier";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.LiveRestore)
		{
			id = "com.dortador.svs.buy.restore_battles";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.WeekLives)
		{
			id = "com.dortador.svs.buy.subscription.week";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.MonthLives)
		{
			id = "com.dortador.svs.buy.subscription.month";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.HalfYearLives)
		{
			id = "com.dortador.svs.buy.subscription.halfyear";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.YearLives)
		{
			id = "com.dortador.svs.buy.year.lives";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem)
		{
			id = "com.dortador.svs.buy.first_crystal_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem)
		{
			id = "com.dortador.svs.buy.second_crystal_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem)
		{
			id = "com.dortador.svs.buy.third_crystal_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem)
		{
			id = "com.dortador.svs.buy.fourth_crystal_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack)
		{
			id = "com.dortador.svs.buy.super_pack";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem)
		{
			id = "com.dortador.svs.buy.first_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem)
		{
			id = "com.dortador.svs.buy.second_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem)
		{
			id = "com.dortador.svs.buy.third_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem)
		{
			id = "com.dortador.svs.buy.fourth_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem_poor)
		{
			id = "com.dortador.svs.buy.first_crystal_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem_poor)
		{
			id = "com.dortador.svs.buy.second_crystal_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem_poor)
		{
			id = "com.dortador.svs.buy.third_crystal_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem_poor)
		{
			id = "com.dortador.svs.buy.fourth_crystal_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack_poor)
		{
			id = "com.dortador.svs.buy.super_pack_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem_poor)
		{
			id = "com.dortador.svs.buy.first_gold_group_poor1";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem_poor)
		{
			id = "com.dortador.svs.buy.second_gold_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem_poor)
		{
			id = "com.dortador.svs.buy.third_gold_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem_poor)
		{
			id = "com.dortador.svs.buy.fourth_gold_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem_rich)
		{
			id = "com.dortador.svs.buy.first_crystal_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem_rich)
		{
			id = "com.dortador.svs.buy.second_crystal_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem_rich)
		{
			id = "com.dortador.svs.buy.third_crystal_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem_rich)
		{
			id = "com.dortador.svs.buy.fourth_crystal_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack_rich)
		{
			id = "com.dortador.svs.buy.super_pack_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem_rich)
		{
			id = "com.dortador.svs.buy.first_gold_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem_rich)
		{
			id = "com.dortador.svs.buy.second_gold_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem_rich)
		{
			id = "com.dortador.svs.buy.third_gold_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem_rich)
		{
			id = "com.dortador.svs.buy.fourth_gold_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperDeal)
		{
			id = "com.dortador.svs.buy.super_deal";
		}
		return id;
	}

	/// <summary>
	/// Used by GooglePlay, YandexStore, UnityAdsMarketplace, AmaznStore and WindowsStore.
	/// SmallGold, MediumGold, BigGold and YearLives have no branch and return the default.
	/// </summary>
	private static string GetPurchaseId_GoogleYandexWindows(PurchaseHelper.GamePurchases purchaseType)
	{
		var id = "nope";

		if (purchaseType == PurchaseHelper.GamePurchases.LiveRestore)
		{
			id = "com.dortador.swordvssword.buy.restore_battles";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.WeekLives)
		{
			id = "com.dortador.swordvssword.buy.week.lives";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.MonthLives)
		{
			id = "com.dortador.swordvssword.buy.month.lives";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.HalfYearLives)
		{
			id = "com.dortador.swordvssword.buy.halfyear.lives";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem)
		{
			id = "com.dortador.swordvssword.buy.first_crystal_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem)
		{
			id = "com.dortador.swordvssword.buy.second_crystal_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem)
		{
			id = "com.dortador.swordvssword.buy.third_crystal_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem)
		{
			id = "com.dortador.swordvssword.buy.fourth_crystal_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack)
		{
			id = "com.dortador.swordvssword.buy.super_pack";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem)
		{
			id = "com.dortador.swordvssword.buy.first_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem)
		{
			id = "com.dortador.swordvssword.buy.second_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem)
		{
			id = "com.dortador.swordvssword.buy.third_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem)
		{
			id = "com.dortador.swordvssword.buy.fourth_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem_poor)
		{
			id = "com.dortador.swordvssword.buy.first_crystal_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem_poor)
		{
			id = "com.dortador.swordvssword.buy.second_crystal_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem_poor)
		{
			id = "com.dortador.swordvssword.buy.third_crystal_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem_poor)
		{
			id = "com.dortador.swordvssword.buy.fourth_crystal_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack_poor)
		{
			id = "com.dortador.swordvssword.buy.super_pack_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem_poor)
		{
			id = "com.dortador.swordvssword.buy.first_gold_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem_poor)
		{
			id = "com.dortador.swordvssword.buy.second_gold_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem_poor)
		{
			id = "com.dortador.swordvssword.buy.third_gold_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem_poor)
		{
			id = "com.dortador.swordvssword.buy.fourth_gold_group_poor";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem_rich)
		{
			id = "com.dortador.swordvssword.buy.first_crystal_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem_rich)
		{
			id = "com.dortador.swordvssword.buy.second_crystal_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem_rich)
		{
			id = "com.dortador.swordvssword.buy.third_crystal_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem_rich)
		{
			id = "com.dortador.swordvssword.buy.fourth_crystal_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack_rich)
		{
			id = "com.dortador.swordvssword.buy.super_pack_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem_rich)
		{
			id = "com.dortador.swordvssword.buy.first_gold_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem_rich)
		{
			id = "com.dortador.swordvssword.buy.second_gold_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem_rich)
		{
			id = "com.dortador.swordvssword.buy.third_gold_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem_rich)
		{
			id = "com.dortador.swordvssword.buy.fourth_gold_group_rich";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperDeal)
		{
			id = "com.dortador.swordvssword.buy.super_deal";
		}
		return id;
	}

	/// <summary>
	/// The gold tiers, LiveRestore, the lives kinds and the crystal items use numeric item codes.
	/// The gold items, SuperPack and SuperDeal reuse the strings from
	/// GetPurchaseId_GoogleYandexWindows. YearLives gets its own marker, and every _poor and _rich
	/// variant returns the default.
	/// </summary>
	private static string GetPurchaseId_SamsungStore(PurchaseHelper.GamePurchases purchaseType)
	{
		
		var id = "nope";

		if (purchaseType == PurchaseHelper.GamePurchases.LiveRestore)
		{
			id = "000001019576";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SmallGold)
		{
			id = "000001003616";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.MediumGold)
		{
			id = "000001003617";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.BigGold)
		{
			id = "000001003618";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.WeekLives)
		{
			id = "000001019577";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.MonthLives)
		{
			id = "000001019578";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.HalfYearLives)
		{
			id = "000001019579";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.YearLives)
		{
			id = "none";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem)
		{
			id = "000001019584";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem)
		{
			id = "000001019581";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem)
		{
			id = "000001019582";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem)
		{
			id = "000001019583";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FirstGoldItem)
		{
			id = "com.dortador.swordvssword.buy.first_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SecondGoldItem)
		{
			id = "com.dortador.swordvssword.buy.second_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.ThirdGoldItem)
		{
			id = "com.dortador.swordvssword.buy.third_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.FourthGoldItem)
		{
			id = "com.dortador.swordvssword.buy.fourth_gold_group";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack)
		{
			id = "com.dortador.swordvssword.buy.super_pack";
		}
		else if (purchaseType == PurchaseHelper.GamePurchases.SuperDeal)
		{
			id = "com.dortador.swordvssword.buy.super_deal";
		}
		return id;
	}

	/// <summary>
	/// Asks the active store to consume purchases it still reports as open, by id. The list holds
	/// 31 of the 36 kinds. WeekLives, MonthLives, HalfYearLives, YearLives and SuperDeal are left
	/// out, so they are never passed here.
	/// </summary>
	public static void CheckNotEndedPurchases()
	{
		PurchaseHelper.GamePurchases[] array = new PurchaseHelper.GamePurchases[31]
		{
			PurchaseHelper.GamePurchases.LiveRestore, 
			PurchaseHelper.GamePurchases.SmallGold, 
			PurchaseHelper.GamePurchases.MediumGold, 
			PurchaseHelper.GamePurchases.BigGold,
			PurchaseHelper.GamePurchases.FirstCrystalItem, 
			PurchaseHelper.GamePurchases.SecondCrystalItem, 
			PurchaseHelper.GamePurchases.ThirdCrystalItem, 
			PurchaseHelper.GamePurchases.FourthCrystalItem, 
			PurchaseHelper.GamePurchases.FirstGoldItem, 
			PurchaseHelper.GamePurchases.SecondGoldItem, 
			PurchaseHelper.GamePurchases.ThirdGoldItem, 
			PurchaseHelper.GamePurchases.FourthGoldItem, 
			PurchaseHelper.GamePurchases.SuperPack, 
			PurchaseHelper.GamePurchases.FirstCrystalItem_poor, 
			PurchaseHelper.GamePurchases.SecondCrystalItem_poor, 
			PurchaseHelper.GamePurchases.ThirdCrystalItem_poor, 
			PurchaseHelper.GamePurchases.FourthCrystalItem_poor, 
			PurchaseHelper.GamePurchases.FirstGoldItem_poor, 
			PurchaseHelper.GamePurchases.SecondGoldItem_poor, 
			PurchaseHelper.GamePurchases.ThirdGoldItem_poor, 
			PurchaseHelper.GamePurchases.FourthGoldItem_poor, 
			PurchaseHelper.GamePurchases.SuperPack_poor, 
			PurchaseHelper.GamePurchases.FirstCrystalItem_rich, 
			PurchaseHelper.GamePurchases.SecondCrystalItem_rich, 
			PurchaseHelper.GamePurchases.ThirdCrystalItem_rich, 
			PurchaseHelper.GamePurchases.FourthCrystalItem_rich, 
			PurchaseHelper.GamePurchases.FirstGoldItem_rich, 
			PurchaseHelper.GamePurchases.SecondGoldItem_rich, 
			PurchaseHelper.GamePurchases.ThirdGoldItem_rich, 
			PurchaseHelper.GamePurchases.FourthGoldItem_rich, 
			PurchaseHelper.GamePurchases.SuperPack_rich
		};
		
		// Each block compares the same single store setting, so at most one of them runs per call.
		if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
		{
			// Every id goes through GetPurchaseId with the current store's table, so for
			// GooglePlay these are the shared Google table strings.
			for (var i = 0; i < array.Length; i++)
			{
				GPPurchaseComponent.ConsumeNotEndedPurchase(GetPurchaseId(array[i]));
			}
		}
		if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexStore)
		{
			for (var i = 0; i < array.Length; i++)
			{
				YandexStoreComponent.ConsumeNotEndedPurchase(GetPurchaseId(array[i]));
			}
		}
		if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.NokiaStore)
		{
			for (var i = 0; i < array.Length; i++)
			{
				NokiaXStore.ConsumeNotEndedPurchase(GetPurchaseId(array[i]));
			}
		}
		if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AppleStore)
		{
			// The Apple component takes no ids and handles its open purchases in this one call.
			IosPurchaseComponent.ConsumeNotEndedPurchases();
		}
	}

	/// <summary>
	/// Holds the reference prices as plain numbers. They serve as the fallback in
	/// GetPurchasePriceUnit, the basis of GetPriceString, the AppsFlyer event value and the
	/// analytics price. Every member has a case, so the 0 default applies only to an integer cast
	/// to GamePurchases that matches no member.
	/// </summary>
	private static float GetPrice(PurchaseHelper.GamePurchases purchase)
	{
		var price = 0f;

		switch (purchase)
		{

			case PurchaseHelper.GamePurchases.SmallGold:
			{
				price = 5;
				break;
			}
			case PurchaseHelper.GamePurchases.MediumGold:
			{
				price = 10;
				break;
			}
			case PurchaseHelper.GamePurchases.BigGold:
			{
				price = 20;
				break;
			}
			case PurchaseHelper.GamePurchases.YearLives:
			{
				price = 30;
				break;
			}
			case PurchaseHelper.GamePurchases.LiveRestore:
			{
				price = 1;
				break;
			}
			case PurchaseHelper.GamePurchases.WeekLives:
			{
				price = 4;
				break;
			}
			case PurchaseHelper.GamePurchases.MonthLives:
			{
				price = 5;
				break;
			}
			case PurchaseHelper.GamePurchases.HalfYearLives:
			{
				price = 20;
				break;
			}
			case PurchaseHelper.GamePurchases.FirstCrystalItem:
			{
				price = 2;
				break;
			}
			case PurchaseHelper.GamePurchases.SecondCrystalItem:
			{
				price = 10;
				break;
			}
			case PurchaseHelper.GamePurchases.ThirdCrystalItem:
			{
				price = 20;
				break;
			}
			case PurchaseHelper.GamePurchases.FourthCrystalItem:
			{
				price = 50;
				break;
			}
			case PurchaseHelper.GamePurchases.FirstGoldItem:
			{
				price = 1;
				break;
			}
			case PurchaseHelper.GamePurchases.SecondGoldItem:
			{
				price = 5;
				break;
			}
			case PurchaseHelper.GamePurchases.ThirdGoldItem:
			{
				price = 15;
				break;
			}
			case PurchaseHelper.GamePurchases.FourthGoldItem:
			{
				price = 50;
				break;
			}
			case PurchaseHelper.GamePurchases.SuperPack:
			{
				price = 100;
				break;
			}
			// The _poor tiers start at 2.5f, a fractional price, which GetPriceString prints as
			// 2.49.
			case PurchaseHelper.GamePurchases.FirstCrystalItem_poor:
			{
				price = 2.5f;
				break;
			}
			case PurchaseHelper.GamePurchases.SecondCrystalItem_poor:
			{
				price = 5;
				break;
			}
			case PurchaseHelper.GamePurchases.ThirdCrystalItem_poor:
			{
				price = 10;
				break;
			}
			case PurchaseHelper.GamePurchases.FourthCrystalItem_poor:
			{
				price = 25;
				break;
			}
			case PurchaseHelper.GamePurchases.FirstGoldItem_poor:
			{
				price = 2.5f;
				break;
			}
			case PurchaseHelper.GamePurchases.SecondGoldItem_poor:
			{
				price = 5;
				break;
			}
			case PurchaseHelper.GamePurchases.ThirdGoldItem_poor:
			{
				price = 10;
				break;
			}
			case PurchaseHelper.GamePurchases.FourthGoldItem_poor:
			{
				price = 25;
				break;
			}
			case PurchaseHelper.GamePurchases.SuperPack_poor:
			{
				price = 50;
				break;
			}
			case PurchaseHelper.GamePurchases.FirstCrystalItem_rich:
			{
				price = 10;
				break;
			}
			case PurchaseHelper.GamePurchases.SecondCrystalItem_rich:
			{
				price = 20;
				break;
			}
			case PurchaseHelper.GamePurchases.ThirdCrystalItem_rich:
			{
				price = 40;
				break;
			}
			case PurchaseHelper.GamePurchases.FourthCrystalItem_rich:
			{
				price = 100;
				break;
			}
			case PurchaseHelper.GamePurchases.FirstGoldItem_rich:
			{
				price = 10;
				break;
			}
			case PurchaseHelper.GamePurchases.SecondGoldItem_rich:
			{
				price = 20;
				break;
			}
			case PurchaseHelper.GamePurchases.ThirdGoldItem_rich:
			{
				price = 40;
				break;
			}
			case PurchaseHelper.GamePurchases.FourthGoldItem_rich:
			{
				price = 100;
				break;
			}
			case PurchaseHelper.GamePurchases.SuperPack_rich:
			{
				price = 200;
				// At 200 this is the highest reference price, so GetPriceString's largest result
				// is 199.99.
				break;
			}
			case PurchaseHelper.GamePurchases.SuperDeal:
			{
				// SuperDeal shares the lowest reference price, 1, with LiveRestore and
				// FirstGoldItem.
				price = 1;
				break;
			}
			default:
			break;
		}
		return price;
	}

	/// <summary>
	/// Shows one cent below the reference price. For example, SmallGold 5 becomes 4.99 and
	/// FirstCrystalItem_poor 2.5 becomes 2.49. float.ToString uses the current culture, so the
	/// decimal separator may be a comma, and float rounding decides the printed digits.
	/// </summary>
	public static string GetPriceString(PurchaseHelper.GamePurchases purchase)
	{
		return (GetPrice(purchase) - 0.01f).ToString();
	}

	public static void OnProductRestored(PluginConstants.PurchaseTransactionResult purchaseResult)
	{
		return;
	}

	/// <summary>
	/// Only logs the refunded id; no balance, saved list or flag is changed here.
	/// </summary>
	public static void OnProductRefund(string productId)
	{
		Debug.Log("Refund: " + productId);
		return;
	}

	/// <summary>
	/// Works back from the store's product id by trying every GamePurchases value through
	/// GetPurchaseId for the current store. Enum.GetValues yields them in ascending numeric order,
	/// and the first match wins, so ids within one store table need to differ for the right kind to
	/// be recorded.
	/// </summary>
	private static void OnProductPurchased(string productId)
	{
		foreach(PurchaseHelper.GamePurchases gamePurchase in Enum.GetValues(typeof (PurchaseHelper.GamePurchases)))
		{
			if (GetPurchaseId(gamePurchase) != productId)
			{
				continue;
			}
			// The kind is saved to preferences before any server call. It then stays pending until
			// ProcessPurchaseServerResponse removes it after a successful reply.
			GamePreferences.gamePreferences.unprocessedPurchases.Add(gamePurchase);
			GamePreferences.SavePreferences();
			var purchaseName = gamePurchase.ToString();
			var price = GetPrice(gamePurchase);
			// The event carries the kind's enum name and its reference price as text, for example
			// BigGold and 20, not the store's localized price.
			AppsFlyerComponent.sendEvent(purchaseName, price.ToString());
			// PlayerData.preferences may not exist yet at this point, hence the null check.
			// ProcessPurchaseServerResponse sets the same flag on success.
			if (PlayerData.preferences != null)
			{
				PlayerData.preferences.isHaveAnyPurchase = true;
			}
			// Ends the search at the first match, so at most one kind is recorded per callback.
			break;
		}
		// Runs even when no kind matched, so any completed purchase also retries older pending
		// kinds. Only a reply of exactly "Success" starts processing; any other reply leaves the
		// saved list for a later ProcessSavedPurchases call.
		ServerOperations.CallUniversallCommand("Ping", new string[0], new string[0], new ServerResponseDelegate((string response) =>
			{
				if (response == "Success")
				{
					ProcessSavedPurchases();
				}
				return;
			})
		);
	}

	/// <summary>
	/// Can be called repeatedly. A kind already in purchasesInProcessing is skipped, so this path
	/// never sends it again while its reply is outstanding. The saved list is not changed here;
	/// entries leave it only on a successful server reply.
	/// </summary>
	public static void ProcessSavedPurchases()
	{
		if (GamePreferences.gamePreferences.unprocessedPurchases != null)
		{
			foreach(PurchaseHelper.GamePurchases gamePurchase in GamePreferences.gamePreferences.unprocessedPurchases)
			{
				if (!purchasesInProcessing.Contains(gamePurchase))
				{
					ProcessPurchaseOnServer(gamePurchase);
				}
			}
		}
	}

	/// <summary>
	/// keys and values are parallel arrays matched by position, so a new field must be added at the
	/// same index in both. purchase_type carries the enum's numeric value, not its XmlEnum text, so
	/// SuperDeal is sent as 35.
	/// </summary>
	private static void ProcessPurchaseOnServer(PurchaseHelper.GamePurchases purchaseType)
	{
		// The kind is marked before the request goes out, so ProcessSavedPurchases will not send
		// it again while this one is pending.
		purchasesInProcessing.Add(purchaseType);
		var keys = new string[4]{"purchase_bundle", "purchase_description", "client_build_version", "purchase_type"};
		var values = new string[4]
		{
			GetPurchaseId(purchaseType), 
			purchaseType.ToString(), 
			MainInterface.GetClientBuildVersion(), 
			((int)purchaseType).ToString()
		};
		// The closure captures purchaseType, so the handler knows which kind the reply concerns
		// even when the reply has no purchase_type field.
		ServerOperations.CallUniversallCommand("process_purchase", keys, values, new ServerResponseDelegate((string response) =>
			{
				ProcessPurchaseServerResponse(response, purchaseType);
			})
		);
	}

	/// <summary>
	/// Decodes the reply as a JSON object whose numeric fields are unboxed as double and then
	/// truncated to int. The default argument 0 is LiveRestore, so a caller that passes only the
	/// response is treated as LiveRestore unless the reply names a type.
	/// </summary>
	public static void ProcessPurchaseServerResponse(string response, PurchaseHelper.GamePurchases purchaseType = 0)
	{
		var result = (IDictionary)MiniJSON_dortador.jsonDecode(response);

		// Any operation_result other than exactly Success skips every grant, so the kind stays
		// saved for a later retry.
		if ((string)result["operation_result"] == "Success")
		{
			// The banners refresh on every successful reply, before any grant below is applied.
			BannersLayer.UpdateContent();
			
			if (result.Contains("purchase_type"))
			{
				// A purchase_type in the reply takes precedence over the argument; for example
				// 35.0 becomes SuperDeal.
				purchaseType = (PurchaseHelper.GamePurchases)(int)(double)result["purchase_type"];
			}

			// Completing SuperDeal also marks it as just completed and removes the stored deal
			// data.
			if (purchaseType == PurchaseHelper.GamePurchases.SuperDeal)
			{
				SuperDealData.is_just_completed = true;
				SuperDealData.Remove();
			}


			// Each grant field is optional and applied only when present. The crystal and gold
			// numbers are passed to the animated setters after truncation to int.
			if (result.Contains("live_data"))
			{
				PlayerData.preferences.ParseLiveData((IDictionary)result["live_data"]);
			}
			if (result.Contains("crystal_data"))
			{
				PlayerData.preferences.SetCrystalWithAnimation((int)(double)result["crystal_data"]);
			}
			if (result.Contains("gold_data"))
			{
				PlayerData.preferences.SetGoldWithAnimation((int)(double)result["gold_data"]);
			}
			// When double_purchase is present and true, a DoublePurchase notification is queued
			// with the kind's numeric value, and processing continues normally.
			if (result.Contains("double_purchase") && (bool)result["double_purchase"])
			{
				InGameNotifications.AddToQueue(InGameNotifications.Type.DoublePurchase, (int)purchaseType, 1, true, InGameNotifications.WaitFor.Nothing);
			}
			// List.Remove drops only the first matching entry, so if the same kind was saved
			// twice, one copy stays for the next pass.
			GamePreferences.gamePreferences.unprocessedPurchases.Remove(purchaseType);
			PlayerData.preferences.isHaveAnyPurchase = true;
			GamePreferences.SavePreferences();
			// Analytics receive the kind's name, its id for the current store and its reference
			// price, for example MonthLives with 5.
			CustomAnalytics.LogPurchase(purchaseType);
			CustomAnalytics.FinishSuccessfullPurchase(purchaseType.ToString(), GetPurchaseId(purchaseType), (float)GetPrice(purchaseType));
			ShopSectionMoneyLayer.UpdateUIContent();
		}
		// This runs whether or not the reply reported success. A failed kind therefore leaves the
		// in-flight set but stays in unprocessedPurchases for the next ProcessSavedPurchases pass.
		// The value used is purchaseType after any override from the reply.
		purchasesInProcessing.Remove(purchaseType);
	}

	/// <summary>
	/// The guards run in order. With no network the call returns silently. If the purchase system
	/// is not initialized, it is initialized and the call returns without buying, so the player
	/// must try again. When the Lansato mode check and the is_embryo flag both hold, a login starts
	/// and the purchase dialog is hidden.
	/// </summary>
	public static void ShopMakePurchase(PurchaseHelper.GamePurchases product)
	{
		if (!BaseFunctions.IsNetworkAvailable())
		{
			return;
		}
		if (!PurchaseManager.isSystemInicialized)
		{
			InitPurchaseSystem();
			return;
		}
		if (LansatoLogic.IsLansatoMode() && Tele2GCComponent.is_embryo)
		{
			LansatoLogic.LoginByLansato(true);
			PurchaseProcessDialogLayer.HideIfExist();
			return;
		}
		if (isPurchaseStarted)
		{
			return;
		}
		// The flag is set before the store call and cleared only by its result callback.
		// UpdateUIContent then passes the outcome to every listening dialog.
		isPurchaseStarted = true;
		PurchaseManager.StartPurchaseProductWithVerify(GetPurchaseId(product), new PluginConstants.PurchaseTransactionResultDelegate((PluginConstants.PurchaseTransactionResult purchaseResult) =>
			{
				isPurchaseStarted = false;
				UpdateUIContent(purchaseResult);
				return;
			})
		, true);
	}

	/// <summary>
	/// The shop balances refresh only on TransactionSuccess, but all four dialogs receive every
	/// result, failures included.
	/// </summary>
	private static void UpdateUIContent(PluginConstants.PurchaseTransactionResult purchaseResult)
	{
		if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
		{
			ShopSectionMoneyLayer.UpdateUIContent();
		}
		NotEnoughGoldDialogLayer.OnPurchaseProcessed(purchaseResult);
		NotEnoughCrystalsDialogLayer.OnPurchaseProcessed(purchaseResult);
		NotEnoughBattlesDialogLayer.OnPurchaseProcessed(purchaseResult);
		PurchaseProcessDialogLayer.OnPurchaseProcessed(purchaseResult);
		return;
	}

	/// <summary>
	/// The XmlEnum names make XmlSerializer write each member as its number plus 10, for example
	/// LiveRestore as 10 and SuperDeal as 45. Code and the server's purchase_type use the plain
	/// values 0 to 35. Changing a member's number or its XmlEnum text changes what saved XML or the
	/// server refers to.
	/// </summary>
	[Serializable]
	public enum GamePurchases
	{
		/// <summary>
		/// Every member follows the plus-10 rule, so a new member would take the next number and an
		/// XmlEnum text of that number plus 10 to keep the pattern.
		/// </summary>
		[XmlEnum(@"10")]
		LiveRestore = 0,
		[XmlEnum(@"11")]
		SmallGold = 1,
		[XmlEnum(@"12")]
		MediumGold = 2,
		[XmlEnum(@"13")]
		BigGold = 3,
		[XmlEnum(@"14")]
		WeekLives = 4,
		[XmlEnum(@"15")]
		MonthLives = 5,
		[XmlEnum(@"16")]
		HalfYearLives = 6,
		[XmlEnum(@"17")]
		YearLives = 7,
		[XmlEnum(@"18")]
		FirstCrystalItem = 8,
		[XmlEnum(@"19")]
		SecondCrystalItem = 9,
		[XmlEnum(@"20")]
		ThirdCrystalItem = 10,
		[XmlEnum(@"21")]
		FourthCrystalItem = 11,
		[XmlEnum(@"22")]
		SuperPack = 12,
		[XmlEnum(@"23")]
		FirstGoldItem = 13,
		[XmlEnum(@"24")]
		SecondGoldItem = 14,
		[XmlEnum(@"25")]
		ThirdGoldItem = 15,
		[XmlEnum(@"26")]
		FourthGoldItem = 16,
		[XmlEnum(@"27")]
		FirstCrystalItem_poor = 17,
		[XmlEnum(@"28")]
		SecondCrystalItem_poor = 18,
		[XmlEnum(@"29")]
		ThirdCrystalItem_poor = 19,
		[XmlEnum(@"30")]
		FourthCrystalItem_poor = 20,
		[XmlEnum(@"31")]
		SuperPack_poor = 21,
		[XmlEnum(@"32")]
		FirstGoldItem_poor = 22,
		[XmlEnum(@"33")]
		SecondGoldItem_poor = 23,
		[XmlEnum(@"34")]
		ThirdGoldItem_poor = 24,
		[XmlEnum(@"35")]
		FourthGoldItem_poor = 25,
		[XmlEnum(@"36")]
		FirstCrystalItem_rich = 26,
		[XmlEnum(@"37")]
		SecondCrystalItem_rich = 27,
		[XmlEnum(@"38")]
		ThirdCrystalItem_rich = 28,
		[XmlEnum(@"39")]
		FourthCrystalItem_rich = 29,
		[XmlEnum(@"40")]
		SuperPack_rich = 30,
		[XmlEnum(@"41")]
		FirstGoldItem_rich = 31,
		[XmlEnum(@"42")]
		SecondGoldItem_rich = 32,
		[XmlEnum(@"43")]
		ThirdGoldItem_rich = 33,
		[XmlEnum(@"44")]
		FourthGoldItem_rich = 34,
		/// <summary>
		/// This is the highest value, so Enum.GetValues in OnProductPurchased tries it last.
		/// </summary>
		[XmlEnum(@"45")]
		SuperDeal = 35
	}
}
