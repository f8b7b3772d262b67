/*
 * Modal layer at depth 30 that shows a single leaderboard row's details. The static ShowDetails
 * stores the row and then shows the layer; OnShow copies the row's fields into the texts, avatar
 * and crown. The invite action sends a battle invite only when the player has lives or a health
 * subscription, and otherwise opens the not-enough-battles dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardQuickViewLayer : BaseLayer
{
	public static LeaderBoardQuickViewLayer instance;
	/// <summary>
	/// Static so that ShowDetails can store the row before the layer instance is shown; OnShow
	/// reads it without a null check.
	/// </summary>
	private static LeaderboardShortRowComponent sourceRow;
	
	public DialogComponent            contentScript;
	public AvatarComponent            avatar;
	public CrownComponent             crown;

	public Text                       playerNameText;
	public Text                       playeTitleText;
	public Text                       allBattlesCountText;
	public Text                       winCountText;
	public Text                       scoreCountText;
	
	public static void ShowDetails(LeaderboardShortRowComponent detailedRow)
	{
		sourceRow = detailedRow;
		Show<LeaderBoardQuickViewLayer>();
	}
	
	void Awake()
	{
		instance = this;
	}

	protected override void Init()
	{
		depth_level = 30;
	}

	protected override void OnShow()
	{
		playerNameText.text      = sourceRow.nickname;
		playeTitleText.text      = Localizations.GetString(LocalizationEnum.bb_rank, sourceRow.titleId - 1);
		allBattlesCountText.text = (sourceRow.winCount + sourceRow.loseCount).ToString ();
		winCountText.text        = sourceRow.winCount.ToString();
		scoreCountText.text      = sourceRow.score.ToString();
		avatar.avatarData        = sourceRow.avatarData;
		avatar.UpdateImages();
		
		// Unlike the quick-view component, this always rebuilds the crown, even when the title is
		// the same.
		crown.titleId = sourceRow.titleId;
		crown.UpdateImages();
		
		contentScript.ShowContent(null);
	}

	public void CloseDialog()
	{
		// The layer is hidden only after the content's hide animation calls back.
		contentScript.HideContent(delegate() {
			Hide();
		});
	}

	public void OnProfileClick()
	{
		OtherPlayerProfileMenu.ShowOtherPlayerInfo(sourceRow.serverId);
	}

	public void OnSendInviteClick()
	{
		// Either a positive lives count or a positive subscription value allows the invite.
		if ((PlayerData.preferences.LivesCount > 0) || PlayerData.preferences.healthSubscription > 0)
		{
			ServerOperations.SendBattleInviteNotification(sourceRow.serverId.ToString(), delegate(string jsonString)
			{
				// The dialog closes on any server reply; the reply text is not inspected.
				CloseDialog();
			});
		}
		else
		{
			NotEnoughBattlesDialogLayer.ShowDialog(null);
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoLives, 7);
		}
	}
}
