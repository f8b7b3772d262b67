using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Waits for an opponent: while shown the player is marked ready to battle on the server, which
/// starts the battle when it pairs him. Cancel (or back) takes the mark off and leaves.
/// </summary>
public class FindOpponentLayer : BaseLayer
{
	public Text textSearch;
	public Text textTime;
	public Button buttonCancel;

	float search_time = 0f;

	protected override void Init()
	{
		buttonCancel.onClick.AddListener(OnButtonCancel);
	}

	protected override void OnShow()
	{
		HandleBackAction();
		search_time = 0f;
		textTime.text = "0:00";
		ServerOperations.SendToServerReadyToBattleStatus(true, null);
		GoogleAnalytics.SetScreen("find_opponent");
	}

	void Update()
	{
		search_time += Time.deltaTime;
		int seconds = (int)search_time;
		textTime.text = (seconds / 60) + ":" + (seconds % 60 + 100).ToString().Substring(1);
	}

	public void OnButtonCancel()
	{
		ServerOperations.SendToServerReadyToBattleStatus(false, null);
		BaseMenu.Show<MultiplayerMenu>();
	}

	public override bool OnBackActionApply()
	{
		OnButtonCancel();
		return true;
	}
}
