/*
 * Presents the time-limited super deal offer. OnShow fills the bonus, gold, subscription days,
 * crystals and price from SuperDealData and the purchase helpers, then loads three sprite atlases
 * one after another before revealing and animating the content. Update counts down to
 * SuperDealData.available_till on the circle timer and closes the dialog once that time has
 * passed. Buying opens PurchaseProcessDialogLayer and starts the purchase. Closing happens only
 * while the content is fully shown and not hiding, and it resumes the start-screen awards sequence
 * when isOpenedOnStartScreen is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SuperDealDialogLayer : BaseLayer
{
    public DialogComponent dialog_content;

    public RectTransform main_panel;
    public Button button_back;
    public Text bonus_text;
    public GoldDigitsComponent gold_count;
    public Text battles_count;
    public Text battles_count_shadow;
    public GoldDigitsComponent crystals_count;
    public CircleTimerComponent circle_timer;

    public Text text_price;
    public Text text_price_shadow;

    /// <summary>
    /// Read by CloseDialog to decide whether StartAwardsMenu.TryStartSequence runs after the hide.
    /// </summary>
    public static bool isOpenedOnStartScreen = false;

    /// <summary>
    /// A price longer than 6 characters gets font size 80, otherwise 120. For example, "$ 4.99" (6
    /// chars) gets 120 and "$ 19.99" (7) gets 80.
    /// </summary>
    const int landscape_price_max_length = 6;

    protected override void Init()
    {
        depth_level = 30;
    }

    protected override void OnShow()
    {
        HandleBackAction();
        if (SuperDealData.IsAvailable())
        {
            bonus_text.text = "+" + SuperDealData.bonus_percent + "%\n" + Localizations.GetString(LocalizationEnum.GUI_499, 0);
            gold_count.number = SuperDealData.gold_count;

            string battles_text = string.Empty + SuperDealData.subscription_days_count + " " + Localizations.GetString(LocalizationEnum.NewHero_26, 0);
            battles_count.text = battles_text;
            battles_count_shadow.text = battles_text;

            crystals_count.number = SuperDealData.crystals_count;

            circle_timer.max_time = SuperDealData.offer_duration;

            string price = "$ " + PurchaseHelper.GetPriceString(PurchaseHelper.GamePurchases.SuperDeal);
            string price2 = PurchaseManager.getPrice(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.SuperDeal), price);
			// The ruble sign is replaced before the length check, so the longer text counts toward
			// the 6-character rule.
			price2 = price2.Replace("₽", "руб.");

            int fontSize = price2.Length > landscape_price_max_length ? 80 : 120;

            text_price.text = price2;
            text_price.fontSize = fontSize;
            text_price_shadow.text = price2;
            text_price_shadow.fontSize = fontSize;
        }

        // Runs even when the deal is unavailable, using whatever numbers the components already
        // hold.
        gold_count.Create();
        crystals_count.Create();

        // Kept inactive until all three atlases have loaded, then activated and animated in the
        // innermost callback.
        dialog_content.gameObject.SetActive(false);

        BundleSprite.LoadAtlas("newui_gold_digits", null, () =>
        {
            BundleSprite.LoadAtlas("nuwui_superdeal", null, () =>
            {
                BundleSprite.LoadAtlas("newui_itemsicons_money", null, () =>
                {
                    dialog_content.gameObject.SetActive(true);
                    dialog_content.ResetTrackedRenderers();
                    dialog_content.ShowContent(() =>
                    {
                    });
                });
            });
        });

        OnResize();
    }

    protected override void OnResize()
    {
        // Scales the panel by the ratio of the screen aspect to 4:3. At 1920x1080, 1.778 / 1.333
        // gives a scale of about 1.333, and a 4:3 screen gives 1.
        float current_aspect = (float)Screen.width / Screen.height;
        float required_aspect = 4.0f / 3;
        main_panel.localScale = Vector3.one * (current_aspect / required_aspect);

        if (NavigationLayer.instance != null)
        {
            // Mirrors the navigation back button's position and scale when that layer exists.
            button_back.transform.position = NavigationLayer.instance.button_Back.transform.position;
            button_back.transform.localScale = NavigationLayer.instance.button_Back.transform.localScale;
        }
    }

    public void OnButtonBack()
    {
        if (dialog_content.is_showed == true && dialog_content.is_hiding == false)
        {
            CloseDialog();
        }
    }

    public void OnButtonBuy()
    {
        BaseLayer.Show<PurchaseProcessDialogLayer>();
        PurchaseHelper.ShopMakePurchase(PurchaseHelper.GamePurchases.SuperDeal);
    }

    public override bool OnBackActionApply()
    {
        if (dialog_content.is_showed == true && dialog_content.is_hiding == false)
        {
            CloseDialog();
            return true;
        }
        // Returning false leaves the back press unconsumed while the content is animating or
        // hidden.
        return false;
    }

    void Update()
    {
        // Casting to int truncates toward zero, so -0.9 s still gives 0. The dialog therefore
        // closes only from one full second after available_till.
        int seconds_to_end = (int)(SuperDealData.available_till - DateTime.Now).TotalSeconds;
        if (seconds_to_end >= 0)
        {
            circle_timer.SetSeconds(seconds_to_end);
        }
        else
        {
            if (dialog_content.is_showed == true && dialog_content.is_hiding == false)
            {
                CloseDialog();
            }
        }
    }

    public void CloseDialog()
    {
        // Hide, and the optional awards sequence, wait for the content hide animation to complete.
        dialog_content.HideContent(() =>
        {
            Hide();
            if (isOpenedOnStartScreen)
            { 
                StartAwardsMenu.TryStartSequence(null);
            }
        });
    }
}
