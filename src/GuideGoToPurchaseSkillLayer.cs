/*
 * Guide step pointing at the arsenal button. It places a button copy and a tapping hand over
 * NavigationLayer's Arsenal button, then after one second shows a dialog and fades in a girl
 * image. The hand appears only when the dialog finishes showing. Clicking the copy fades the girl
 * out, hides the dialog, sets the main guide to GoToShop and lets GuideManager show the next step.
 * The back action opens the exit dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuideGoToPurchaseSkillLayer : BaseLayer
{
    public Text dialogText;
		[SerializeField]
		private DialogComponent dialog;
		[SerializeField]
		private Image girl;
		[SerializeField]
		private Transform shopButton;
		[SerializeField]
		private GuideHandComponent helpHand;

    protected override void Init()
    {
        depth_level = 50;
    }

    protected override void OnResize()
    {
        // The aspect factor is recalculated before it is used as the copy's uniform scale.
        MetaMenu.instance.RecalcAspectRatioK();
        shopButton.localScale = Vector3.one* MetaMenu.aspect_ratio_k;

        dialogText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);
    }


    protected override void OnShow()
    {
        // World positions are copied, so the copy and the hand sit over the real button regardless
        // of their parents.
        Vector2 pos = NavigationLayer.instance.button_Arsenal.transform.position;
        shopButton.localScale = NavigationLayer.instance.button_Arsenal.transform.localScale;
        shopButton.position = pos;
        helpHand.transform.position = pos;
        // Runs after the scale copy above, so the copy ends up with the aspect-factor scale rather
        // than the Arsenal button's.
        OnResize();
        helpHand.gameObject.SetActive(false);
        dialog.gameObject.SetActive(false);        
        girl.gameObject.SetActive(false);
        girl.color = new Color(1f, 1f, 1f, 0f);
        Timer.Add(1f, delegate
        {
            dialog.gameObject.SetActive(true);
            // The hand is activated only in the dialog's show callback, so it cannot appear before
            // the dialog is visible.
            dialog.ShowContent(new Action(() =>
            {
                helpHand.gameObject.SetActive(true);
                helpHand.HideHand(1f);
                helpHand.StartUsualClickAnimation();
            }));
            girl.gameObject.SetActive(true);
            girl.color = new Color(1f, 1f, 1f, 0f);
            Timer.Add(0.6f, delegate (float anim)
            {
                this.girl.color = new Color(1f, 1f, 1f, anim);
            }, delegate
            {
                this.girl.color = new Color(1f, 1f, 1f, 1f);
            });
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G912ShopGuide);
        });
        HandleBackAction();
    }
    
    public void OnShopButtonClick()
    {
        Timer.Add(0.6f, delegate (float anim)
        {
            girl.color = new Color(1f, 1f, 1f, 1f-anim);
        }, delegate
        {
            girl.color = new Color(1f, 1f, 1f, 0f);
        });
        // Only the dialog is hidden here, with no callback; this method does not hide the layer
        // itself.
        dialog.HideContent(null);
        PlayerData.Guides.MainGuide = Guides.MainState.GoToShop;
        GuideManager.ShowMainGuide();
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G913GoToShop);
    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }
}
