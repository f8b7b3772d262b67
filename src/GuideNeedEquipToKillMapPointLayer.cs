/*
 * Warns players whose combined count of owned weapons, shields and armors is below a threshold set
 * for each point, before three early map fights. The player can then close the warning, open the
 * equipment menu or continue into the fight. IsNeedShow stores the point and dialog state in
 * static fields on every call, and the Next button later reuses them to reopen that point's
 * interface, so IsNeedShow must run before the layer is shown. Every exit fades the girl image and
 * hides the dialog before Hide, and hiding resumes the guide sequence.
 */
using UnityEngine;

public class GuideNeedEquipToKillMapPointLayer : BaseLayer
{
	public UnityEngine.UI.Text helpText;
	
	[SerializeField] DialogComponent dialog;
	[SerializeField] ImageLoader girl;

	static MapCatalog.MapPoint lastPoint;
	static BaseMapDialog.DialogState lastDialogState;

	public static bool IsNeedShow(MapCatalog.MapPoint point, BaseMapDialog.DialogState dialogState)
	{
		lastPoint = point;
		lastDialogState = dialogState;

		// Example: one weapon, two shields and one armor give 4, which triggers at "Monster_1_1"
		// (below 5) and "Master_1" (below 6) but not at "Monster_1_0" (below 4).
		int partsCount = 0;
		partsCount += PlayerData.preferences.weaponsInfo.Count;
		partsCount += PlayerData.preferences.shieldsInfo.Count;
		partsCount += PlayerData.preferences.armorsInfo.Count;

		if (point.id == "Monster_1_0" && point.PlayerSatisfiesTheConditions() && partsCount < 4)
		{
			return true;
		}
		else if (point.id == "Monster_1_1" && point.PlayerSatisfiesTheConditions() && partsCount < 5)
		{
			return true;
		}
		else if (point.id == "Master_1" && point.PlayerSatisfiesTheConditions() && partsCount < 6)
		{
			return true;
		}

		return false;
	}

	protected override void Init()
	{
		depth_level = 30;
	}

	protected override void OnShow()
	{
		HandleBackAction ();

		dialog.ShowContent();

		girl.SetImgeColorAlpha(1);
		girl.ShowImage(null);

		OnResize();

		// OnFinishHiding clears this guide turn by handing control back to the sequence loop.
		GuideManager.is_guide_in_process = true;
	}

	protected override void OnFinishHiding()
	{
		GuideManager.GuidesSequenceLoop ();
	}

	public override bool OnBackActionApply()
	{
		Timer.Add (0.3f, delegate(float anim) {
			girl.SetImgeColorAlpha(1-anim);
		}, null);

		dialog.HideContent(delegate
		        {
			        Hide ();
		        });

		return true;
	}

	public void OnCloseButtonClick()
	{
		OnBackActionApply ();
	}

	public void OnArsenalButtonClick()
	{
		Timer.Add (0.3f, delegate(float anim) {
			girl.SetImgeColorAlpha(1-anim);
		}, null);
		
		dialog.HideContent(delegate
		        {
			        Hide ();
			        // The equipment menu opens only after the dialog has finished hiding.
			        BaseMenu.Show<EquipMenu>();
		        });
	}

	public void OnNextButtonClick()
	{
		Timer.Add (0.3f, delegate(float anim) {
			girl.SetImgeColorAlpha(1-anim);
		}, null);
		
		dialog.HideContent(delegate
		{
			Hide ();
			// This reopens the interface with the point and state saved by the most recent
			// IsNeedShow call.
			MapInfo.OpenInterace(lastPoint, lastDialogState, true);
		});
	}

	protected override void OnResize()
	{	
		helpText.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
	}
}
