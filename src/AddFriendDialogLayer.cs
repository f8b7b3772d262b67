/*
 * One layer instance, stored in Init, serves every showing. ShowWithParameters shows it through
 * BaseLayer, which runs Init only on first load and OnShow on each showing, and then fills in the
 * request and finish actions, the avatar and the name. The button texts come from static strings
 * that SetButtonsText sets beforehand, and they take effect at the next OnShow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks about a player shown by his avatar, title and name. The confirm button runs the caller's
/// request, which reports back through the action it is handed; the dialog then closes and runs the
/// finish action. Cancel only closes and runs the finish action.
/// </summary>
public class AddFriendDialogLayer : BaseLayer
{
	public static AddFriendDialogLayer instance;

	public DialogComponent dialog;
	public AvatarComponent avatar;
	public Text nameText;
	public Text captionText;
	public Text confirmText;
	public Text cancelText;
	public Button confirmButton;
	public Button cancelButton;

	static string caption_string = string.Empty;
	static string confirm_string = string.Empty;
	static string cancel_string = string.Empty;

	Action<Action<string>> request_action;
	Action finish_action;

	public static void SetButtonsText(string caption, string confirm, string cancel)
	{
		caption_string = caption;
		confirm_string = confirm;
		cancel_string = cancel;
	}

	public static void ShowWithParameters(int level, AvatarData avatarData, string name, Action<Action<string>> _request_action, Action _finish_action)
	{
		BaseLayer.Show<AddFriendDialogLayer>();
		// instance is set by Init on the first Show, so these lines must come after the Show call
		// above.
		instance.request_action = _request_action;
		instance.finish_action = _finish_action;
		instance.avatar.titleId = level;
		instance.avatar.avatarData = avatarData;
		instance.avatar.UpdateImages();
		instance.nameText.text = name;
	}

	public static void SetZPosition(float z)
	{
		if (instance != null)
		{
			Vector3 position = instance.transform.localPosition;
			instance.transform.localPosition = new Vector3(position.x, position.y, z);
		}
	}

	protected override void Init()
	{
		depth_level = 30;
		instance = this;
		confirmButton.onClick.AddListener(OnConfirmClick);
		cancelButton.onClick.AddListener(OnCancelClick);
	}

	protected override void OnShow()
	{
		captionText.text = caption_string;
		confirmText.text = confirm_string;
		cancelText.text = cancel_string;
		confirmButton.interactable = true;
		dialog.ShowContent(null);
		HandleBackAction();
	}

	public void OnConfirmClick()
	{
		// The button is disabled so a second click cannot start another request while the first
		// waits for its reply; OnShow enables it again for the next showing.
		confirmButton.interactable = false;
		if (request_action != null)
		{
			// The result string is not read, so any reply closes the dialog.
			request_action(delegate(string result) {
				CloseDialog();
			});
		}
		else
		{
			CloseDialog();
		}
	}

	public void OnCancelClick()
	{
		CloseDialog();
	}

	public override bool OnBackActionApply()
	{
		OnCancelClick();
		return true;
	}

	void CloseDialog()
	{
		// Hide and the finish action run only after the content's hiding animation ends.
		dialog.HideContent(() => {
			Hide();
			// The finish action is taken and both actions are cleared before it runs, so a finish
			// action that shows the dialog again keeps the new actions it sets.
			Action finish = finish_action;
			finish_action = null;
			request_action = null;
			if (finish != null)
			{
				finish();
			}
		});
	}
}
