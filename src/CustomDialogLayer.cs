using System;
using UnityEngine;

/// <summary>
/// Dialog of the map points that have no dialog of their own. The zero-lives panel is shown only in
/// the LivesEnded state; Repeat sends the point to the server.
/// </summary>
public class CustomDialogLayer : BaseLayer
{
	public static CustomDialogLayer instance;

	public DialogComponent contentScript;
	public GameObject LivesZero;

	private MapCatalog.MapPoint currentPoint;
	private BaseMapDialog.DialogState dialogState;

	protected override void Init()
	{
		instance = this;
		depth_level = 30;
		if (contentScript.button_close != null)
		{
			contentScript.button_close.onClick.AddListener(delegate
			{
				CloseDialog();
			});
		}
		if (contentScript.onBackPressedEvent != null)
		{
			contentScript.onBackPressedEvent.AddListener(delegate
			{
				CloseDialog();
			});
		}
	}

	protected override void OnShow()
	{
		HandleBackAction();
	}

	/// <summary>
	/// Ignored until the layer has been shown once.
	/// </summary>
	public static void SetMapPoint(MapCatalog.MapPoint point, BaseMapDialog.DialogState newState)
	{
		if (instance != null)
		{
			instance.currentPoint = point;
			instance.dialogState = newState;

			instance.LivesZero.SetActive(newState == BaseMapDialog.DialogState.LivesEnded);
			// While the server processes the point a tap beside the dialog does not close it.
			instance.contentScript.is_bg_exit_enabled = newState != BaseMapDialog.DialogState.ProcessingOnServer;
			instance.contentScript.ShowContent(null);
		}
	}

	public void Repeat()
	{
		MapInfo.ProcessMapPoint(currentPoint.id);
	}

	public void CloseDialog(Action onClosed = null)
	{
		contentScript.HideContent(delegate
		{
			Hide();
			if (onClosed != null)
			{
				onClosed();
			}
		});
	}

	public override bool OnBackActionApply()
	{
		CloseDialog();
		return true;
	}
}
