/*
 * Shows another player's profile. The static ShowAdvance stores that player's data on the single
 * instance and passes it to PlayerModelLayer. It then fills the flag, the score, the achievement
 * grid and the friend, block, message and fight buttons. OnShow hides all of these controls first,
 * so nothing from the previous player is visible before new data arrives. The click handlers read
 * the stored data and open dialogs or menus, and the dialog callbacks refresh the buttons they
 * affect. While a player is shown, Update re-checks the invite state every frame and asks the
 * server for online status every ten seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class OtherPlayerProfileLayer : BaseLayer
{
	/// <summary>
	/// Set in Init, and the static ShowAdvance works through it, so Init must run before
	/// ShowAdvance is called.
	/// </summary>
	public static OtherPlayerProfileLayer instance;
	/// <summary>
	/// The player being shown. Update and the detail click handlers do nothing while it is null.
	/// </summary>
	private PlayerAdvance advance;

	public ProfileFlagComponent flagComponent;

	public Text leaderboardScoreCount;

	public RectTransform achievements_panel;
	public ScrollRect achievements_scroll;
	public AchievementComponent[] achievements;

	public GameObject addFriendButton;
	public GameObject deleteFriendButton;

	public GameObject blockUserButton;
	public GameObject unblockUserButton;

	public GameObject writeMessageButton;
	public GameObject fightButton;

	public RawImageUV[] resizedRawImages;

	public Text inviteStatusLabel;

	public GameObject onlineStatusObject;
	public ImageLoader onlineIcon;
	public Text onlineStatusText;
	/// <summary>
	/// Seconds since the last online-status request. GetOnlineStatus resets it and Update adds
	/// frame time to it.
	/// </summary>
	private float timeFromLastUpdateOnline;

	protected override void Init()
	{
		instance = this;

		// Creates one slot per known achievement, so the grid can hold every achievement a player
		// might have progress in.
		int count = Achievements.achievement_list.Length;
		this.achievements = new AchievementComponent[count];
		for (int i = 0; i < count; i ++)
		{
			this.achievements[i] = AchievementComponent.Create(this.achievements_panel);
			this.achievements[i].SetOffstarsBackColor(new Color32(100, 145, 35, 255));
			// The grid has three columns. Anchor x is 0.25, 0.5 or 0.75 along the panel top, and
			// rows step down 70 units starting at -70. For example, i=4 gives column 4%3=1, so x
			// is 0.5, and row 4/3=1, so y is -140.
			this.achievements[i].rtransform.anchoredPosition = new Vector2(0f, -70f - (int)(i/3)*70f);
			Vector2 pos = new Vector2(0.25f*((i%3)+1), 1f);
			this.achievements[i].rtransform.anchorMin = pos;
			this.achievements[i].rtransform.anchorMax = pos;
			this.achievements[i].rtransform.localScale = Vector3.one*0.25f;
		}
	}

	protected override void OnShow()
	{
		// Everything that depends on player data is hidden here. ShowAdvance turns back on only
		// what it fills.
		leaderboardScoreCount.gameObject.SetActive( false );
		achievements_panel.gameObject.SetActive(false);
		deleteFriendButton.SetActive(false);
		addFriendButton.SetActive(false);
		unblockUserButton.SetActive(false);
		blockUserButton.SetActive(false);
		writeMessageButton.SetActive(false);
		fightButton.SetActive(false);
		onlineStatusObject.SetActive(false);
		inviteStatusLabel.gameObject.SetActive(false);
		OnResize();
	}

	protected override void OnResize()
	{
		// Asks each raw image to recompute its size. The array and its entries may be null, and
		// null entries are skipped.
		if (resizedRawImages != null)
		{
			for (int i = 0; i < resizedRawImages.Length; i++)
			{
				if (resizedRawImages[i] != null)
				{
					resizedRawImages[i].GetImageSize();
				}
			}
		}
	}

	public static void ShowAdvance( PlayerAdvance advance, bool isNeedShowOnlyModel )
	{
		instance.advance = advance;
		// The model layer receives the data even when it is null, and it is the only receiver of
		// isNeedShowOnlyModel.
		PlayerModelLayer.ShowAdvance( advance, isNeedShowOnlyModel );

		if(advance != null)
		{
			instance.flagComponent.SetData( advance );

			instance.leaderboardScoreCount.gameObject.SetActive( true );
			instance.leaderboardScoreCount.text = advance.boardScore.ToString();

			instance.UpdateFriendButtons();
			instance.UpdateBlockUserButtons();

			instance.writeMessageButton.SetActive(true);

			instance.SetFightButtonState();

			instance.onlineStatusObject.SetActive(true);
			// Shows "offline" until the server reply arrives.
			instance.SetOnlineStatus(false);
			instance.GetOnlineStatus();

			instance.achievements_panel.gameObject.SetActive(true);

			// x counts the achievements with fulfillment above zero and packs them to the front in
			// list order. For example, fulfillments {0,2,0,5} fill slots 0 and 1. Slots exist only
			// for the count made in Init, so x must not exceed it.
			int x = 0;
			for (int i = 0; i < advance.achievement_list.Length; i ++)
			{
				if (advance.achievement_list[i].fulfillment > 0)
				{
					instance.achievements[x].SetContent(advance.achievement_list[i], true);
					x++;
				}
			}

			// Scrolling is enabled only when more than nine achievements, three full rows, are
			// shown.
			instance.achievements_scroll.enabled = x > 9;

			// The remaining slots are cleared with null so that achievements of a previously shown
			// player do not stay visible.
			for (int i = x; i < instance.achievements.Length; i ++)
			{
				instance.achievements[i].SetContent(null, true);
			}
		}
	}

	/// <summary>
	/// Adds the values in order and returns 0 for an empty array.
	/// </summary>
	public static int SumArray( int[] array )
	{
		int sum = 0;
		for (int i = 0; i < array.Length; i ++)
			sum = sum + array[i];
		return sum;
	}

	public void UpdateFriendButtons()
	{
		// There are three cases. A server friend gets the delete button. A friend only through
		// social gets neither button. Anyone else gets the add button.
		if(FriendsManager.isServerFriend( advance.server_id ))
		{
			deleteFriendButton.SetActive(true);
			addFriendButton.SetActive(false);
		}
		else
		{
			deleteFriendButton.SetActive(false);
			if(FriendsManager.isServerFriendWithSocial( advance.server_id ))
			{
				addFriendButton.SetActive(false);
			}
			else
			{
				addFriendButton.SetActive(true);
			}
		}
	}

	public void UpdateBlockUserButtons()
	{
		// Exactly one of the block and unblock buttons is visible at any time.
		if(ChatManager.IsUserInBlackList( advance.server_id ))
		{
			unblockUserButton.SetActive(true);
			blockUserButton.SetActive(false);
		}
		else
		{
			unblockUserButton.SetActive(false);
			blockUserButton.SetActive(true);
		}
	}

	public void OnTilesDetailClick()
	{
		if(advance != null)
		{
		}
	}

	public void OnLeaderboardsDetailClick()
	{
		if(advance != null)
		{
			LeaderboardMenu.ShowForPlayer( advance.server_id );
		}
	}

	public void OnAchievementsDetailClick()
	{
		if(advance != null)
		{
			ProfileStatsAchievementsMenu.ShowWithData( advance.achievement_list, true );
		}
	}

	public void OnBattlesDetailClick()
	{
		if(advance != null)
		{
			BattlesDetailMenu.ShowWithAdvance( advance );
		}
	}

	public void OnTournamentBattleDetailClick()
	{
		if(advance != null)
		{
			TournamentBattleDetailMenu.ShowWithAdvance( advance );
		}
	}

	public void OnClanDetailClick()
	{
		if(advance != null)
		{
			// A negative clanId is treated as having no clan, and a short dialog is shown instead
			// of the clan menu.
			if(advance.clanId >= 0)
			{
				ClanMenu.ShowClan( advance.clanId, ClanMenu.MenuType.MainProfile, false );
			}
			else
			{
				DialogLayer.ShowWithText( Localizations.GetString(LocalizationEnum.have_no_clan), 0.8f );
			}
		}
	}

	public void OnAddToFriendsClick()
	{
		AddFriendDialogLayer.SetButtonsText(Localizations.GetString(LocalizationEnum.add_friend), Localizations.GetString(LocalizationEnum.add), Localizations.GetString(LocalizationEnum.cancel));
		// The dialog passes its own finish callback into the first delegate, which forwards it to
		// FriendsManager. The second delegate refreshes the friend buttons afterwards.
		AddFriendDialogLayer.ShowWithParameters(advance.level, advance.avatarData, advance.name, delegate(Action<string> finishAction) {
			FriendsManager.AddNewFriend(advance.server_id, finishAction);
		}, delegate() {
			UpdateFriendButtons();
		});
		AddFriendDialogLayer.SetZPosition(-700);
	}

	public void OnDeleteFromFriendsClick()
	{
		AddFriendDialogLayer.SetButtonsText(Localizations.GetString(LocalizationEnum.delete), Localizations.GetString(LocalizationEnum.RemoveFromFriends), Localizations.GetString(LocalizationEnum.cancel));
		AddFriendDialogLayer.ShowWithParameters(advance.level, advance.avatarData, advance.name, delegate(Action<string> finishAction) {
			FriendsManager.DeleteFriend(advance.server_id, finishAction);
		}, delegate() {
			UpdateFriendButtons();
		});
		AddFriendDialogLayer.SetZPosition(-700);
	}

	public void OnBlockUserClick()
	{
		DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.dialog_block_user_text) + "\n" + advance.name, delegate() {
			ChatManager.BlockUser(advance.server_id, true, null);
			// The buttons are refreshed straight after the call, so they show whatever blacklist
			// state ChatManager holds at that moment.
			UpdateBlockUserButtons();
		}, null, Localizations.GetString(LocalizationEnum.Yes), Localizations.GetString(LocalizationEnum.No), false);
		DialogLayer.SetZPosition(-700);
	}

	public void OnUnBlockUserClick()
	{
		DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.dialog_unblock_text) + "\n" + advance.name, delegate() {
			ChatManager.BlockUser(advance.server_id, false, null);
			UpdateBlockUserButtons();
		}, null, Localizations.GetString(LocalizationEnum.Yes), Localizations.GetString(LocalizationEnum.No), false);
		DialogLayer.SetZPosition(-700);
	}

	public void OnSendMessageClick()
	{
		ChatManager.AddAbonentAdvanceToJSON(advance);
		ChatPrivateMenu.Show(new ChatManager.SenderData(advance));
	}

	public void OnFightButtonClick()
	{
		// SetFightButtonState is handed to InviteVault as the callback for later changes. Until
		// then, the button stays visible only when the send reports true.
		bool isFightSent = InviteVault.TrySendInvite(advance.server_id, SetFightButtonState);
		instance.fightButton.SetActive( isFightSent );
	}

	public void SetFightButtonState()
	{
		// While the last invite to this player is not old, the status text replaces the fight
		// button. Once it ages, fighting is offered again.
		if (!InviteVault.IsLastInviteOld(advance.server_id))
		{
			fightButton.SetActive(false);
			inviteStatusLabel.text = InviteVault.GetInviteStatus(advance.server_id);
			inviteStatusLabel.gameObject.SetActive(true);
		}
		else
		{
			fightButton.SetActive(true);
			inviteStatusLabel.gameObject.SetActive(false);
		}
	}

	public void SetOnlineStatus(bool isOnline)
	{
		if (isOnline)
		{
			onlineIcon.SetImageColor(new Color32(48, 255, 0, 255));
			onlineStatusText.text = "online";
		}
		else
		{
			onlineIcon.SetImageColor(new Color32(255, 0, 0, 255));
			onlineStatusText.text = "offline";
		}
	}

	public void GetOnlineStatus()
	{
		// The timer resets when the request is sent, not when the reply arrives, so polls are
		// spaced ten seconds from each send.
		timeFromLastUpdateOnline = 0;
		// The requested id is captured so that a late reply is ignored if another player is shown
		// by then or the data was cleared.
		var requestedId = advance.server_id;
		ServerOperations.CallUniversallCommand("get_player_online_status", new string[] { "player_id" }, new string[] { advance.server_id.ToString() }, delegate (string serverResponse) {
			if (advance == null || advance.server_id != requestedId)
				return;
			if(serverResponse == "online")
				SetOnlineStatus(true);
			else
				SetOnlineStatus(false);
		});
	}

	void Update()
	{
		if (advance != null)
		{
			// The fight button is re-evaluated only when InviteVault asks for a check and the
			// invite has aged.
			if (InviteVault.IsNeedCheckStatus(advance.server_id))
			{
				if (InviteVault.IsLastInviteOld(advance.server_id))
				{
					SetFightButtonState();
				}
			}

			timeFromLastUpdateOnline += Time.deltaTime;

			// Triggers a new request, which resets the counter. At 60 frames per second that is
			// roughly every 600 frames.
			if (timeFromLastUpdateOnline >= 10)
			{
				GetOnlineStatus();
			}
		}
	}
}
