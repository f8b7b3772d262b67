/*
 * Shows a depth-30 dialog offering four gold packs taken from CurrencyCatalog.order_gold.
 * ShowDialog records a callback that CloseDialog invokes after the content hide animation. The
 * back action or any purchase result sent to OnPurchaseProcessed closes it. Picking a pack runs a
 * two-stage animation and then passes the chosen element to
 * ShopSectionMoneyLayer.OnSelectStartTrade.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughGoldDialogLayer : BaseLayer
{
    public static NotEnoughGoldDialogLayer instance;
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
        BaseLayer.Show<NotEnoughGoldDialogLayer>();
        // Assumes Awake already set instance during Show, and replaces any callback left from an
        // earlier showing.
        instance.finish_action = action;
    }

    public static void OnPurchaseProcessed(PluginConstants.PurchaseTransactionResult transactionResult)
    {
        // Closes only while displayed, regardless of the transaction result.
        if (instance != null && BaseLayer.IsDisplayed<NotEnoughGoldDialogLayer>())
        {
            instance.CloseDialog();
        }
    }

    void Awake()
    {
        instance = this;
        HandleBackAction();
    }

    protected override void OnShow()
    {
        processPurchaseLabel.gameObject.SetActive(false);
        processPurchaseBar.gameObject.SetActive(false);

        // A purchase click leaves the panel at -510, so this returns it to -3.
        mainPanelObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -3);

        // Requires at least four entries in purchaseElements and in order_gold.
        purchaseElements[0].SetProductNRow(CurrencyCatalog.order_gold[0], 0);
        purchaseElements[1].SetProductNRow(CurrencyCatalog.order_gold[1], 0);
        purchaseElements[2].SetProductNRow(CurrencyCatalog.order_gold[2], 0);
        purchaseElements[3].SetProductNRow(CurrencyCatalog.order_gold[3], 0);

        // Taps stay blocked until ShowContent finishes, when its callback re-enables the buttons.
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

        GoogleAnalytics.SetScreen("not_enough_gold");
    }

    public void CloseDialog()
    {
        // The layer hides and finish_action runs only once the hide animation has completed.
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
        // Slides the panel from -3 to -510 over 0.25 s (for t = 0.5, y = -256.5), then scales the
        // label and bar in over 0.3 s, and finally starts the trade. purchaseIndex must be 0 to 3.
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
