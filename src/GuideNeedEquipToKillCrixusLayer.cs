/*
 * Decides once whether to warn a player before the "Master_0" map point, then shows a warning
 * dialog that can be closed only after its prompt has faded in. IsNeedShow switches the
 * "crixus_alert" guide from NotViewed to NotPlayed the first time the point qualifies, so the
 * check can pass at most once. It returns true only when the player owns exactly one weapon, one
 * shield and one armor. Show sets the global guide flag before opening the layer, and hiding hands
 * control back to GuideManager.GuidesSequenceLoop.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideNeedEquipToKillCrixusLayer : BaseLayer
{
	bool isCanBeClosed;
	public Text helpText;
	
	[SerializeField] DialogComponent dialog;
	[SerializeField] Image girl;
	[SerializeField] Text needToContinueLabel;


	public static bool IsNeedShow(MapCatalog.MapPoint point)
	{
		if (point.id == "Master_0" 
			&& point.PlayerSatisfiesTheConditions() 
			&& PlayerData.preferences.guides["crixus_alert"] == Guides.NotViewed
			)
		{
			// This is set before the equipment test, so a player who already has more gear also
			// uses up the guide and is not checked again.
			PlayerData.preferences.guides["crixus_alert"] = Guides.NotPlayed;

			if (PlayerData.preferences.weaponsInfo.Count == 1
				&& PlayerData.preferences.shieldsInfo.Count == 1
				&& PlayerData.preferences.armorsInfo.Count == 1)
			{
				return true;
			}
		}

		return false;
	}


	public static void Show()
	{
		GuideManager.is_guide_in_process = true;
		BaseLayer.Show<GuideNeedEquipToKillCrixusLayer>();
	}


	protected override void Init()
	{
		depth_level = 30;
	}

	protected override void OnShow()
	{
		OnResize();

		dialog.ShowContent();

		needToContinueLabel.color = new Color (1,1,1,0);
		Timer.Add (-3, 0.6f, delegate(float anim) {
			needToContinueLabel.color = new Color (1,1,1,anim);
		}, delegate {
			needToContinueLabel.color = new Color (1,1,1,1);
			// Until this fade completes, OnBackActionApply ignores taps and back presses.
			isCanBeClosed = true;
		});

		HandleBackAction ();
		ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.GuideCrixusAlert, 0);
	}

	protected override void OnFinishHiding()
	{
		GuideManager.GuidesSequenceLoop ();
	}

	public override bool OnBackActionApply()
	{
		if (isCanBeClosed)
		{
			Timer.Add (0.3f, delegate(float anim) {
				girl.color = new Color (1,1,1,1-anim);
			}, null);

			dialog.HideContent(delegate
			                   {
				                   Hide ();
			                   });
		}

		// It returns true even while closing is blocked, so the back press is used up and nothing
		// else reacts to it.
		return true;
	}

	public void OnCloseButtonClick()
	{
		OnBackActionApply ();
	}

	protected override void OnResize()
	{	
		helpText.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
	}
}
