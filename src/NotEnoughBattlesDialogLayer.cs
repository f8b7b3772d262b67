/*
 * Shows a depth-30 dialog with four battle packs from CurrencyCatalog.order_battles, a countdown
 * to the next regenerated life, and a banner layer placed above it. ShowDialog stores a callback
 * that CloseDialog runs after the hide animation. CloseDialog is reached by the back action, by a
 * finished purchase through OnPurchaseProcessed, or when the countdown hits "00:00". Tapping a
 * pack slides the panel away, pops in a progress label and bar, and then starts the trade through
 * ShopSectionMoneyLayer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughBattlesDialogLayer : BaseLayer
{
    public static NotEnoughBattlesDialogLayer instance;
    protected override void Init()
    {
        depth_level = 30;
    }
    public DialogComponent contentScript;
    public GameObject mainPanelObject;
    public Text processPurchaseLabel;
    public Text timeLabel;
    public QuadProcessBar processPurchaseBar;

    public MoneyScrollElement[] purchaseElements;

    Action actionAfterClosing;

    public static void ShowDialog(Action action)
    {
        BaseLayer.Show<NotEnoughBattlesDialogLayer>();
        // Relies on Awake having set instance by the time Show returns. The new callback replaces
        // any earlier one.
        instance.actionAfterClosing = action;
    }

    /// <summary>
    /// Closes the dialog whatever the transaction result, but only while it is displayed.
    /// </summary>
    public static void OnPurchaseProcessed(PluginConstants.PurchaseTransactionResult transactionResult)
    {
        if (instance != null && BaseLayer.IsDisplayed<NotEnoughBattlesDialogLayer>())
        { 
            instance.CloseDialog();
        }      
    }

    /// <summary>
    /// timerText is the localized prefix cached once in Awake. currentTime is the last value read
    /// from GetTimeToRegenerateLive.
    /// </summary>
    string timerText;
    string currentTime;
    void Awake()
    {
        timerText = Localizations.GetString(LocalizationEnum.GUI_117, 0) + " ";
        instance = this;
        HandleBackAction();
    }

    void Update()
    {
        // Once "00:00" is reached, polling stops until OnShow reloads currentTime, so CloseDialog
        // fires only once per showing.
        if (currentTime != "00:00")
        {
            currentTime = PlayerData.preferences.GetTimeToRegenerateLive();
            timeLabel.text = timerText + currentTime;
            if (currentTime == "00:00")
            { 
                CloseDialog();
            }
        }
    }

    protected override void OnShow()
    {
        currentTime = PlayerData.preferences.GetTimeToRegenerateLive();
        processPurchaseLabel.gameObject.SetActive(false);
        processPurchaseBar.gameObject.SetActive(false);

        // OnPurchaseClick leaves the panel at y = -510, so it is put back at its resting y = -3
        // here.
        mainPanelObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -3);

        // Exactly four rows are filled, so both purchaseElements and order_battles need at least
        // four entries.
        purchaseElements[0].SetProductNRow(CurrencyCatalog.order_battles[0], 0);
        purchaseElements[1].SetProductNRow(CurrencyCatalog.order_battles[1], 0);
        purchaseElements[2].SetProductNRow(CurrencyCatalog.order_battles[2], 0);
        purchaseElements[3].SetProductNRow(CurrencyCatalog.order_battles[3], 0);

        // Buttons stay disabled until ShowContent's completion callback, so a tap cannot start a
        // purchase during the intro animation.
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

        var banner_layer = BaseLayer.Show<BannerOnNotEnoughLivesLayer>();
        // Moving the banner to last sibling makes it render above its siblings.
        banner_layer.transform.SetAsLastSibling();
        BannerOnNotEnoughLivesLayer.UpdateContent();

        GoogleAnalytics.SetScreen("not_enough_battles");
    }

    /// <summary>
    /// The banner is hidden at once. The layer hides and the callback runs only after the content
    /// hide animation, and the callback is not cleared.
    /// </summary>
    public void CloseDialog()
    {
        BannerOnNotEnoughLivesLayer.HideIfExist();
        contentScript.HideContent(() =>
        {
            Hide();
            if (actionAfterClosing != null)
            { 
                actionAfterClosing();
            }
        });
    }

    public override bool OnBackActionApply()
    {
        CloseDialog();
        return true;
    }

    /// <summary>
    /// A 0.25 s SmoothStep slide moves the panel from y = -3 to -510; for t = 0.5, y = -256.5. Then
    /// a 0.3 s scale from 0 to 1 brings in the label and bar, and the trade starts last.
    /// purchaseIndex must be 0 to 3.
    /// </summary>
    public void OnPurchaseClick(int purchaseIndex)
    {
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
