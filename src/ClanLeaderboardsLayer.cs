/*
 * Shows clan leaderboards for one league at a time, fetched from the server, plus a details view
 * with rank thresholds and a description. OnShow picks the player's clan league, and
 * OnChangeLeagueClick requests that league's board; the callback passes the JSON to
 * SetLeaderboardData, which rebuilds the scroll rows. A floating copy of the player's clan row is
 * kept alongside the real one. Each LateUpdate moves the header and tabs with the scrolled content
 * and calls UpdatePlayerRow, which pins the floating copy to the list's top or bottom edge when
 * the real row scrolls past it. SetMode switches between the boards and details views.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ClanLeaderboardsLayer : BaseLayer
{
    /// <summary>
    /// Set in Init; SetLeaderboardData parents the floating row under this instance's transform.
    /// </summary>
    public static ClanLeaderboardsLayer instance;

    public ScrollComponent scrollComponent;
	public ScrollComponent detailsScrollComponent;
	public RectTransform contentTransform;
	public RectTransform topContentTransform;
	public RectTransform tabsButtonContentTransform;

    public RectTransform leaderboardIconParentTransform;

    public RectTransform playerRowTransform;
    public RectTransform trackedRowTransform;
    public QuadProcessBar processBar;

	public Image[] tab_buttons_border;
	public Text[] tab_buttons_text;
	public GameObject detailsObject;
	public GameObject boardsObject;
	public Text[] rankTexts;
	public Text mainDescriptionText; 
	public Text tableCaptionText;
	public Text[] titleLabels;

    GameObject playerHoverRow;

    /// <summary>
    /// Set on each OnShow and cleared once SetLeaderboardData finds the player's clan, so the jump
    /// happens on the first loaded board that contains it and not on every later league switch.
    /// </summary>
    bool is_need_scroll_to_user_clan = false;

    /// <summary>
    /// True while the boards view is shown and false in the details view; UpdatePlayerRow hides the
    /// floating row when it is false.
    /// </summary>
    bool isNeedShowBoards = true;


    /// <summary>
    /// World-space y values. The header sits d_top above the content's y and the tabs sit d_buttons
    /// above it. maxScrollY caps how high the tabs follow, and defaultScrollY is the resting y used
    /// while the content is at or below it.
    /// </summary>
    float d_top = 2.59f;
    float d_buttons = 0.33f;
    float maxScrollY = 3.20f;
    float defaultScrollY = 1.11f;

    static float maxPoint = 3.23f;  // потолок списка - граница после которой надо перещёлкивать строку игрока
    static float minPoint = -3.8f;  // пол списка - граница до которой надо перещёлкивать строку игрока

    protected override void Init()
    {
        instance = this;

        // The main board is one column of 130-high rows with auto mode off; its top indent is set
        // later, per board size, in SetLeaderboardData.
        this.scrollComponent.Init();
        this.scrollComponent.row_height = 130;
        this.scrollComponent.rows_span = 14;
        this.scrollComponent.columns_span = 0;
        this.scrollComponent.SetColumnCount(1);        
        this.scrollComponent.SetModeAuto(false);

        this.detailsScrollComponent.Init();
        this.detailsScrollComponent.rows_span = 0;
        this.detailsScrollComponent.columns_span = 0;
        this.detailsScrollComponent.SetColumnCount(1);
        // The details list gets 2600 of extra content space for its text; OnResize recomputes its
        // size after fonts change.
        this.detailsScrollComponent.additional_space = 2600;
        this.detailsScrollComponent.UpdatecontentSize();
        this.detailsScrollComponent.SetModeAuto(false);

    }

    protected override void OnShow()
    {
        // Must be set before OnChangeLeagueClick so the response callback scrolls to the player's
        // clan.
        is_need_scroll_to_user_clan = true;

        processBar.gameObject.SetActive(false);
        // Falls back to league 1 when the player has no clan or its league is 0 or below; a clan
        // in league 3 opens on the third tab.
        int startLeague = 1;
        if (PlayerData.preferences.clan != null && PlayerData.preferences.clan.league > 0)
        {
            startLeague = (int)PlayerData.preferences.clan.league;
        }

        OnChangeLeagueClick(startLeague);
        SetMode(true);

        SetRankLabels();
		string description_text = Localizations.GetString(LocalizationEnum.clan_leaderboard_description, 0);
        // Placeholders in the localized text take penalty entries 1, 2 and 3; when pointsPenalty
        // is null, they stay as written.
        if (ClanCatalog.pointsPenalty != null)
        {
            description_text = description_text.Replace("#bronze_league_score_decrease", ClanCatalog.pointsPenalty[1].ToString());
            description_text = description_text.Replace("#silver_league_score_decrease", ClanCatalog.pointsPenalty[2].ToString());
            description_text = description_text.Replace("#gold_league_score_decrease", ClanCatalog.pointsPenalty[3].ToString());
        }
        mainDescriptionText.text = description_text;
        OnResize();
    }

    /// <summary>
    /// Shows either the boards view with its header and tabs or the details view, never both.
    /// UpdatePlayerRow reads the flag on the next frame.
    /// </summary>
    void SetMode(bool _isNeedShowBoards)
    {
        isNeedShowBoards = _isNeedShowBoards;
        boardsObject.SetActive(isNeedShowBoards);
        detailsObject.SetActive(!isNeedShowBoards);
		tabsButtonContentTransform.gameObject.SetActive (isNeedShowBoards);
		topContentTransform.gameObject.SetActive (isNeedShowBoards);
    }


    /// <summary>
    /// Labels are filled in groups of five: the group is i/5 + 1, and within a group the number
    /// counts down from 5. For i = 7, i/5 = 1 gives group 2 and position 7 - 5 = 2, so the key is
    /// "rank_points_2_3" and #score takes rankTable[1][2].
    /// </summary>
    void SetRankLabels()
    {
        for (int i = 0; i < rankTexts.Length; i++)
        {
            string locKey = "rank_points_";
            locKey += string.Format("{0}_", ((i/5 + 1)));			
			locKey += string.Format("{0}", (5 - (i - (i / 5) * 5)));			


			string text = Localizations.GetString(locKey, 0, true);            
            text = text.Replace("#score", ClanCatalog.rankTable[i / 5][i - (i / 5) * 5].ToString());
            rankTexts[i].text = text;
        }
    }

    void SetLeaderboardData(int leagueNumber, string serverResponse)
    {
        // Only a response whose "result" equals "Success" changes the board; anything else leaves
        // the current rows in place.
        IDictionary parsedResponse = (IDictionary)MiniJSON_dortador.jsonDecode(serverResponse);

        if (parsedResponse.Contains("result") && (string)parsedResponse["result"] == "Success")
        {
            // Old rows and the old floating row are removed before rebuilding.
            scrollComponent.Clear(true);
            if (playerHoverRow != null)
            {
                GameObject.Destroy(playerHoverRow);
            }
            int scrollToRow = -1;
            IList boardData = (IList)parsedResponse["data"];
            for (int i = 0; i < boardData.Count; i++)
            {
                // Each entry gets its 1-based rank from its position in "data".
                GameObject row = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Components/ClanRowComponent"));
                IDictionary rowData = (IDictionary)boardData[i];
                ClanRowComponent component = row.GetComponent<ClanRowComponent>();                
                component.SetRowValues(i + 1, rowData);
                scrollComponent.AddElement(component);
                // The id is unboxed as double first because unboxing needs the exact stored type.
                // The row that matches the player's clan becomes the tracked row and gets a
                // floating copy with the same rank.
                if ((int)(double)rowData["id"] == PlayerData.preferences.clanId)
                {
                    trackedRowTransform = (RectTransform)row.transform;
                    playerHoverRow = (GameObject) GameObject.Instantiate(Resources.Load("Prefabs/Components/ClanRowComponent"));
                    playerHoverRow.transform.SetParent(instance.transform, false);
                    playerHoverRow.GetComponent<ClanRowComponent>().SetRowValues(i + 1, rowData);
                    playerRowTransform = (RectTransform)playerHoverRow.transform;
                    if (is_need_scroll_to_user_clan)
                    {
                        scrollToRow = i;
                        is_need_scroll_to_user_clan = false;
                    }
                }
            }

            // When the response has "current_clan", a floating row with rank -1 is built from it.
            // If there is no tracked row, UpdatePlayerRow keeps this copy at the bottom edge.
            if (parsedResponse.Contains("current_clan"))
                {
                    playerHoverRow = (GameObject) GameObject.Instantiate(Resources.Load("Prefabs/Components/ClanRowComponent"));
                    playerHoverRow.transform.SetParent(instance.transform, false);
                    playerHoverRow.GetComponent<ClanRowComponent>().SetRowValues(-1, (IDictionary)parsedResponse["current_clan"]);
                    playerRowTransform = (RectTransform)playerHoverRow.transform;
                }

            // Positions the floating row at once instead of waiting for LateUpdate.
            UpdatePlayerRow();

            // Boards with fewer than five rows don't scroll: they get no top indent and a 420 top
            // offset, the header and tabs are parked at their default y, and there is no jump to
            // the player's row. LateUpdate likewise moves the header only for more than four rows.
            if (this.scrollComponent.elements.Count < 5)
            {                
                this.scrollComponent.top_indent = 0;
                this.scrollComponent.top_max_indent = 0;                
                this.scrollComponent.MakeCombinedIndent();
				(this.scrollComponent.transform as RectTransform).offsetMax = new Vector2(0f, -420f);
				topContentTransform.position = new Vector2(topContentTransform.position.x, defaultScrollY + d_top);
				tabsButtonContentTransform.position = new Vector2(tabsButtonContentTransform.position.x, defaultScrollY + d_buttons);
                scrollToRow = -1;
            }
            else
            {
                
                // Longer boards leave 230 of indent for the header and tabs that scroll with the
                // content.
                this.scrollComponent.top_indent = 230;
                this.scrollComponent.top_max_indent = 230;
                this.scrollComponent.MakeCombinedIndent();
				(this.scrollComponent.transform as RectTransform).offsetMax = new Vector2(0f, -190f);
            }
            this.scrollComponent.UpdatecontentSize();            
            
            
            // A value of -1 means no jump, either because the player's clan was not in the list or
            // because the jump already happened.
            if (scrollToRow > -1)
            {
                scrollComponent.ScrollToRow(scrollToRow);
            }
        }
    }

    void LateUpdate()
    {
        // The header follows the content only while the content is above defaultScrollY. For
        // content y = 4.0, the header goes to 6.59 and the tabs to min(4.33, 3.53) = 3.53, so the
        // tabs stop at the top while the header scrolls away.
        if (this.scrollComponent.elements.Count > 4)
        {
			if (contentTransform.position.y > defaultScrollY)
			{
				topContentTransform.position = new Vector2(topContentTransform.position.x, contentTransform.position.y + d_top);
				tabsButtonContentTransform.position = new Vector2(tabsButtonContentTransform.position.x, Mathf.Min(contentTransform.position.y + d_buttons, maxScrollY + d_buttons));
			}
			else
			{
				topContentTransform.position = new Vector2(topContentTransform.position.x, defaultScrollY + d_top);
				tabsButtonContentTransform.position = new Vector2(tabsButtonContentTransform.position.x, defaultScrollY + d_buttons);
			}
        }

        UpdatePlayerRow();
    }

    /// <summary>
    /// With a tracked row, the floating copy is shown and clamped to maxPoint or minPoint when the
    /// real row is at or past either edge. It is hidden while the real row is inside the bounds or
    /// the details view is open. Without a tracked row, the copy sits at minPoint and is shown only
    /// in the boards view.
    /// </summary>
    public void UpdatePlayerRow() 
    {          
        if (playerRowTransform != null && trackedRowTransform != null)
        {            
            if (trackedRowTransform.position.y >= maxPoint || trackedRowTransform.position.y <= minPoint)
            {
                if (isNeedShowBoards)
                {
                    if (!playerRowTransform.gameObject.activeSelf)
                    {
                        playerRowTransform.gameObject.SetActive(true);
                    }

                    if (trackedRowTransform.position.y >= maxPoint)
                    {
                        playerRowTransform.position = new Vector3(playerRowTransform.position.x, maxPoint, playerRowTransform.position.z);
                    }
                    else
                    {
                        playerRowTransform.position = new Vector3(playerRowTransform.position.x, minPoint, playerRowTransform.position.z);
                    }
                }
                else
                {
                    if (playerRowTransform.gameObject.activeSelf)
                    {
                        playerRowTransform.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (playerRowTransform.gameObject.activeSelf)
                {
                    playerRowTransform.gameObject.SetActive(false);
                }
            }
        } 
        else if (playerRowTransform != null && trackedRowTransform == null)
        {   
            if (playerRowTransform.gameObject.activeSelf != isNeedShowBoards)
            {
                playerRowTransform.gameObject.SetActive(isNeedShowBoards);
            }
            playerRowTransform.position = new Vector3(playerRowTransform.position.x, minPoint, playerRowTransform.position.z);
        }
    }

	/// <summary>
	/// Tab i is highlighted when i equals leagueNumber - 1, so league 2 lights index 1;
	/// tab_buttons_text must be at least as long as tab_buttons_border. The progress bar runs until
	/// the server callback, which hides it and rebuilds the board.
	/// </summary>
	public void OnChangeLeagueClick(int leagueNumber)
	{
        Color activeColor = Color.white;
        Color normalColor = new Color(0.5f, 0.5f, 0.5f, 1f);

		for (var i = 0; i < tab_buttons_border.Length; i++)
		{
			tab_buttons_border[i].color = ((leagueNumber - 1) == i) ? activeColor : normalColor;
            tab_buttons_text[i].color = ((leagueNumber - 1) == i) ? activeColor : normalColor;			
		}

		processBar.gameObject.SetActive(true);
        processBar.StartAnimation();

		ServerOperations.CallUniversallCommand("get_clan_leaderboard", 
                                               new string[]{"league_number", "clan_id"}, new string[]{leagueNumber.ToString(),
            PlayerData.preferences.clanId.ToString()}, response =>{
            processBar.gameObject.SetActive(false);
            SetLeaderboardData(leagueNumber, response);
        });
	}

	public void OnDetailsClick()
	{
		SetMode(false);
	}

	public void OnBackToLeaderboardsClick()
	{
		SetMode(true);
	}

    /// <summary>
    /// Font sizes come from the screen aspect and the two given sizes. The details list size is
    /// then recomputed so its content matches the resized text.
    /// </summary>
    protected override void OnResize()
    {
		mainDescriptionText.fontSize = DynamicFont.GetFontSizeByAspect(36, 42);
		tableCaptionText.fontSize = DynamicFont.GetFontSizeByAspect(36, 42);
		for (int i = 0; i < titleLabels.Length; i++)
		{
			titleLabels[i].fontSize = DynamicFont.GetFontSizeByAspect(64, 84);
		}

		detailsScrollComponent.UpdatecontentSize();
    }

    /// <summary>
    /// Moves the first row whose clan_name is "Sample Clan" to index 1, the second place, and
    /// returns the same list it was given. Without such a row, the list comes back unchanged.
    /// </summary>
    private IList ModifyRowsData(IList rowsData)
    {
        object pinnedClanDict = null;
        int caretIndex = 1;
        for (int i = 0; i < rowsData.Count; i++)
        {
            if ((rowsData[i] as IDictionary)["clan_name"] as string == "Sample Clan")
            {
                pinnedClanDict = rowsData[i];
                break;
            }
        }
        if (pinnedClanDict != null)
        {
            rowsData.Remove(pinnedClanDict);
            rowsData.Insert(caretIndex, pinnedClanDict);
        }

        return rowsData;
    }
}
