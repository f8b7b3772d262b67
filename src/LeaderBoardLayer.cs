/*
 * Builds and runs a leaderboard screen with three tabs. Each tab is created asynchronously from
 * the same prefab and given a board type. A tab's data is requested only after both the tabs have
 * loaded and a user id has come in through SetCurrentUser. OnShow clears the user id on every
 * show, so SetCurrentUser must be called after the layer is shown. SetActiveTab highlights the
 * chosen button, shows the progress bar and requests the tab's data. LateUpdate links the tab
 * buttons, the header icon and the scroll indent to the active tab's vertical position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LeaderBoardLayer : BaseLayer {
	public static LeaderBoardLayer instance;

	public QuadProcessBar             processBar;
	public RectTransform[]            tabsTransform;
	public RectTransform              leaderboardIconParentTransform;
	public List<LeaderboardTabComponent> leaderboardTabs = new List<LeaderboardTabComponent>();
	/// <summary>
	/// -1 means no tab is chosen yet, and LoadTabs then falls back to tab 0; other values index
	/// leaderboardTabs and the tab button arrays together.
	/// </summary>
	public int                           activeTab = -1;

	public Image[]                    tab_buttons_border;
	public Text[]                     tab_buttons_text;
	public Text						  caption;

	bool                              is_resouces_loaded = false;
	/// <summary>
	/// Below zero means no user, and SetActiveTab stops before loading anything.
	/// </summary>
	int 		current_user_id = -1;
	void Awake()
	{
		instance = this;
	}

	protected override void OnShow()
	{
		// Tabs are created only on the first show; later shows reuse the same three components.
		if (!is_resouces_loaded)
		{
			processBar.gameObject.SetActive(false);
			StartCoroutine(LoadTabs());
		}
		current_user_id = -1;
		GoogleAnalytics.SetScreen("leaderboards_menu");
	}

	public IEnumerator LoadTabs()
	{
		ResourceRequest tabLoadRequest = Resources.LoadAsync<GameObject>("Prefabs/Components/LeaderBoardTabComponent");
		yield return tabLoadRequest;
		GameObject tabObject = Instantiate(tabLoadRequest.asset) as GameObject;
		tabObject.transform.SetParent(transform,false);

		// Taking the sibling index of the first tab button places the new tab just before the
		// buttons in draw order, so the buttons render on top of it; each later tab is inserted at
		// that same spot.
		tabObject.transform.SetSiblingIndex(tabsTransform[0].GetSiblingIndex());

		leaderboardTabs.Add(tabObject.GetComponent<LeaderboardTabComponent>());
		// The list order fixes the index mapping: 0 is the timed board, 1 the friend board and 2
		// the continuous board.
		leaderboardTabs[0].LeaderBoardTab(LeaderboardTabComponent.TabType.TimedLeaderBoard);
		leaderboardTabs[0].SetActive(false);

		tabLoadRequest = Resources.LoadAsync("Prefabs/Components/LeaderBoardTabComponent");
		yield return tabLoadRequest;
		tabObject = Instantiate(tabLoadRequest.asset) as GameObject;
		tabObject.transform.SetParent(transform,false);
		
		tabObject.transform.SetSiblingIndex(tabsTransform[0].GetSiblingIndex());
		
		leaderboardTabs.Add(tabObject.GetComponent<LeaderboardTabComponent>());
		leaderboardTabs[1].LeaderBoardTab(LeaderboardTabComponent.TabType.FriendBoard);
		leaderboardTabs[1].SetActive(false);

		tabLoadRequest = Resources.LoadAsync("Prefabs/Components/LeaderBoardTabComponent");
		yield return tabLoadRequest;
		tabObject = Instantiate(tabLoadRequest.asset) as GameObject;
		tabObject.transform.SetParent(transform,false);
		
		tabObject.transform.SetSiblingIndex(tabsTransform[0].GetSiblingIndex());
		
		leaderboardTabs.Add(tabObject.GetComponent<LeaderboardTabComponent>());
		leaderboardTabs[2].LeaderBoardTab(LeaderboardTabComponent.TabType.ContiniousLeaderBoard);
		leaderboardTabs[2].SetActive(false);

		is_resouces_loaded = true;
		
		// This applies a tab that was chosen while loading was still running, or tab 0 if none was
		// chosen.
		if (activeTab == -1)
			SetActiveTab(0);
		else
			SetActiveTab(activeTab);
	}

	public static void SetCurrentUser(int user_id)
	{
		// The call is ignored while the layer is hidden or when the user id has not changed, so
		// the same board is not fetched twice.
		if (IsDisplayed (instance) && instance.current_user_id != user_id) 
		{
			instance.current_user_id = user_id;
			
			if(instance.is_resouces_loaded)//в противном случае сама запустит SetActiveTab при создании
				instance.SetActiveTab(instance.activeTab);
			
			// For the local player, all three buttons take a third of the width each. For any
			// other player, the friend button is hidden and buttons 0 and 2 split the width at
			// 0.5.
			if(user_id == ConnectionManager.ClientToken)
			{
				instance.tabsTransform[0].anchorMax = new Vector2(0.333f,1.0f);
				instance.tabsTransform[1].gameObject.SetActive(true);
				instance.tabsTransform[2].anchorMin = new Vector2(0.666f,1.0f);
			}
			else
			{
				instance.tabsTransform[0].anchorMax = new Vector2(0.5f,1.0f);
				instance.tabsTransform[1].gameObject.SetActive(false);
				instance.tabsTransform[2].anchorMin = new Vector2(0.5f,1.0f);
			}
		}
	}

	public void SetActiveTab(int newActiveTab)
	{
		// activeTab is stored before the early return, so the choice survives until the user id or
		// the tabs arrive.
		activeTab = newActiveTab;
		if(current_user_id < 0 || !is_resouces_loaded) return;

		Color colorActive = Color.white;
		Color colorInactive = new Color(0.5f, 0.5f, 0.5f, 1f);

		for(int i = 0; i < leaderboardTabs.Count; i++)
		{
			leaderboardTabs[i].SetActive(false);
			// Each index below leaderboardTabs.Count must also exist in both tab_button arrays.
			tab_buttons_border[i].color = (activeTab == i) ? colorActive : colorInactive;
			tab_buttons_text[i].color = (activeTab == i) ? colorActive : colorInactive;
		}
		
		processBar.gameObject.SetActive(true);
		processBar.StartAnimation();

		leaderboardTabs[newActiveTab].SetActive(true);
		leaderboardTabs[newActiveTab].GetTabData(current_user_id,delegate (MainInterface.AsyncOperationResult operationResult) {
			// A reply for a tab that is no longer active is dropped. For example, if tab 0 is
			// clicked and then tab 2 before tab 0's data arrives, tab 0's callback does nothing
			// and the progress bar stays until tab 2 answers.
			if(activeTab == newActiveTab)
			{
				leaderboardTabs[activeTab].SwitchElementExpanded(null);
				leaderboardTabs[activeTab].scrollComponent.MoveToCeil();
				// 216.4 is the header height that LateUpdate also uses, so a fresh list starts
				// with room for the expanded header.
				leaderboardTabs[activeTab].scrollComponent.top_indent = 216.4f;
				leaderboardTabs[activeTab].scrollComponent.MakeCombinedIndent();
				OnResize();
				processBar.gameObject.SetActive(false);
			}
		});
	}

	public void OnTabClick(int tabIndex)
	{
		if(activeTab != tabIndex)
		{
			SetActiveTab(tabIndex);
		}
	}

	protected override void OnResize()
	{
		caption.fontSize = DynamicFont.GetFontSizeByAspect(70, 75);
		
		for(int i = 0; i < tab_buttons_text.Length; ++i)
		{
			tab_buttons_text[i].fontSize = DynamicFont.GetFontSizeByAspect(32, 35);
		}

		// The bounds check keeps resizes that arrive before the tabs exist from indexing an empty
		// list.
		if(activeTab >= 0 && activeTab < leaderboardTabs.Count) leaderboardTabs[activeTab].Resize();
	}

	void LateUpdate()
	{
		// Runs only once the tabs exist and a valid tab is active.
		if(activeTab != -1 && leaderboardTabs.Count > 0 && activeTab < leaderboardTabs.Count)
		{
			leaderboardTabs[activeTab].UpdatePlayerRow();
			// The tab position is used as a fraction from 0 to 1. At 0.5 the buttons sit at -108.2
			// and the icon at 108.2; at 1 the buttons reach 0 and the icon is lifted the full
			// 216.4.
			float tabPositionY = leaderboardTabs[activeTab].GetTabPositionY();
			for(int i = 0; i < tabsTransform.Length; i++)
			{
				tabsTransform[i].anchoredPosition = new Vector2(tabsTransform[i].anchoredPosition.x, Mathf.Lerp(-216.4f, 0f, tabPositionY));
			}
			
			leaderboardIconParentTransform.anchoredPosition = new Vector2(leaderboardIconParentTransform.anchoredPosition.x, Mathf.Lerp(0f, 216.4f, tabPositionY));

			ScrollComponent sc = leaderboardTabs[activeTab].scrollComponent;

			// With fewer than five records the icon stays visible and the scroll component is not
			// allowed to change its indent.
			if(leaderboardTabs[activeTab].tabRecords.Count < 5)
			{
				leaderboardIconParentTransform.gameObject.SetActive(true);
				sc.allow_indent_update = false;
			}
			else if(tabPositionY == 1f)
			{
				// Header fully collapsed: the icon is hidden and the indent is dropped to 0, with
				// the rebuild done only if the indent was still above 0.
				leaderboardIconParentTransform.gameObject.SetActive(false);
				sc.allow_indent_update = false;
				if(sc.top_indent > 0f)
				{
					sc.top_indent = 0f;
					sc.MakeCombinedIndent();
				}
			}
			else if(tabPositionY == 0f)
			{
				// Header fully expanded: the 216.4 indent is restored, once.
				leaderboardIconParentTransform.gameObject.SetActive(true);
				sc.allow_indent_update = false;
				if(sc.top_indent < 216.4f)
				{
					sc.top_indent = 216.4f;
					sc.MakeCombinedIndent();
				}
			}
			else
			{
				// Between the two ends, the scroll component updates its own indent.
				leaderboardIconParentTransform.gameObject.SetActive(true);
				sc.allow_indent_update = true;
			}
		}
	}
}
