/*
 * Holds one limited-time offer in static fields. MessageListener reads "superdeal_data" from a
 * server message, turns the remaining seconds into an absolute expiry time and copies the reward
 * counts. IsAvailable and ShowUIDialog read that state, and Remove clears it. A flag is raised
 * when an offer arrives while none was stored. SetFakeData fills the same fields with fixed
 * values.
 */
using System;
using UnityEngine;

public class SuperDealData
{
    public static DateTime available_till;
    public static int offer_duration = 0; //Продолжительность действия в секундах
    public static int gold_count;
    public static int crystals_count;
    public static int subscription_days_count;
    public static int bonus_percent;

    public static bool is_vse_dorogi_vedut_v_superdeal = false;

    public static bool IsAvailable()
    {
        // Both checks matter: Remove sets offer_duration to 0, so the offer becomes unavailable at
        // once rather than only after the expiry time.
        return offer_duration > 0 && available_till > DateTime.Now;
    }

    public static void SetFakeData()
    {
        if(offer_duration == 0)
        {
            is_vse_dorogi_vedut_v_superdeal = true;
        }

        int remainingTime = 250; //Время до конца действия в секундах
        available_till = DateTime.Now + TimeSpan.FromSeconds(remainingTime);
        offer_duration = 360;          //Продолжительность действия в секундах
        gold_count = 7500;
        crystals_count = 130;
        subscription_days_count = 5;
        bonus_percent = 79;
    }

    public static bool is_just_completed;
    public static void MessageListener(System.Collections.IDictionary messageData)
    {
        // While is_just_completed is set, every message is ignored, including one that would
        // remove the offer.
        if (is_just_completed)
            return;

        if (messageData.Contains("superdeal_data"))
        {
            System.Collections.IDictionary superDealData = (System.Collections.IDictionary)messageData["superdeal_data"];
            // Numbers arrive boxed as double, so they are unboxed to double first and then
            // truncated, e.g. 250.9 becomes 250 seconds.
            int remainingTime = (int)(double)superDealData["offer_last"];
            if (remainingTime > 0)
            {
                // offer_duration is still 0 only when no offer was stored before this update.
                if (offer_duration == 0)
                {
                    is_vse_dorogi_vedut_v_superdeal = true;
                }
                available_till = DateTime.Now + TimeSpan.FromSeconds(remainingTime);
                offer_duration = (int)(double)superDealData["offer_duration"];
                gold_count = (int)(double)superDealData["gold_count"];
                crystals_count = (int)(double)superDealData["crystals_count"];
                subscription_days_count = (int)(double)superDealData["subscription_days_count"];
                bonus_percent = (int)(double)superDealData["bonus_percent"];
            }
            else
            {
                // A remaining time of zero or less clears the stored offer.
                SuperDealData.Remove();
            }
        }
    }

    public static void Remove()
    {
        available_till = DateTime.Now;
        offer_duration = 0;
        is_vse_dorogi_vedut_v_superdeal = false;
    }

    public static bool ShowUIDialog(bool isOpenedInStartMode = false)
    {
        if (IsAvailable())
        {
            is_vse_dorogi_vedut_v_superdeal = false;
            SuperDealDialogLayer.isOpenedOnStartScreen = isOpenedInStartMode;
            BaseLayer.Show<SuperDealDialogLayer>();
            return true;
        }
        return false;
    }

}
