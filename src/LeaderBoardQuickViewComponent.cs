/*
 * Shows a quick-view panel for one leaderboard row: name, rank, battle counts, avatar, crown,
 * laurels, invite state and online state. ShowDetails fills the panel and does nothing when the
 * same player's row is passed again. Update re-reads the invite state every frame and polls the
 * server for online status every 10 seconds while a row is set. The close and profile buttons act
 * through MapRandomDialogLayer.instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardQuickViewComponent : MonoBehaviour
{
	public AvatarComponent            avatar;
	public CrownComponent             crown;
	public Text                       playerNameText;
	public Text                       playeTitleText;
	public Text                       allBattlesCountText;
	public Text                       winCountText;
	public Text                       scoreCountText;
	public GameObject                 laurelsObject;
	public ImageLoader                leftLaurels;
	public ImageLoader                rightLaurels;
	public Text 					  inviteStatusLabel;
	public GameObject                 inviteButtonObject;
	public Text                       onlineStatusText;
	public ImageLoader                onlineIcon;

	public Text[] 					  buttonText;

	/// <summary>
	/// Stays null until the first ShowDetails call; Update skips its row work while it is null.
	/// </summary>
	private LeaderboardShortRowComponent sourceRow;
	private float 				timeFromLastUpdateOnline = 0;
	
	public void ShowDetails(LeaderboardShortRowComponent detailedRow)
	{
		// Rows are matched by serverId, so showing the same player again keeps the current online
		// status and does not send a new request.
		if (sourceRow != null && sourceRow.serverId == detailedRow.serverId)
		{
			return;
		}

		sourceRow                = detailedRow;
		playerNameText.text      = sourceRow.nickname;
		// titleId counts from 1, while the rank strings are indexed from 0, so title 3 shows entry
		// 2.
		playeTitleText.text      = Localizations.GetString(LocalizationEnum.bb_rank, sourceRow.titleId - 1);
		allBattlesCountText.text = (sourceRow.winCount + sourceRow.loseCount).ToString ();
		winCountText.text        = sourceRow.winCount.ToString();
		scoreCountText.text      = sourceRow.score.ToString();
		avatar.avatarData        = sourceRow.avatarData;
		avatar.UpdateImages();
		
		// The crown images are rebuilt only when the title actually changes.
		if(crown.titleId != sourceRow.titleId)
		{
			crown.titleId = sourceRow.titleId;
			crown.UpdateImages();
		}
		

		UpdateLaurels();
		UpdateInviteStatus();
		// Shows offline until the server reply arrives.
		SetOnlineStatus(false);
		GetOnlineStatus();
	}

	private void UpdateLaurels()
	{
		// positionInBoard counts from 0 and -1 marks an unranked player, so only positions 0 to 2
		// get laurels, named laurels_1 to laurels_3.
		if(sourceRow.positionInBoard < 3 && sourceRow.positionInBoard != -1)
		{
			laurelsObject.SetActive(true);
			leftLaurels.imageName = "laurels_" + (sourceRow.positionInBoard + 1);
			leftLaurels.ShowImage (null);
			rightLaurels.imageName = "laurels_" + (sourceRow.positionInBoard + 1);
			rightLaurels.ShowImage (null);
		}
		else
		{
			laurelsObject.SetActive(false);
		}
	}

	public void UpdateInviteStatus()
	{
		// Either the invite button or the status label is visible, never both.
		if(InviteVault.IsLastInviteOld(sourceRow.serverId))
		{
			inviteButtonObject.SetActive(true);
			inviteStatusLabel.gameObject.SetActive(false);
		}
		else
		{
			inviteButtonObject.SetActive(false);
			inviteStatusLabel.gameObject.SetActive(true);
			inviteStatusLabel.text = InviteVault.GetInviteStatus(sourceRow.serverId);
		}
	}

	public void GetOnlineStatus()
	{
		// The timer is reset when the request is sent, not when the reply comes, so polls are 10
		// seconds apart whatever the reply delay.
		timeFromLastUpdateOnline = 0f;
		// The requested id is captured so that a late reply for a previously shown player is
		// ignored.
		var requestedId = sourceRow.serverId;
		ServerOperations.CallUniversallCommand("get_player_online_status", new string[]{"player_id"}, new string[]{sourceRow.serverId.ToString()}, delegate (string serverResponse) {
			if(sourceRow == null || sourceRow.serverId != requestedId) {
				return;
			}
			// Any reply other than exactly "online" is shown as offline.
			if(serverResponse == "online") {
				SetOnlineStatus(true);
			} else {
				SetOnlineStatus(false);
			}
		});
	}

	public void SetOnlineStatus(bool isOnline)
	{
		if(isOnline)
		{
			onlineIcon.SetImageColor(new Color32(48,255,0,255));
			onlineStatusText.text = "online";
		}
		else
		{
			onlineIcon.SetImageColor(new Color32(255,0,0,255));
			onlineStatusText.text = "offline";
		}
	}

	public void CloseDialog()
	{
		MapRandomDialogLayer.instance.ShowStandardView();
	}

	public void OnProfileClick()
	{
		MapRandomDialogLayer.instance.CloseDialog();
		OtherPlayerProfileMenu.ShowOtherPlayerInfo(sourceRow.serverId);
	}

	public void OnSendInviteClick()
	{
		bool isEnough = InviteVault.TrySendInvite(sourceRow.serverId, UpdateInviteStatus);
		// Update calls UpdateInviteStatus every frame, so the value set here lasts only until the
		// next frame recomputes it from InviteVault.
		inviteButtonObject.SetActive(isEnough);
	}
	
	void Update()
	{
		if(sourceRow != null)
		{
			UpdateInviteStatus();
		}

		// The timer also runs while no row is set; the first ShowDetails resets it through
		// GetOnlineStatus.
		timeFromLastUpdateOnline += Time.deltaTime;
		if(sourceRow != null && timeFromLastUpdateOnline >= 10f)
		{
			GetOnlineStatus();
		}
	}
	public void OnResize()
	{	
		playerNameText.fontSize = DynamicFont.GetFontSizeByAspect(55, 65);
		playeTitleText.fontSize = DynamicFont.GetFontSizeByAspect(35, 45);
		inviteStatusLabel.fontSize = DynamicFont.GetFontSizeByAspect(35, 45);

		// buttonText must hold at least three entries, and all three get the same button size
		// pair.
		buttonText[0].fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
		buttonText[1].fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
		buttonText[2].fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
	}
}
