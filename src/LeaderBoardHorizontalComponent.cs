/*
 * Builds a horizontally scrolling leaderboard strip from the server's "get_leader_board" reply.
 * Only a window of its columns stays attached to the scroll content. GetTabData decodes the reply
 * and creates each row through CreateRowAsync, which loads rows by coroutine and places them via
 * AddRowToContent at 534 units per column. UpdatePlayerRow reads the canvas width and the content
 * offset and must be called repeatedly: it moves the visible window with CutElements. It also
 * shows the player's pinned copy at a screen edge when their real column is off-screen or absent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine;


public class LeaderBoardHorizontalComponent : MonoBehaviour
{
	public GameObject   mainTabObject;
	public RectTransform contentTansform;
	/// <summary>
	/// Replaced at runtime by the pinned copy of the player's row, which is parented to
	/// mainTabObject rather than to the scroll content.
	/// </summary>
	public RectTransform playerRowTransform;
	/// <summary>
	/// The row whose screen position decides whether the pinned row is shown: the player's own
	/// scroll row, or the pinned row itself when the player arrives via player_row.
	/// </summary>
	public RectTransform trackedRowTransform;

	protected LeaderboardShortRowComponent playerRow;
	protected LeaderboardShortRowComponent trackedRow;
	protected List <LeaderboardShortRowComponent> leaderBoardRows = new List<LeaderboardShortRowComponent> ();

	/// <summary>
	/// True when the player is shown only through the pinned row; it is then kept at the right
	/// edge, and the content gets 520 units of extra width.
	/// </summary>
	protected bool isPlayerNotInBoard  = false;
	/// <summary>
	/// Default window size; UpdatePlayerRow recomputes it from the canvas width.
	/// </summary>
	protected int maxElementsInScreen = 4;
	/// <summary>
	/// Count of row coroutines still loading; the window is only trimmed and scrolled once this is
	/// back to 0.
	/// </summary>
	protected int rowsLoadingCount = 0;
	/// <summary>
	/// Left edge the pinned row snaps to, initialised to 0.
	/// </summary>
	static float maxPoint = 0;

	/// <summary>
	/// Index of the first column scrolled past the left edge, and the value it had at the last
	/// window update.
	/// </summary>
	int currentLimitRow;
	int lastBaseElement;


	public virtual void GetTabData (MainInterface.AsyncOperationDelegate operationDelegate)
	{
		// forced_update is "1" only when no rows exist yet, so a first load always asks for data;
		// later calls may get "NotNeedUpdate" and keep the current rows.
		ServerOperations.CallUniversallCommand("get_leader_board", 
			new string[]{"board_type","forced_update"},
			new string[]{"1",leaderBoardRows.Count > 0 ? "0": "1" },
			delegate (string response)
			{

				IDictionary rv = (IDictionary) MiniJSON_dortador.jsonDecode(response);

				string result = rv.Contains("result") ? (string)rv["result"] : string.Empty;

				// Unity's overloaded == reports a destroyed component as null, so a reply arriving
				// after this object is gone is ignored.
				if (this == null){
					return;
				}

				if (result == "UpdatedData"){
					isPlayerNotInBoard = true;
					ClearBoard();

					// Content restarts at zero width; AddRowToContent adds 534 per scroll row as
					// rows finish loading.
					contentTansform.sizeDelta = new Vector2 (0 , 130);

						
					IList data = (IList) rv["data"];

					for (int i = 0; i < data.Count ; i ++) {

						// Copied so each callback captures its own index instead of the shared
						// loop variable.
						int index = i;

						IDictionary itemDict = (IDictionary)data [i];

						// The player's entry yields two rows: a pinned copy outside the scroll
						// list, hidden until UpdatePlayerRow needs it, and a normal scroll row
						// that becomes the tracked row.
						if ((int)((double)itemDict ["id"]) == ConnectionManager.ClientToken) {
							isPlayerNotInBoard = false;
							CreateRowAsync (itemDict, index, true, delegate (LeaderboardShortRowComponent rowScript) {
								this.playerRow = rowScript;
								this.playerRowTransform = rowScript.transform as RectTransform;
								rowScript.transform.SetParent (mainTabObject.transform, false);
								this.playerRowTransform.gameObject.SetActive (false);

							}, false);						

							CreateRowAsync (itemDict, index, true, delegate (LeaderboardShortRowComponent rowScript) {
								this.leaderBoardRows [index] = rowScript;
								this.trackedRowTransform = rowScript.transform as RectTransform;
								this.trackedRow = leaderBoardRows [index];

							});

						} else {
							CreateRowAsync (itemDict, index, false, delegate (LeaderboardShortRowComponent rowScript) {
								this.leaderBoardRows [index] = rowScript;
							});
						}
					}

					// An entry outside the listed rows arrives as player_row; it becomes a pinned
					// row at index -1, which shows no position number, and serves as its own
					// tracked row.
					if (rv.Contains ("player_row") && data.Count > 0) {
						isPlayerNotInBoard = true;
						CreateRowAsync (rv ["player_row"] as IDictionary, -1, true, delegate (LeaderboardShortRowComponent rowScript) {
							this.playerRow = rowScript;
							this.playerRowTransform = rowScript.transform as RectTransform;
							rowScript.transform.SetParent (mainTabObject.transform, false);

							this.trackedRowTransform = rowScript.transform as RectTransform;

						}, false);						
					}



					// The same 520 that UpdatePlayerRow subtracts for the pinned row's right-edge
					// position.
					if (isPlayerNotInBoard) {
						contentTansform.sizeDelta += new Vector2 (520 , 0);
					}

					// Completion is reported here while row coroutines may still be running.
					if (operationDelegate != null) {
                        operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
					}

				}else if(result == "NotNeedUpdate"){
					if (operationDelegate != null) {
                        operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
					}

				}else if (operationDelegate != null) {
                    operationDelegate(MainInterface.AsyncOperationResult.OperationFailed);
				}
			}
		);
	}

	/// <summary>
	/// DestroyImmediate removes the old rows at once, before the same server callback creates new
	/// ones.
	/// </summary>
	public void ClearBoard(){
		if (this.playerRow != null) {
			DestroyImmediate (this.playerRow.gameObject);
			this.playerRow = null;
		}
		if (leaderBoardRows.Count > 0) {
			
			for (int i = 0 ; i < leaderBoardRows.Count ; i ++){
				DestroyImmediate(leaderBoardRows[i].gameObject);
			}
			leaderBoardRows.Clear ();
		}
	}

	/// <summary>
	/// Appends a null placeholder before loading, so list slot i exists when row i's coroutine
	/// finishes; rows created with add_to_scroll false take no slot, keeping list index equal to
	/// data index. After the last pending row arrives, every column from maxElementsInScreen on is
	/// moved to mainTabObject and hidden, leaving only the first window in the content.
	/// </summary>
	protected virtual void CreateRowAsync (object rowDict , int index , bool isPlayer , Action <LeaderboardShortRowComponent> onFinishloading , bool add_to_scroll = true)
	{
		rowsLoadingCount++;
		if(add_to_scroll)
			this.leaderBoardRows.Add (null);
		
		BaseMenu.instanceForCoroutine.StartCoroutine (LeaderboardShortRowComponent.SetLeaderboardRow (rowDict as IDictionary, index , isPlayer  , delegate(LeaderboardShortRowComponent rowScript) {

			rowsLoadingCount--;

			onFinishloading (rowScript);

			if(add_to_scroll){
				AddRowToContent (rowScript, index);
			}


			if (rowsLoadingCount == 0){
				for (int i = 0 ; i < leaderBoardRows.Count ; i ++){
					if (i >= maxElementsInScreen)
					{
						leaderBoardRows[i].transform.SetParent(mainTabObject.transform);
						leaderBoardRows[i].gameObject.SetActive(false);
					}
				}
			}
		}));
	}

	/// <summary>
	/// Example: index 3 lands at x = 1602, and each call widens the content by one 534-unit column.
	/// </summary>
	protected void AddRowToContent(LeaderboardShortRowComponent rowScript , int index){
		rowScript.transform.SetParent (contentTansform, false);
		(rowScript.transform as RectTransform).anchoredPosition = new Vector2 (534 * index , 0);
		contentTansform.sizeDelta += new Vector2 (534 , 0);
	}

	/// <summary>
	/// Shifts the window one column toward baseElement, the new first scrolled-past column. In the
	/// middle range it hides baseElement-2, shows baseElement-1, shows baseElement+max-1 and hides
	/// baseElement+max; with max 4 and base 3 it hides 1 and 7 and shows 2 and 6. Near the end only
	/// the last needed column is shown, clamped to the list, and base 1 restores columns 0 and max.
	/// </summary>
	public void CutElements(int baseElement)
	{
		if (baseElement > 1 && baseElement < leaderBoardRows.Count - maxElementsInScreen){
			leaderBoardRows [baseElement - 2].transform.SetParent (mainTabObject.transform);
			leaderBoardRows [baseElement - 2].gameObject.SetActive (false);
			
			leaderBoardRows [baseElement - 1].transform.SetParent (contentTansform);
			(leaderBoardRows [baseElement - 1].transform as RectTransform).anchoredPosition = new Vector2 (534 * (baseElement-1), 0);
			leaderBoardRows [baseElement - 1].gameObject.SetActive (true);

			leaderBoardRows [baseElement + maxElementsInScreen-1].gameObject.SetActive (true);
			leaderBoardRows [baseElement + maxElementsInScreen-1].transform.SetParent (contentTansform);
			(leaderBoardRows [baseElement + maxElementsInScreen-1].transform as RectTransform).anchoredPosition = new Vector2 (534 * (baseElement + maxElementsInScreen-1) , 0);

			leaderBoardRows [baseElement + maxElementsInScreen].transform.SetParent (mainTabObject.transform);
			leaderBoardRows [baseElement + maxElementsInScreen].gameObject.SetActive (false);
		}else{
			if (baseElement >= leaderBoardRows.Count - maxElementsInScreen ){
				int elementPosition = Mathf.Min(baseElement + maxElementsInScreen - 1 , leaderBoardRows.Count - 1);
				leaderBoardRows [elementPosition].gameObject.SetActive (true);
				leaderBoardRows [elementPosition].transform.SetParent (contentTansform);
				(leaderBoardRows [elementPosition].transform as RectTransform).anchoredPosition = new Vector2 (534 * elementPosition, 0);

			}else if (baseElement == 1){
				leaderBoardRows [0].gameObject.SetActive (true);
				leaderBoardRows [0].transform.SetParent (contentTansform);
				(leaderBoardRows [0].transform as RectTransform).anchoredPosition = new Vector2 (0, 0);
				
				leaderBoardRows [maxElementsInScreen].gameObject.SetActive (true);
				leaderBoardRows [maxElementsInScreen].transform.SetParent (contentTansform);
				(leaderBoardRows [maxElementsInScreen].transform as RectTransform).anchoredPosition = new Vector2 (534 * maxElementsInScreen, 0);

			}

		}

	}

	public void UpdatePlayerRow()
	{

		// The pinned row's right-edge x is 520 short of the canvas width, and the window holds one
		// more column than fit; width 1920 gives 1400 and ceil(3.6)+1 = 5.
		float maxForPlayerWidth = (BaseLayer.mainCanvas.transform as RectTransform).sizeDelta.x - 520;

		maxElementsInScreen = Mathf.CeilToInt(( BaseLayer.mainCanvas.transform as RectTransform).sizeDelta.x / 534 ) + 1;

		if (this.leaderBoardRows != null && this.leaderBoardRows.Count > 0 && rowsLoadingCount == 0) {
			// Content moves left as it scrolls, so x = -1100 gives floor(2.06) = 2 columns passed;
			// positive offsets clamp to 0.
			currentLimitRow = Mathf.Max(Mathf.FloorToInt (this.contentTansform.anchoredPosition.x / -534), 0);

			if (currentLimitRow != lastBaseElement) {
				// Steps one column at a time so CutElements sees each intermediate base: from 0 to
				// 3 it calls 1, 2, 3, and from 3 to 1 it calls 2, 1.
				for(int i = 1; i <= Mathf.Abs(currentLimitRow -lastBaseElement); i ++)
					CutElements (lastBaseElement + (currentLimitRow -lastBaseElement)/Mathf.Abs(currentLimitRow -lastBaseElement) * i);

			}
			lastBaseElement = currentLimitRow;
		}

		if (this.playerRowTransform != null && this.trackedRowTransform != null) {
			if (isPlayerNotInBoard){
				if (!this.playerRowTransform.gameObject.activeSelf) {
					this.playerRowTransform.gameObject.SetActive (true);
				}
				this.playerRowTransform.anchoredPosition  = new Vector3 (maxForPlayerWidth, this.playerRowTransform.anchoredPosition.y);
			}else{
				// Screen x of the player's real column: its content position plus the content
				// offset.
				float holdPosition = this.trackedRowTransform.anchoredPosition.x + this.contentTansform.anchoredPosition.x;

				// The pinned copy snaps left once the real column reaches maxPoint, snaps right
				// once it reaches maxForPlayerWidth, and is hidden while the real column lies in
				// between.
				if (holdPosition <= maxPoint || holdPosition >= maxForPlayerWidth){
					if (!this.playerRowTransform.gameObject.activeSelf) {
						this.playerRowTransform.gameObject.SetActive (true);
					}

					if (holdPosition <= maxPoint) {
						this.playerRowTransform.anchoredPosition = new Vector3 (maxPoint, this.playerRowTransform.anchoredPosition.y);
					} else {
						this.playerRowTransform.anchoredPosition = new Vector3 (maxForPlayerWidth, this.playerRowTransform.anchoredPosition.y);
					}

				}else{
					if (this.playerRowTransform.gameObject.activeSelf) {
						this.playerRowTransform.gameObject.SetActive (false);
					}
				}
			}
		}
	}

}
