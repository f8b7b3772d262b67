/*
 * Shows the clan's last quest result (completion bar, attack, defence and battle bonuses, gained
 * clan points) once per stored result. Show opens the layer and then stores the finish callback on
 * the static instance that Init assigns. OnShow fills the widgets and clears the pending-result
 * flag. Closing hides the content first and then the layer before the callback runs.
 */
using System;

public class ClanQuestResultDialogLayer : BaseLayer {
	public static	ClanQuestResultDialogLayer	instance;

	public	DialogComponent	contentScript;

	public	UnityEngine.UI.Text	titleText;
	public	UnityEngine.UI.Text[]	descriptionTexts;
	
	public	ProgressBar	completeProgressBar;
	public	GoldDigitsComponent	attackBonusDigits;
	public	GoldDigitsComponent	defenceBonusDigits;
	public	GoldDigitsComponent	battlesBonusDigits;
	public	GoldDigitsComponent	clanPointsDigits;
	
	Action	finish_action;
	public ClanQuestResultDialogLayer() {}

	/// <summary>
	/// Returns false without showing or calling the callback when there is no clan or no pending
	/// result, so the caller must continue on its own.
	/// </summary>
	public static bool Show(Action _finish_action_if_dialog_showed) {
		if (PlayerData.preferences.clan != null && PlayerData.preferences.clan.isLastQuestDataExist) {
			BaseLayer.Show<ClanQuestResultDialogLayer>();
			instance.finish_action = _finish_action_if_dialog_showed;
			return true;
		}
		return false;
	}

	protected override void Init() {
		depth_level = 30;
		instance = this;
	}

	protected override void OnShow() {
		HandleBackAction();

		// A percent of 75 gives a bar value of 0.75 and the label "75%".
		completeProgressBar.SetProgressValue((float)PlayerData.preferences.clan.lastQuestCompletePercent / (float)100, PlayerData.preferences.clan.lastQuestCompletePercent + "%");
		attackBonusDigits.number = PlayerData.preferences.clan.attackBonus;
		attackBonusDigits.Create();
		defenceBonusDigits.number = PlayerData.preferences.clan.defenceBonus;
		defenceBonusDigits.Create();
		battlesBonusDigits.number = PlayerData.preferences.clan.battlesBonus;
		battlesBonusDigits.Create();
		clanPointsDigits.number = PlayerData.preferences.clan.lastQuestGainedClanPoints;
		clanPointsDigits.Create();
		
		contentScript.ShowContent();

		OnResize();
		
		// Clearing the flag makes later Show calls return false until new result data is stored.
		PlayerData.preferences.clan.isLastQuestDataExist = false;
	}
	
	public override bool OnBackActionApply() {
		CloseDialog();
		return true;
	}
	
	protected override void OnResize() {
		titleText.fontSize = DynamicFont.GetFontSizeByAspect(52, 62);
		for (int i = 0; i < descriptionTexts.Length; ++i) {
			descriptionTexts[i].fontSize = DynamicFont.GetFontSizeByAspect(36, 42);
		}
	}

	public void CloseDialog() {
		contentScript.ResetTrackedRenderers();
		// The layer is hidden and the callback runs only after the content finishes hiding.
		contentScript.HideContent(delegate() {
			Hide();
			if (finish_action != null) {
				finish_action();
			}
		});
	}
}
