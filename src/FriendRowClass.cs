using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the older Facebook friends list: the friend's social data, and once the server knows
/// him, his game account (name, status, wins and defeats). The rows are kept in
/// FriendInviteMenu.FBFriendsData; the selected one is marked by a hover copy.
/// </summary>
public class FriendRowClass
{
	public static int currentSelectedRow = -1;
	public static GameObject selectedRowHover = null;

	public string socialId = string.Empty;
	public bool isHaveAccount = false;
	public int gameStatus = 0;
	public int gameAvatarId = 0;
	public string gameNickname = string.Empty;
	public int winCount = 0;
	public int defeatCount = 0;
	public int skinId = 0;
	public int flagId = 0;
	public int serverId = -1;
	public int isMale = 1;

	public bool isActive = true;
	public Transform rowTransform;

	TextMesh nameLabel;
	TextMesh statusLabel;
	GameObject inviteButton;
	GameObject fightButton;
	float notificationTimer = 0f;

	const float NOTIFICATION_DELAY = 30f;

	/// <summary>
	/// friendInfo is the social network's record of the friend (its idInSocialNetwork is the
	/// friend's social id).
	/// </summary>
	public void CreateRow(int index, Transform parent, FacebookData.UserBaseInfo friendInfo)
	{
		socialId = friendInfo.idInSocialNetwork;

		GameObject row = new GameObject("FriendRow" + index);
		rowTransform = row.transform;
		rowTransform.SetParent(parent, false);

		nameLabel = SpriteCreator.createTextLabel("FriendName", socialId, 0.12f, TextAnchor.MiddleLeft, TextAlignment.Left, MainMenu.GetBrownColor(1f)).GetComponent<TextMesh>();
		ZeroLevelMenu.SetParentAndPosition(row, nameLabel.gameObject, new Vector3(-1.5f, 0.1f, -0.1f), false);
		statusLabel = SpriteCreator.createTextLabel("FriendStatus", string.Empty, 0.09f, TextAnchor.MiddleLeft, TextAlignment.Left, MainMenu.GetBrownColor(1f)).GetComponent<TextMesh>();
		ZeroLevelMenu.SetParentAndPosition(row, statusLabel.gameObject, new Vector3(-1.5f, -0.15f, -0.1f), false);

		inviteButton = SkinButton.CreateSmall("FriendInvite" + index, "yes.png", OnInviteClick);
		ZeroLevelMenu.SetParentAndPosition(row, inviteButton, new Vector3(1.5f, 0f, -0.1f), false);
		fightButton = SkinButton.CreateSmall("FriendFight" + index, "yes.png", OnFightClick);
		ZeroLevelMenu.SetParentAndPosition(row, fightButton, new Vector3(1.5f, 0f, -0.1f), false);

		UpdateButtonSet();
		UpdateLabelsColor();
		UpdateStatusLabel();
	}

	/// <summary>
	/// Called after the server's status for this friend has been copied in.
	/// </summary>
	public void ApplyStatus()
	{
		UpdateButtonSet();
		UpdateLabelsColor();
		UpdateStatusLabel();
	}

	/// <summary>
	/// A friend who plays can be called to a battle; one who does not can be invited to the game.
	/// </summary>
	public void UpdateButtonSet()
	{
		inviteButton.SetActive(!isHaveAccount);
		fightButton.SetActive(isHaveAccount && notificationTimer <= 0f);
	}

	public void UpdateLabelsColor()
	{
		Color color = isHaveAccount ? MainMenu.GetBrownColor(1f) : Color.gray;
		nameLabel.color = color;
		statusLabel.color = color;
	}

	public void UpdateStatusLabel()
	{
		if (isHaveAccount)
		{
			nameLabel.text = gameNickname;
			statusLabel.text = winCount + " / " + defeatCount;
		}
		else
		{
			statusLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// After a battle request the fight button stays hidden for NOTIFICATION_DELAY seconds; reset
	/// clears that wait.
	/// </summary>
	public void CheckNotificationTimer(bool reset = false)
	{
		if (reset)
		{
			notificationTimer = 0f;
		}
		else if (notificationTimer > 0f)
		{
			notificationTimer -= Time.deltaTime;
		}
		UpdateButtonSet();
	}

	void OnInviteClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			FacebookLogic.FacebookLogin();
		}
	}

	void OnFightClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp && isHaveAccount)
		{
			notificationTimer = NOTIFICATION_DELAY;
			UpdateButtonSet();
			ServerOperations.SendBattleInviteNotification(serverId.ToString(), null);
		}
	}

	public static void ClearSelectedRow()
	{
		currentSelectedRow = -1;
		if (selectedRowHover != null)
		{
			GameObject.DestroyImmediate(selectedRowHover);
			selectedRowHover = null;
		}
	}

	/// <summary>
	/// Friends who play come first, the ones with more wins first.
	/// </summary>
	public static void SortFriendsList()
	{
		List<FriendRowClass> rows = FriendInviteMenu.FBFriendsData;
		rows.Sort(delegate(FriendRowClass a, FriendRowClass b)
		{
			if (a.isHaveAccount != b.isHaveAccount)
				return a.isHaveAccount ? -1 : 1;
			return b.winCount.CompareTo(a.winCount);
		});
	}

	public static void Update()
	{
		for (int i = 0; i < FriendInviteMenu.FBFriendsData.Count; i++)
		{
			FriendInviteMenu.FBFriendsData[i].CheckNotificationTimer();
		}
	}
}
