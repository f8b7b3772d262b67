using System.Collections.Generic;
using System;

using System.Collections;

using UnityEngine;

#if UNITY_WSA
#endif

#if UNITY_MOBILE

#endif

public class CurrencyCatalog 
{
    public static int crystalsToGoldExchangeRate = 100;
    public static float[] crystalsExchangeValue;

    private static int[][] crystalsInMainPurchasePerTitle;

    public static int[] CrystalsInMainPurchase
    {
        get
        {
            if (crystalsInMainPurchasePerTitle != null && crystalsInMainPurchasePerTitle.Length > 0)
            {
                int translatedLevel = Mathf.Min(PlayerData.preferences.level, crystalsInMainPurchasePerTitle.Length - 1);
                return crystalsInMainPurchasePerTitle[translatedLevel];
            }
            return null;
        }
    }

    private static int[][] goldShopAmmountsPerTitle;

    public static int[] GoldShopAmmounts
    {
        get
        {
            if (goldShopAmmountsPerTitle != null && goldShopAmmountsPerTitle.Length > 0)
            {
                int translatedLevel = Mathf.Min(PlayerData.preferences.level, goldShopAmmountsPerTitle.Length - 1);
                return goldShopAmmountsPerTitle[translatedLevel];
            }
            return null;
        }
    }

   
    ///
    /// battles, gold, superpack, crystals
    ///
    public static PurchaseHelper.GamePurchases[] order_battles = new PurchaseHelper.GamePurchases[0];
    public static PurchaseHelper.GamePurchases[] order_gold = new PurchaseHelper.GamePurchases[0];
    public static PurchaseHelper.GamePurchases[] order_superpack = new PurchaseHelper.GamePurchases[0];
    public static PurchaseHelper.GamePurchases[] order_crystals = new PurchaseHelper.GamePurchases[0];

    public static int[] crystalsExchangeCount
    {
        get
        {
            int[] exchangeCount = new int[crystalsExchangeValue.Length];
            for (int i = 0; i < crystalsExchangeValue.Length; i++)
            {
                if (crystalsExchangeValue[i] > 1)
                {
                    exchangeCount[i] = (int) crystalsExchangeValue[i];
                }
                else
                {
                    exchangeCount[i] = (int) Mathf.Ceil(crystalsExchangeValue[i]*PlayerData.preferences.crystallsCount);
                }
            }

            return exchangeCount;
        }
    }

    public static bool LoadAllCatalog(object catalogData)
    {
        try
        {
            IDictionary castedCatalog = (IDictionary)catalogData;

            IList crystalsInPurchaseCatalog = (IList)castedCatalog["crystals_in_purchase_per_title"];
            crystalsInMainPurchasePerTitle = new int[crystalsInPurchaseCatalog.Count][];
            for (int i = 0; i < crystalsInPurchaseCatalog.Count; i++)
            {
                IList level = (IList) crystalsInPurchaseCatalog[i];
                crystalsInMainPurchasePerTitle[i] = new int[level.Count];
                for (int j = 0; j < level.Count; j++)
                {
                    crystalsInMainPurchasePerTitle[i][j] = (int) (Double) level[j];
                }
            }

            IList goldShopCatalog = (IList)castedCatalog["gold_in_purchase_per_title"];
            goldShopAmmountsPerTitle = new int[goldShopCatalog.Count][];
            for (int i = 0; i < goldShopCatalog.Count; i++)
            {
                IList level = (IList)goldShopCatalog[i];
                goldShopAmmountsPerTitle[i] = new int[level.Count];
                for (int j = 0; j < level.Count; j++)
                {
                    goldShopAmmountsPerTitle[i][j] = (int)(Double)level[j];
                }
            }

            IList exchangeValue = (IList) castedCatalog["crystals_exchange_value"];
            crystalsExchangeValue = new float[exchangeValue.Count];
            for (int i = 0; i < exchangeValue.Count; i++)
            {
                    crystalsExchangeValue[i] = (float)(Double)exchangeValue[i];
            }

            crystalsToGoldExchangeRate = (int) (Double) castedCatalog["crystals_to_gold_exchange_rate"];

            if (castedCatalog.Contains("most_popular"))
            {
                IList mostPopular = (IList)castedCatalog["most_popular"];
                mostPopularPurchases = new PurchaseHelper.GamePurchases[mostPopular.Count];
                for (int i = 0; i < mostPopularPurchases.Length; i++)
                {
                    mostPopularPurchases[i] = (PurchaseHelper.GamePurchases) (int) (Double) mostPopular[i];
                }
            }

            if (castedCatalog.Contains("gold_bonus"))
            {
                IList mostPopular = (IList)castedCatalog["gold_bonus"];
                goldPurchaseBonus = new int[mostPopular.Count];
                for (int i = 0; i < goldPurchaseBonus.Length; i++)
                {
                    goldPurchaseBonus[i] = (int)(Double)mostPopular[i];
                }
            }

            if (castedCatalog.Contains("crystals_bonus"))
            {
                IList mostPopular = (IList)castedCatalog["crystals_bonus"];
                crystalsPurchaseBonus = new int[mostPopular.Count];
                for (int i = 0; i < crystalsPurchaseBonus.Length; i++)
                {
                    crystalsPurchaseBonus[i] = (int)(Double)mostPopular[i];
                }
            }

            if (castedCatalog.Contains("product_order"))
            {
                IDictionary productOrder = (IDictionary) castedCatalog["product_order"];

                if (productOrder.Contains("battles"))
                {
                    IList order = (IList)productOrder["battles"];
                    order_battles = new PurchaseHelper.GamePurchases[order.Count];
                    for (int i = 0; i < order.Count; i++)
                    {
                        order_battles[i] = (PurchaseHelper.GamePurchases)(int)(Double)order[i];
                    }
                }

                if (productOrder.Contains("gold"))
                {
                    IList order = (IList)productOrder["gold"];
                    order_gold = new PurchaseHelper.GamePurchases[order.Count];
                    for (int i = 0; i < order.Count; i++)
                    {
                        order_gold[i] = (PurchaseHelper.GamePurchases)(int)(Double)order[i];
                    }
                }

                if (productOrder.Contains("superpack"))
                {
                    IList order = (IList)productOrder["superpack"];
                    order_superpack = new PurchaseHelper.GamePurchases[order.Count];
                    for (int i = 0; i < order.Count; i++)
                    {
                        order_superpack[i] = (PurchaseHelper.GamePurchases)(int)(Double)order[i];
                    }
                }

                if (productOrder.Contains("crystals"))
                {
                    IList order = (IList)productOrder["crystals"];
                    order_crystals = new PurchaseHelper.GamePurchases[order.Count];
                    for (int i = 0; i < order.Count; i++)
                    {
                        order_crystals[i] = (PurchaseHelper.GamePurchases)(int)(Double)order[i];
                    }
                }
            }
        }
#if UNITY_EDITOR
        catch (Exception er)
#else
        catch
#endif
        {
            Debug.LogError("CurrencyCatalog load error");
#if UNITY_EDITOR
            Debug.Log(er.Message);
#endif
            return false;
        }
        return true;
    }

    public static bool IsPurchasePopular(PurchaseHelper.GamePurchases purchase)
    {
        for (int i = 0; i < mostPopularPurchases.Length; i++)
        {
            if (mostPopularPurchases[i] == purchase)
            {
                return true;
            }
        }
        return false;
    }

    public static PurchaseHelper.GamePurchases[] mostPopularPurchases;
    public static int[] goldPurchaseBonus;
    public static int[] crystalsPurchaseBonus;

    public static int GetGoldBonus(int tier)
    {
        if (goldPurchaseBonus != null && goldPurchaseBonus.Length > tier)
        {
            return goldPurchaseBonus[tier];
        }
        return 0;
    }

    public static int GetCrystalBonus(int tier)
    {
        if (crystalsPurchaseBonus != null && crystalsPurchaseBonus.Length > tier)
        {
            return crystalsPurchaseBonus[tier];
        }

        return 0;
    }
}
