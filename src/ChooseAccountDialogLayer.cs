using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// When a social account is already linked to another game account and both have gone far in the
/// main guide, the player picks which one to keep: the one on this device or the linked one. The
/// other is merged into it and the login starts again.
/// </summary>
public class ChooseAccountDialogLayer : BaseLayer
{
	public static ChooseAccountDialogLayer instance;

	public DialogComponent dialog;
	public Text deviceAccountNameText;
	public Text deviceAccountLevelText;
	public Text linkedAccountNameText;
	public Text linkedAccountLevelText;
	public Button deviceAccountButton;
	public Button linkedAccountButton;

	IDictionary linked_player_data;
	IDictionary merge_data;

	public static void Show(IDictionary playerData, IDictionary mergeData)
	{
		BaseLayer.Show<ChooseAccountDialogLayer>();
		instance.linked_player_data = playerData;
		instance.merge_data = mergeData;
		instance.UpdateContent();
	}

	protected override void Init()
	{
		depth_level = 60;
		instance = this;
		deviceAccountButton.onClick.AddListener(OnDeviceAccountClick);
		linkedAccountButton.onClick.AddListener(OnLinkedAccountClick);
	}

	protected override void OnShow()
	{
		dialog.ShowContent(null);
	}

	void UpdateContent()
	{
		deviceAccountNameText.text = PlayerData.preferences.playerName;
		deviceAccountLevelText.text = PlayerData.preferences.level.ToString();
		linkedAccountNameText.text = Catalogs.GetStringField(linked_player_data, "name", string.Empty);
		linkedAccountLevelText.text = Catalogs.GetIntField(linked_player_data, "level", 0).ToString();
	}

	/// <summary>
	/// Keeps this device's account: the linked one is merged into it.
	/// </summary>
	public void OnDeviceAccountClick()
	{
		Merge((string)merge_data["another_id"], (string)merge_data["id"]);
	}

	/// <summary>
	/// Keeps the linked account: this device's one is merged into it.
	/// </summary>
	public void OnLinkedAccountClick()
	{
		Merge((string)merge_data["id"], (string)merge_data["another_id"]);
	}

	void Merge(string from_id, string into_id)
	{
		deviceAccountButton.interactable = false;
		linkedAccountButton.interactable = false;
		ServerOperations.CallUniversallCommand("merge_accounts",
			new string[]{"merge_by", "from", "into", "merge_id"},
			new string[]{(string)merge_data["by"], from_id, into_id, (string)merge_data["merge"]},
			delegate(string resp) {
				dialog.HideContent(() => {
					Hide();
				});
				LoginManager.isConnectedToServer = false;
				LoginManager.StartAutoLogin();
			}
		);
	}
}
