/*
 * A depth-30 waiting dialog that plays its show animation while a purchase runs. It closes with
 * the hide animation when OnPurchaseProcessed reports any result, and the back action is consumed
 * without closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseProcessDialogLayer : BaseLayer
{
    public static PurchaseProcessDialogLayer instance;
    protected override void Init()
    {
        depth_level = 30;
    }
    public DialogComponent contentScript;
    public Text processPurchaseLabel;
    public QuadProcessBar processPurchaseBar;
    public static void OnPurchaseProcessed(PluginConstants.PurchaseTransactionResult transactionResult)
    {
        if (instance != null && BaseLayer.IsDisplayed<PurchaseProcessDialogLayer>())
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
        contentScript.ShowContent(() =>
        {
        });
    }

    public void CloseDialog()
    {
        contentScript.HideContent(() =>
        {
            Hide();
        });
    }
    
    public override bool OnBackActionApply()
    {
        // Returning true consumes the back press without closing, so back cannot dismiss the
        // dialog mid-purchase.
        return true;
    }

    public static void HideIfExist()
    {
        // Hides straight through the layer registry, skipping the hide animation that CloseDialog
        // plays.
        if (BaseLayer.IsDisplayed<PurchaseProcessDialogLayer>())
        { 
            registered_layers[typeof(PurchaseProcessDialogLayer)].Hide();
        }
    }
}
