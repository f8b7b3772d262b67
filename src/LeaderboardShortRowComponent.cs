/*
 * Compact leaderboard row used in the horizontal strip, filled either from a server row dictionary
 * or from a ClanMember. Both SetLeaderboardRow coroutines load the prefab asynchronously,
 * instantiate it, copy the data and render it. They then hand the new, unparented row to the
 * callback, so callers place it themselves. UpdateContent and UpdateRowPosition redraw the score,
 * name, avatar, rank badge, laurels and highlight background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine;

public class LeaderboardShortRowComponent : MonoBehaviour
{
	public AvatarComponent avatarComponent;
	public GameObject baseBackground;
	public GameObject coloredBackground;
	public GameObject laurelsObject;
	public ImageLoader  leftLaurels;

	public ImageLoader rightLaurels;
	public GameObject[] scoreIcons;

	public Text positionText;
	public ImageLoader positionImage;

	public Text playerNameText;
	public Text scoreCountText;

	public bool isMine = false;
	public int  serverId;
	public int score;
	public int winCount;
	public int loseCount;
	public string nickname; 
	public int titleId;
	public AvatarData avatarData;
	public int positionInBoard;


	/// <summary>
	/// Yields until the asynchronous load finishes, then hides score icon 1, leaving icon 0 for
	/// board scores. Numbers are read as boxed doubles, so a missing numeric key or another type
	/// throws inside the coroutine and the callback never runs.
	/// </summary>
	public static IEnumerator SetLeaderboardRow (IDictionary rowData, int indexInBoard , bool isPlayer , System.Action <LeaderboardShortRowComponent> onFinishloading)
	{
		ResourceRequest rowLoadRequest = Resources.LoadAsync<GameObject> ("Prefabs/Components/LeaderboardShortRowComponent");

		yield return rowLoadRequest;

		var rowObject = GameObject.Instantiate (rowLoadRequest.asset) as GameObject;

		LeaderboardShortRowComponent currentScript = rowObject.GetComponent<LeaderboardShortRowComponent> ();
		currentScript.scoreIcons [1].SetActive (false);
		currentScript.nickname = (string)rowData ["n"];
		currentScript.serverId = (int)((double)rowData ["id"]);
		currentScript.titleId = (int)((double)rowData ["tid"]);
		currentScript.avatarData = new AvatarData ((IDictionary)rowData ["a_data"]);
		currentScript.score = (int)((double)rowData ["s"]);
		currentScript.winCount = (int)((double)rowData ["wc"]);
		currentScript.loseCount = (int)((double)rowData ["lc"]);
		currentScript.positionInBoard = indexInBoard;
		currentScript.isMine = isPlayer;
		currentScript.UpdateContent ();
		currentScript.Resize ();
		onFinishloading (currentScript);


	}

	/// <summary>
	/// Clan variant: hides score icon 0, leaving icon 1, and shows the member's current quest
	/// score.
	/// </summary>
	public static IEnumerator SetLeaderboardRow (ClanMember member, int indexInBoard , bool isPlayer , System.Action <LeaderboardShortRowComponent> onFinishloading)
	{
		ResourceRequest rowLoadRequest = Resources.LoadAsync<GameObject> ("Prefabs/Components/LeaderboardShortRowComponent");

		yield return rowLoadRequest;

		var rowObject = GameObject.Instantiate (rowLoadRequest.asset) as GameObject;

		LeaderboardShortRowComponent currentScript = rowObject.GetComponent<LeaderboardShortRowComponent> ();
		currentScript.scoreIcons [0].SetActive (false);
		currentScript.nickname = member.nickname;
		currentScript.serverId = member.userId;
		currentScript.titleId = member.titleId;
		currentScript.avatarData = member.avatar;
		currentScript.score = member.currentQuestScore;
		currentScript.winCount = member.winCount;
		currentScript.loseCount = member.loseCount;
		currentScript.positionInBoard = indexInBoard;
		currentScript.isMine = isPlayer;
		currentScript.UpdateContent ();
		currentScript.Resize ();
		onFinishloading (currentScript);
	}



	public void UpdateContent()
	{

		this.scoreCountText.text = this.score.ToString();
		playerNameText.text = this.nickname;

		// Avatar images reload only when the title or avatar data differ from what the avatar
		// component holds.
		if (this.avatarComponent.titleId != this.titleId || !(this.avatarComponent.avatarData.IsEqual (this.avatarData))) {
			this.avatarComponent.titleId = this.titleId;
			this.avatarComponent.avatarData = this.avatarData;
			this.avatarComponent.UpdateImages();
		}

		UpdateLaurels ();
		UpdatePositionObjectAndMesh ();
		SetBackground ();
	}

	/// <summary>
	/// Changes only rank-dependent parts; score, name and avatar stay as they were.
	/// </summary>
	public void UpdateRowPosition(int newPositionInBoard){
		positionInBoard = newPositionInBoard;
		UpdatePositionObjectAndMesh ();
		UpdateLaurels ();
		SetBackground ();
	}

	void UpdateLaurels(){
		// Indexes 0 to 2 show laurels_1 to laurels_3; -1, as used for the pinned player_row entry,
		// shows none.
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
		// Example: index 1 shows prize_position_2, index 7 shows the text 8, and -1 hides both.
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
	public void SetBackground(){
		// isMine selects the colored background.
		if (!isMine) {
			baseBackground.SetActive(true);
			coloredBackground.SetActive (false);
		}else{
			baseBackground.SetActive(false);				
			coloredBackground.SetActive (true);
		}
	}
	public void OnClick(){
		// Only rows of other players respond, and only while MapRandomDialogLayer is displayed.
		if (!this.isMine && BaseLayer.IsDisplayed<MapRandomDialogLayer>()) {
			MapRandomDialogLayer.instance.ShowDetails (this);
		}
	}

	public void Resize(){
	}
}
