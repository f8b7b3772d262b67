/*
 * Shows a depth-30 dialog listing four crystal packs from CurrencyCatalog.order_crystals.
 * ShowDialog stores a callback that runs once the hide animation of CloseDialog finishes. The
 * dialog closes on the back action or on any result reported to OnPurchaseProcessed. Choosing a
 * pack animates the panel away and a progress indicator in, then hands the element to
 * ShopSectionMoneyLayer.OnSelectStartTrade.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughCrystalsDialogLayer : BaseLayer
{
    public static NotEnoughCrystalsDialogLayer instance;
    protected override void Init()
    {
        depth_level = 30;
    }
    public DialogComponent contentScript;
    public GameObject mainPanelObject;
    public Text processPurchaseLabel;
    public QuadProcessBar processPurchaseBar;

    public MoneyScrollElement[] purchaseElements;

    Action finish_action;

    public static void ShowDialog(Action action)
    {
        BaseLayer.Show<NotEnoughCrystalsDialogLayer>();
        // Set after Show returns, so it relies on Awake having assigned instance, and it
        // overwrites any previous callback.
        instance.finish_action = action;
    }

    public static void OnPurchaseProcessed(PluginConstants.PurchaseTransactionResult transactionResult)
    {
        if (instance != null && BaseLayer.IsDisplayed<NotEnoughCrystalsDialogLayer>())
        {
            instance.CloseDialog();
        }
    }

    void Awake()
    {
        // Registers the static instance used by ShowDialog and OnPurchaseProcessed.
        instance = this;
        HandleBackAction();
    }
    
    protected override void OnShow()
    {
        processPurchaseLabel.gameObject.SetActive(false);
        processPurchaseBar.gameObject.SetActive(false);

        // Restores the resting y of -3, since a purchase click leaves the panel slid down to -510.
        mainPanelObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -3);

        // Both purchaseElements and order_crystals must hold at least four entries.
        purchaseElements[0].SetProductNRow(CurrencyCatalog.order_crystals[0], 0);
        purchaseElements[1].SetProductNRow(CurrencyCatalog.order_crystals[1], 0);
        purchaseElements[2].SetProductNRow(CurrencyCatalog.order_crystals[2], 0);
        purchaseElements[3].SetProductNRow(CurrencyCatalog.order_crystals[3], 0);

        // Buttons are re-enabled only in the ShowContent completion callback, blocking taps during
        // the intro.
        for (int i = 0; i < purchaseElements.Length; i++)
        {
            purchaseElements[i].GetComponent<Button>().enabled = false;
        }

        instance.contentScript.ShowContent(() =>
        {
            for (int i = 0; i < purchaseElements.Length; i++)
            {
                purchaseElements[i].GetComponent<Button>().enabled = true;
            }
        });

        GoogleAnalytics.SetScreen("not_enough_crystals");
    }

    public void CloseDialog()
    {
        // Hide and the stored callback run only after the content hide animation completes.
        contentScript.HideContent(() =>
        {
            Hide();
            if (finish_action != null)
            {
                finish_action();
            }
        });
    }

    public override bool OnBackActionApply()
    {
        CloseDialog();
        return true;
    }

    public void OnPurchaseClick(int purchaseIndex)
    {
        // The panel slides down over 0.25 s, then the label and bar scale from 0 to 1 over 0.3 s,
        // and only then does the trade start. SmoothStep clamps t, so at t = 0.5 the panel sits at
        // -256.5.
        Timer.Add(0.25f, (float animationTime) =>
        {
            mainPanelObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Mathf.SmoothStep(-3, -510, animationTime));
        }, () =>
        {
            processPurchaseLabel.gameObject.SetActive(true);
            processPurchaseBar.gameObject.SetActive(true);
            processPurchaseLabel.transform.localScale = Vector3.zero;
            processPurchaseBar.transform.localScale = Vector3.zero;
            Timer.Add(0.3f, (animatinTime2) =>
            {
                float scale = Mathf.SmoothStep(0, 1, animatinTime2);
                Vector3 tmp = new Vector3(scale, scale, scale);
                processPurchaseLabel.transform.localScale = tmp;
                processPurchaseBar.transform.localScale = tmp;
            }, () =>
            {
				processPurchaseBar.StartAnimation();
				ShopSectionMoneyLayer.OnSelectStartTrade(purchaseElements[purchaseIndex]);
            });
        });
    }
}
