/*
 * Each Open call increments show_id. Every deferred step (the text timer, the hide callback of
 * Disappear, the check in RunAndClose) compares the id it captured with the current one, so work
 * scheduled for an earlier content is dropped once another Show has replaced it. Open also resets
 * the three button actions, clears action_on_hided and points action_back at the cancel path, so
 * each Show method sets only what its content needs. Init wires the buttons once, and they run
 * whichever action is stored for the current show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The common dialog: each Show call picks one content, fills it and opens the panel. A button
/// runs its action and closes the dialog, unless the action opened the dialog again. action_back
/// is what the back action does for the dialog now shown; action_on_hided runs once, after the
/// dialog has closed, and is cleared by every Show call.
/// </summary>
public class DialogLayer : BaseLayer
{
	public DialogComponent dialog;

	public ContentText content_text;
	public ContentText2Buttons content_text_2buttons;
	public ContentDoublePurchase content_double_purchase;
	public DialogUpgradeOperationContent content_trade_operation;
	public DialogAchievementPublishContent content_achievement_publish;
	public DialogTitleGainedPublishContent content_title_gained_publish;
	public DialogKnightMissionPublishContent content_knight_mission_publish;
	public DialogTournamentWinPublishContent content_tournament_win_publish;
	public DialogMonsterWinPublishContent content_monster_win_publish;

	/// <summary>
	/// Open sets this to the cancel path, while Disappear and ShowWithText set it to null. With
	/// null, OnBackActionApply still returns true, so the back action is consumed without effect.
	/// </summary>
	public static Action action_back;
	/// <summary>
	/// Copied and cleared before it runs, so a callback that opens another dialog can give that
	/// dialog its own.
	/// </summary>
	public static Action action_on_hided;

	static DialogLayer instance;

	Action ok_action;
	Action cancel_action;
	Action publish_action;
	int show_id = 0;

	protected override void Init()
	{
		instance = this;
		depth_level = 40;

		// Every content sits in the dialog's content panel, whose renderers the dialog fades.
		foreach (BaseComponent content in Contents())
		{
			// SetParent with false keeps the local position, rotation and scale, so a content laid
			// out in the scene keeps its layout under contentRect.
			if (!content.transform.IsChildOf(dialog.contentRect))
			{
				content.transform.SetParent(dialog.contentRect, false);
			}
		}

		AddListeners(content_text_2buttons.buttons);
		AddListeners(content_double_purchase.buttons);
		content_trade_operation.button_ok.onClick.AddListener(OnButtonOk);
		content_trade_operation.button_cancel.onClick.AddListener(OnButtonCancel);
		content_achievement_publish.button.onClick.AddListener(OnButtonPublish);
		content_title_gained_publish.button.onClick.AddListener(OnButtonPublish);
		content_knight_mission_publish.button.onClick.AddListener(OnButtonPublish);
		content_tournament_win_publish.button.onClick.AddListener(OnButtonPublish);
		content_monster_win_publish.button.onClick.AddListener(OnButtonPublish);
		// Both are optional, and both take the cancel path, so closing this way runs
		// cancel_action.
		if (dialog.button_close != null)
		{
			dialog.button_close.onClick.AddListener(OnButtonCancel);
		}
		if (dialog.onBackPressedEvent != null)
		{
			dialog.onBackPressedEvent.AddListener(OnButtonCancel);
		}
	}

	/// <summary>
	/// The first button of a content is its ok button and the second its cancel button.
	/// </summary>
	void AddListeners(Button[] buttons)
	{
		// Only the first two buttons of an array get a listener here; any further buttons are left
		// unwired.
		if (buttons.Length > 0)
		{
			buttons[0].onClick.AddListener(OnButtonOk);
		}
		if (buttons.Length > 1)
		{
			buttons[1].onClick.AddListener(OnButtonCancel);
		}
	}

	protected override void OnShow()
	{
		HandleBackAction();
	}

	public override bool OnBackActionApply()
	{
		if (action_back != null)
		{
			action_back();
		}
		return true;
	}

	/// <summary>
	/// A text without buttons; a tap beside it or the back action closes it, but only after
	/// close_delay seconds.
	/// </summary>
	public static void ShowWithText(string text, float close_delay)
	{
		DialogLayer layer = Open(l => l.content_text);
		layer.content_text.text.text = text;
		layer.dialog.is_bg_exit_enabled = false;
		action_back = null;

		// The captured id stops the timer from touching a later dialog: if this show has id 3 and
		// another Show makes it 4 before close_delay ends, the timer sees 4 != 3 and changes
		// nothing.
		int id = layer.show_id;
		Timer.Add(close_delay, delegate
		{
			if (layer.show_id == id)
			{
				layer.dialog.is_bg_exit_enabled = true;
				action_back = Disappear;
			}
		});
	}

	/// <summary>
	/// Empty button texts keep the plain yes and no.
	/// </summary>
	public static void ShowWithText2Buttons(string text, Action ok_action, Action cancel_action, string ok_text = "", string cancel_text = "", bool is_bg_exit_enabled = false)
	{
		DialogLayer layer = Open(l => l.content_text_2buttons);
		layer.content_text_2buttons.txt.text = text;
		layer.content_text_2buttons.btn_ok.text = string.IsNullOrEmpty(ok_text) ? Localizations.GetString(Localizations.kTextYes) : ok_text;
		layer.content_text_2buttons.btn_cancel.text = string.IsNullOrEmpty(cancel_text) ? Localizations.GetString(Localizations.kTextNo) : cancel_text;
		// Defaults to false, overriding the true that Open set, so a tap beside this dialog does
		// nothing unless asked for.
		layer.dialog.is_bg_exit_enabled = is_bg_exit_enabled;
		layer.ok_action = ok_action;
		layer.cancel_action = cancel_action;
	}

	public static void ShowForTradeOperation(EquipmentData eq_data, Action ok_action, Action cancel_action)
	{
		DialogLayer layer = Open(l => l.content_trade_operation);
		layer.content_trade_operation.SetData(eq_data);
		layer.ok_action = ok_action;
		layer.cancel_action = cancel_action;
	}

	public static void ShowForDoublePurchase(PurchaseHelper.GamePurchases purchase, string text, Action on_hided)
	{
		DialogLayer layer = Open(l => l.content_double_purchase);
		// A null or empty text leaves the description as it is, which may be the text from an
		// earlier show.
		if (!string.IsNullOrEmpty(text))
		{
			layer.content_double_purchase.desc.text = text;
		}
		// Must come after Open, because Open clears action_on_hided.
		action_on_hided = on_hided;
	}

	public static void ShowForAchievementPublish(AchievementEntity achievement)
	{
		DialogLayer layer = Open(l => l.content_achievement_publish);
		layer.content_achievement_publish.SetAchievement(achievement);
		// received_awards - 1 picks the post for the award level just received; with
		// received_awards 2, fb_ogid[1] is posted.
		layer.publish_action = delegate
		{
			PostDialog.MakePost(achievement.shape.fb_ogid[achievement.received_awards - 1], achievement.shape.name);
		};
	}

	public static void ShowForTitleGainedPublish(int level_id, Action on_hided)
	{
		DialogLayer layer = Open(l => l.content_title_gained_publish);
		layer.content_title_gained_publish.SetTitle(level_id);
		// Read once SetTitle has filled the caption, and captured now, so the post carries the
		// title shown at this point.
		string title = layer.content_title_gained_publish.text_caption.text;
		layer.publish_action = delegate
		{
			PostDialog.MakePost(PostDialog.title_ogids[level_id], title);
		};
		action_on_hided = on_hided;
	}

	public static void ShowForKnightMissionPublish(MapCatalog.MapPoint point, MapCatalog.FbPost post, Action on_hided)
	{
		DialogLayer layer = Open(l => l.content_knight_mission_publish);
		layer.content_knight_mission_publish.SetKnightType(point, post);
		layer.SetPostPublish(post);
		action_on_hided = on_hided;
	}

	public static void ShowForTournamentWinPublish(MapCatalog.MapPoint point, MapCatalog.FbPost post, Action on_hided)
	{
		DialogLayer layer = Open(l => l.content_tournament_win_publish);
		layer.content_tournament_win_publish.SetTournamentType(point, post);
		layer.SetPostPublish(post);
		action_on_hided = on_hided;
	}

	public static void ShowForMonsterWinPublish(MapCatalog.MapPoint point, MapCatalog.FbPost post, Action on_hided)
	{
		DialogLayer layer = Open(l => l.content_monster_win_publish);
		layer.content_monster_win_publish.SetMonster(point, post);
		layer.SetPostPublish(post);
		action_on_hided = on_hided;
	}

	/// <summary>
	/// Closes the dialog shown now; action_on_hided runs once it has closed.
	/// </summary>
	public static void Disappear()
	{
		if (!IsDisplayed(instance))
		{
			return;
		}
		DialogLayer layer = instance;
		int id = layer.show_id;
		// Clearing this first makes a back press during the hide animation do nothing.
		action_back = null;
		layer.dialog.HideContent(delegate
		{
			// If a Show ran during the hide animation, the new dialog stays open; that Open
			// already cleared this dialog's action_on_hided, so it never runs.
			if (layer.show_id != id)
			{
				return;
			}
			layer.Hide();
			Action on_hided = action_on_hided;
			action_on_hided = null;
			if (on_hided != null)
			{
				on_hided();
			}
		});
	}

	public static void SetZPosition(float z)
	{
		if (instance != null)
		{
			Vector3 position = instance.transform.localPosition;
			instance.transform.localPosition = new Vector3(position.x, position.y, z);
		}
	}

	public void OnButtonOk()
	{
		RunAndClose(ok_action);
	}

	public void OnButtonCancel()
	{
		RunAndClose(cancel_action);
	}

	public void OnButtonPublish()
	{
		RunAndClose(publish_action);
	}

	void RunAndClose(Action action)
	{
		// Clicks that arrive while the panel is hiding are ignored, so one close cannot run an
		// action twice.
		if (dialog.is_hiding)
		{
			return;
		}
		// For example, if ok_action calls ShowWithText2Buttons, show_id goes from 5 to 6 and the
		// new dialog is left open.
		int id = show_id;
		if (action != null)
		{
			action();
		}
		// An action that opened the dialog again keeps it open.
		if (show_id == id)
		{
			Disappear();
		}
	}

	void SetPostPublish(MapCatalog.FbPost post)
	{
		publish_action = delegate
		{
			PostDialog.MakePost(post.ogId, post.LocalizedDescription());
		};
	}

	BaseComponent[] Contents()
	{
		// Every content field must be assigned, because Init and Open dereference each entry of
		// this array.
		return new BaseComponent[] { content_text, content_text_2buttons, content_double_purchase, content_trade_operation, content_achievement_publish, content_title_gained_publish, content_knight_mission_publish, content_tournament_win_publish, content_monster_win_publish };
	}

	/// <summary>
	/// Shows the layer with only the chosen content active and opens the panel.
	/// </summary>
	static DialogLayer Open(Func<DialogLayer, BaseComponent> content_of)
	{
		DialogLayer layer = BaseLayer.Show<DialogLayer>();
		BaseComponent content = content_of(layer);
		layer.show_id++;
		layer.ok_action = null;
		layer.cancel_action = null;
		layer.publish_action = null;
		action_on_hided = null;
		// OnButtonCancel reads cancel_action when it is called, so back runs whatever cancel
		// action the caller sets after Open.
		action_back = layer.OnButtonCancel;

		BaseComponent[] contents = layer.Contents();
		for (int i = 0; i < contents.Length; i++)
		{
			contents[i].gameObject.SetActive(contents[i] == content);
		}
		if (content is DialogContent)
		{
			((DialogContent)content).Resize();
		}
		else
		{
			content.Resize();
		}

		// ShowWithText and ShowWithText2Buttons turn this off again after Open returns.
		layer.dialog.is_bg_exit_enabled = true;
		layer.dialog.ShowContent(null);
		return layer;
	}
}
