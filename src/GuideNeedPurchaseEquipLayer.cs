/*
 * Shows a hint that the player should buy equipment, with a prompt that fades in. Each time it
 * appears it logs a statistics event, and dismissing it runs an optional callback supplied by the
 * caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideNeedPurchaseEquipLayer : BaseLayer
{
	public Text helpText;
	
	[SerializeField] DialogComponent dialog;
	[SerializeField] Image girl;
	[SerializeField] Text needToContinueLabel;

	System.Action endAction = null;


	public static void Show(System.Action exitAction)
	{
		// Show returns the layer instance, so the callback is attached to the layer that was just
		// shown. A null callback is allowed.
		BaseLayer.Show <GuideNeedPurchaseEquipLayer> ().endAction = exitAction;
	}


	protected override void Init()
	{
		depth_level = 30;
	}

	protected override void OnShow()
	{
		dialog.ShowContent();

		girl.color = new Color (1,1,1,1);
		needToContinueLabel.color = new Color (1,1,1,0);
		Timer.Add (-3, 0.6f, delegate(float anim) {
			needToContinueLabel.color = new Color (1,1,1,anim);
		}, delegate {
			needToContinueLabel.color = new Color (1,1,1,1);
		});

		HandleBackAction ();
		ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.GuideNeedEquip, 0);
	}

	public override bool OnBackActionApply()
	{
		// Unlike the other warning layers, there is no fade-in gate here, so back closes the hint
		// at once.
		Timer.Add (0.3f, delegate(float anim) {
			girl.color = new Color (1,1,1,1-anim);
		}, null);

		dialog.HideContent(delegate
		                   {
			                   Hide ();
		                   });

		// The callback runs immediately, while the dialog is still hiding, not after Hide.
		if (endAction != null)
			endAction ();

		return true;
	}
	
	public void OnCloseButtonClick()
	{
		OnBackActionApply ();
	}

	protected override void OnResize()
	{	
		helpText.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
	}
}
