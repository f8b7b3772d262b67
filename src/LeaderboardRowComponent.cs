/*
 * Shows one expandable leaderboard row in a scroll list, filled from a server row dictionary, with
 * position badge, laurels, movement arrows and avatar. When expanded on another player's row, it
 * offers profile and fight buttons whose state follows the invite system. UpdateRowData parses and
 * stores the data, then UpdateContent renders it. UpdateInviteStatus makes the final button
 * decision and runs every frame while expanded, and ChangeExpand toggles the row between 130 and
 * 210 units tall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine;


public class LeaderBoardRowComponent : ScrollElement
{
	/// <summary>
	/// Loaded from Resources on the first CreateRealRow call and reused for every later instance.
	/// </summary>
	static GameObject rowPrefab;

	public AvatarComponent avatarComponent;
	public GameObject baseBackground;
	public GameObject coloredBackground;
	public RawImageCrop bg_crop;

	public GameObject profileButtonObject;

	public GameObject laurelsObject;
	public ImageLoader  leftLaurels;
	public ImageLoader  rightLaurels;

	public Text positionText;
	public ImageLoader positionImage;

	public Text playerNameText;
	public Text allBattlesCountText;
	public Text winCountText;
	public Text scoreCountText;

	public Text profileButtonText;
	public Text fightButtonText;

	public Text moveUpText;
	public Text moveDownText;
	public GameObject moveUpObject;
	public GameObject moveDownObject;

	//data
	public int positionInBoard = -555;
	public bool is_choosen = false;
	public int serverId;
	public int score;
	public string nickname; 
	public int winCount;
	public int loseCount;
	public int titleId;
	public AvatarData avatarData;
	/// <summary>
	/// Signed rank change: positive shows the up arrow, negative the down arrow.
	/// </summary>
	public int movePosition = 0;
	public bool isNeedUpdateRowContent;
	public GameObject fightButtonObject;



	public Text inviteStatusLabel;



	public bool isExpandedMode = false;
	public static LeaderBoardRowComponent CreateRealRow()
	{
		if (rowPrefab == null) {
			rowPrefab = Resources.Load ("Prefabs/Components/LeaderboardRowComponent") as GameObject;
		}
		var instance = GameObject.Instantiate(rowPrefab) as GameObject;
		return instance.GetComponent<LeaderBoardRowComponent>();
	}

	/// <summary>
	/// Reads every required key into locals before writing any field. Numbers are expected as boxed
	/// doubles, so a missing numeric key or another type throws into the catch, which logs it and
	/// leaves the row's data unchanged. index is the 0-based rank, and current_user_id picks the
	/// highlighted row.
	/// </summary>
	public void UpdateRowData(IDictionary rowData , int index , int current_user_id){

		try{
			


			string holdNickname = (string)rowData["n"];
			int holdServerId = (int)((double)rowData["id"]);
			int holdWincount = (int)((double)rowData["wc"]);
			int holdLoseCount = (int)((double)rowData["lc"]);
			int holdTitle = (int)((double)rowData["tid"]);
			AvatarData holdAvatar = new AvatarData ((IDictionary)rowData ["a_data"]);
			int holdScore = (int)((double)rowData["s"]);

			if (holdTitle != this.titleId || !(holdAvatar.IsEqual(this.avatarData))){
				this.avatarData = holdAvatar;
				this.titleId = holdTitle;
			}

			// Without "m" the previous movement value is kept.
			if (rowData.Contains ("m")) {
				this.movePosition = (int)((double)rowData["m"]);
			}

			is_choosen = current_user_id == holdServerId;

			// OnContentUpdate runs only when the row now shows a different player.
			if (this.serverId != holdServerId) {
				OnContentUpdate ();
			}

			this.serverId = holdServerId;
			this.score = holdScore;
			this.nickname = holdNickname;
			this.winCount = holdWincount;
			this.loseCount = holdLoseCount;



			// positionInBoard starts at -555, so the first call always draws the position and
			// laurels.
			if (this.positionInBoard != index) {
				this.positionInBoard = index;
				UpdatePositionObjectAndMesh ();
				UpdateLaurels ();

			}



			UpdateContent();


		}catch(Exception ex){
			Debug.Log ("Error when parsing leader data. UpdateRowData: " + ex);
		}
			
	}

	public void OnProfileButtonClick()
	{
		OtherPlayerProfileMenu.ShowOtherPlayerInfo (this.serverId);
	}

	public void OnFightButtonClick()
	{
		// The fight button stays visible only if TrySendInvite returns true; UpdateInviteStatus is
		// passed as its callback.
		this.fightButtonObject.SetActive (InviteVault.TrySendInvite (this.serverId, UpdateInviteStatus));
	}


	public void UpdateContent(){
		this.scoreCountText.text = this.score.ToString();
		playerNameText.text = this.nickname;

		this.allBattlesCountText.text = (this.loseCount + this.winCount).ToString();
		this.winCountText.text = this.winCount.ToString();

		if (this.avatarComponent.titleId != this.titleId || !(this.avatarComponent.avatarData.IsEqual (this.avatarData))) {
			this.avatarComponent.titleId = this.titleId;
			this.avatarComponent.avatarData = this.avatarData;
			this.avatarComponent.UpdateImages();
		}

		// UpdateInviteStatus, called at the end, decides this button's final visibility.
		profileButtonObject.SetActive (serverId == ConnectionManager.ClientToken);
		SetMoveText (movePosition);

		if (!is_choosen) {
			baseBackground.SetActive(true);
			coloredBackground.SetActive (false);
		}else{
			baseBackground.SetActive(false);				
			coloredBackground.SetActive (true);
		}

		UpdateInviteStatus ();

	}

	/// <summary>
	/// Hides both arrows first, so 0 shows neither; -3 shows the down arrow with "3".
	/// </summary>
	public void SetMoveText(int moveCount){
		moveUpText.gameObject.SetActive (false);
		moveUpObject.SetActive (false);
		moveDownText.gameObject.SetActive (false);
		moveDownObject.SetActive (false);

		if (moveCount > 0) {
			moveUpObject.SetActive (true);
			moveUpText.gameObject.SetActive (true);
			moveUpText.text = moveCount.ToString ();
		} else if (moveCount < 0) {
			moveDownObject.SetActive (true);
			moveDownText.gameObject.SetActive (true);
			moveDownText.text = Mathf.Abs (moveCount).ToString ();
		}

	}

	void UpdateLaurels(){
		// Indexes 0 to 2 get laurels_1 to laurels_3; -1 and ranks from 3 up get none.
		if (positionInBoard < 3 && positionInBoard != -1) {
			laurelsObject.SetActive (true);

			leftLaurels.imageName = "laurels_"+(positionInBoard+1).ToString ();
			leftLaurels.ShowImage (null);
			rightLaurels.imageName = "laurels_"+(positionInBoard+1).ToString ();
			rightLaurels.ShowImage (null);

		}else{
			laurelsObject.SetActive (false);
		}
	}

	void UpdatePositionObjectAndMesh(){
		// The top three show a prize image and other ranks their 1-based number; -1 shows neither.
		if (positionInBoard < 3 && positionInBoard != -1) {
			positionImage.gameObject.SetActive (true);
			positionText.gameObject.SetActive (false);

			positionImage.imageName = "prize_position_"+(positionInBoard+1).ToString ();
			positionImage.ShowImage (null);

		}else{
			positionImage.gameObject.SetActive (false);
			if (positionInBoard != -1) {
				positionText.gameObject.SetActive (true);
				positionText.text = (positionInBoard+1).ToString();
			} else {
				positionText.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// On the player's own row or a collapsed row, all three controls are hidden. Otherwise the
	/// profile button shows, plus either the fight button (when IsLastInviteOld) or the status
	/// label with InviteVault's text. The activeSelf checks make the per-frame call from Update
	/// touch only objects whose state differs.
	/// </summary>
	public void UpdateInviteStatus(){
		if (this.serverId == ConnectionManager.ClientToken || !isExpandedMode) {
			if (profileButtonObject.activeSelf) {
				profileButtonObject.SetActive (false);
			}
			if (fightButtonObject.activeSelf) {
				fightButtonObject.SetActive (false);
			}
			if (inviteStatusLabel.IsActive ()) {
				inviteStatusLabel.gameObject.SetActive (false);
			}
			return;
		} else {
			
			if (!profileButtonObject.activeSelf) {
				profileButtonObject.SetActive (true);
			}
			if (InviteVault.IsLastInviteOld(this.serverId)){
				if (!fightButtonObject.activeSelf) {
					fightButtonObject.SetActive (true);
				}
				if (inviteStatusLabel.gameObject.activeSelf) {
					inviteStatusLabel.gameObject.SetActive (false);
				}
			} else {
				if (fightButtonObject.activeSelf) {
					fightButtonObject.SetActive (false);
				}

				if (!inviteStatusLabel.IsActive ()) {
					inviteStatusLabel.gameObject.SetActive (true);
				}
				inviteStatusLabel.text = InviteVault.GetInviteStatus (serverId);
			}

		}

	}
	void Update(){
		if (isExpandedMode) {
			UpdateInviteStatus ();
		}
	}

	public void OnClick(){
	}

	/// <summary>
	/// Height is chosen from the state before the flip: collapsed rows grow to 210, expanded ones
	/// shrink to 130. The crop is reapplied only while the colored background shows.
	/// </summary>
	public void ChangeExpand(){
		if (!isExpandedMode) {
			(transform as RectTransform).sizeDelta = new Vector2(0 , 210);
		} else {
			(transform as RectTransform).sizeDelta = new Vector2(0 , 130);
		}

		if (coloredBackground.activeSelf) {
			bg_crop.ApplyCrop ();
		}
		isExpandedMode = !isExpandedMode;

		UpdateExpandStatus ();
	}

	public void UpdateExpandStatus(){
		// Both buttons are turned on before UpdateInviteStatus, which then hides whichever the
		// invite state rules out.
		if (isExpandedMode) {
			profileButtonObject.SetActive (true);
			fightButtonObject.SetActive (true);
			UpdateInviteStatus ();

		} else {
			fightButtonObject.SetActive (false);
			profileButtonObject.SetActive (false);

			inviteStatusLabel.gameObject.SetActive (false);

		}
	}


	public override void Resize ()
	{
		playerNameText.fontSize = DynamicFont.GetFontSizeByAspect (38, 42);
		allBattlesCountText.fontSize = DynamicFont.GetFontSizeByAspect (34, 38);
		winCountText.fontSize = DynamicFont.GetFontSizeByAspect (34, 38);
		scoreCountText.fontSize = DynamicFont.GetFontSizeByAspect (34, 38);

		profileButtonText.fontSize = DynamicFont.GetFontSizeByAspect (32, 34);
		fightButtonText.fontSize = DynamicFont.GetFontSizeByAspect (32, 34);

		bg_crop.ApplyCrop ();
	}

}
