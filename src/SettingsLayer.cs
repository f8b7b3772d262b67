/*
 * Settings dialog: OnShow copies the stored sound and music flags into the toggles, and each
 * toggle change writes its flag, calls PlaySound and saves the game preferences. The exit and
 * close buttons first let the dialog hide its content, and only then hide the layer.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings dialog over the current screen: sound and music switches, and the exit button where
/// leaving the game is possible. The switches change the player's preferences at once.
/// </summary>
public class SettingsLayer : BaseLayer
{
	public static SettingsLayer instance;

	public DialogComponent dialog;
	public Toggle soundToggle;
	public Toggle musicToggle;
	public Button exitButton;
	public Button closeButton;

	public static void ShowSettings()
	{
		BaseLayer.Show<SettingsLayer>();
	}

	protected override void Init()
	{
		depth_level = 50;
		instance = this;

		soundToggle.onValueChanged.AddListener(OnSoundChanged);
		musicToggle.onValueChanged.AddListener(OnMusicChanged);
		exitButton.onClick.AddListener(OnExitClick);
		closeButton.onClick.AddListener(OnCloseClick);
	}

	protected override void OnShow()
	{
		soundToggle.isOn = GamePreferences.gamePreferences.isSoundEnable;
		musicToggle.isOn = GamePreferences.gamePreferences.isMusicEnable;
		exitButton.gameObject.SetActive(ExitDialogLayer.IsPossible());

		dialog.ShowContent(null);
		HandleBackAction();
	}

	public void OnSoundChanged(bool is_on)
	{
		// Setting isOn in OnShow fires onValueChanged when the value differs, so this comparison
		// keeps that sync from calling PlaySound and saving again.
		if (GamePreferences.gamePreferences.isSoundEnable != is_on)
		{
			GamePreferences.gamePreferences.isSoundEnable = is_on;
			PlaySound.muteSounds();
			GamePreferences.SavePreferences();
		}
	}

	public void OnMusicChanged(bool is_on)
	{
		if (GamePreferences.gamePreferences.isMusicEnable != is_on)
		{
			GamePreferences.gamePreferences.isMusicEnable = is_on;
			PlaySound.muteMusic();
			GamePreferences.SavePreferences();
		}
	}

	public void OnExitClick()
	{
		// Hide runs in the callback after HideContent finishes, so the layer stays up while its
		// content closes; only then does the exit dialog open.
		dialog.HideContent(() => {
			Hide();
			ExitDialogLayer.ShowExitLayer();
		});
	}

	public void OnCloseClick()
	{
		dialog.HideContent(() => {
			Hide();
		});
	}

	/// <summary>
	/// Back acts like the close button; returning true reports that the press was handled.
	/// </summary>
	public override bool OnBackActionApply()
	{
		OnCloseClick();
		return true;
	}
}
