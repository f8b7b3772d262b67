using System;
using UnityEngine.UI;

/// <summary>
/// Tells the player why his clan changed. The cause comes from the server (or is kept in the guide
/// states while the player is in a battle): 1 invite accepted, 2 kicked out, 3 clan disbanded,
/// 4 left the clan.
/// </summary>
public class ClanChangeDialogLayer : BaseLayer {
	public static ClanChangeDialogLayer instance;

	public DialogComponent contentScript;
	public Text titleText;
	public Text descriptionText;

	const string CAUSE_GUIDE_NAME = "clan_id_change_cause";

	int cause = 0;

	/// <summary>
	/// Returns true when the dialog is shown. During a battle the cause is kept for the next start
	/// sequence instead.
	/// </summary>
	public static bool ProcessChangeClanId(int _cause) {
		if (_cause <= 0) {
			return false;
		}
		if (BaseMenu.current_menu is BattleMenuUI || BaseMenu.current_menu is BattleResultMenu || BaseMenu.current_menu is LoginMenuUI) {
			PlayerData.preferences.guides.SetGuideState(CAUSE_GUIDE_NAME, _cause);
			return false;
		}
		PlayerData.preferences.guides.SetGuideState(CAUSE_GUIDE_NAME, 0);
		BaseLayer.Show<ClanChangeDialogLayer>();
		instance.cause = _cause;
		instance.UpdateText();
		return true;
	}

	protected override void Init() {
		depth_level = 30;
		instance = this;
	}

	protected override void OnShow() {
		HandleBackAction();
		UpdateText();
		contentScript.ShowContent();
	}

	void UpdateText() {
		titleText.text = Localizations.GetString(LocalizationEnum.Clan, 0);
		switch (cause) {
		case 1:
			descriptionText.text = Localizations.GetString(LocalizationEnum.ClanInviteAcceptedLabel, 0);
			break;
		case 2:
			descriptionText.text = Localizations.GetString(LocalizationEnum.KickedFromClan, 0);
			break;
		case 3:
			descriptionText.text = Localizations.GetString(LocalizationEnum.ClanDestroyed, 0);
			break;
		default:
			descriptionText.text = Localizations.GetString(LocalizationEnum.LeaveFromClanSuccess, 0);
			break;
		}
	}

	public override bool OnBackActionApply() {
		CloseDialog();
		return true;
	}

	public void CloseDialog() {
		contentScript.HideContent(delegate() {
			Hide();
		});
	}
}
