/*
 * Shows a player's battle and win counts across five tabs, read from the local player's saved map
 * progress when no advance is given, or from another player's advance data otherwise. SetTabData
 * clears the scroll list and sets the list indent, grid position and two scroll break points for
 * the chosen tab. It then calls one stat builder, which fills rows where the tab has them and
 * writes the battle and win totals. LateUpdate maps the list's scroll position between the break
 * points to slide the header and tab bar. The active tab index persists until hiding finishes, so
 * asking again for the current tab does nothing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattlesDetailLayer : BaseLayer
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance, so other code can reach the layer
    /// through it.
    /// </summary>
    public static BattlesDetailLayer instance;


    public RectTransform contentTransform;
    public RectTransform gridContentTransform;
    public RectTransform topContentTransform;
    public RectTransform tabsButtonContentTransform;

    public ScrollComponent scrollComponent;

    public Image[] tab_buttons_border;
    public Text[] tab_buttons_text;

    public QuadProcessBar processBar;

    public Image[] StatIcons;
    public Text allBattlesCount;
    public Text allWinsCount;
    public Text rowDescription;
    public Text battles;
    public Text wins;
    public Text unavailable;

	/// <summary>
	/// Stores the advance from the last SetTabData call, even when that call returns early, so
	/// OnTabClick can reuse it. Null means the local player's own progress.
	/// </summary>
	private PlayerAdvance currentAdvance;

    /// <summary>
    /// -1 means no tab is built yet. SetTabData skips rebuilding when asked for the tab already
    /// active, and OnFinishHiding resets this value so the next show always rebuilds.
    /// </summary>
    int activeTabIndex = -1;

    /// <summary>
    /// Top indent of the list for tabs 0, 1 and 4, which keeps room for the header above the rows.
    /// Tabs 2 and 3 use an indent of 0.
    /// </summary>
    float scroll_top_indent = 390;
    /// <summary>
    /// Точка перелома 1
    /// </summary>
    float maxPoint = 1.75f;
    /// <summary>
    /// Точка перелома 2
    /// </summary>
    float minPoint = -0.46f;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Sets up the list as a single column of 100-unit rows with no spacing and auto mode off. The
    /// stat builders add rows explicitly.
    /// </summary>
    protected override void Init()
    {
        scrollComponent.Init();
        scrollComponent.row_height = 100;
        scrollComponent.rows_span = 0;
        scrollComponent.columns_span = 0;
        scrollComponent.SetColumnCount(1);
        scrollComponent.SetModeAuto(false);
    }

	protected override void OnShow()
	{
		// Hides the progress bar on every show. OnResize then applies font sizes for the current
		// aspect.
		processBar.gameObject.SetActive(false);
        OnResize();
	}

    protected override void OnFinishHiding()
    {
        activeTabIndex = -1;
    }

	public void SetTabData(int tabIndex, PlayerAdvance advance = null)
	{
		currentAdvance = advance;
		if (activeTabIndex == tabIndex)
			return;
		scrollComponent.Clear();
		SetActiveTab(tabIndex);
		//Icons
		for (int i = 0; i < StatIcons.Length; i++)
		{
			// Tabs 0 and 1 give a negative index, so no icon shows. Tab 2 shows icon 0, tab 3
			// shows icon 1 and tab 4 shows icon 2.
			StatIcons[i].gameObject.SetActive(i == (tabIndex - 2));
		}
		// Reset before every build. Only SetTournamentStats can turn the unavailable message back
		// on and hide the grid.
		unavailable.gameObject.SetActive(false);
		gridContentTransform.gameObject.SetActive(true);

		// Tabs 0, 1 and 4 list per-map rows under a header. Tabs 2 and 3 add no rows, so they get
		// no indent and use a different grid position and different break points.
		if(tabIndex <= 1 || tabIndex == 4)
		{
			scrollComponent.top_indent = scroll_top_indent;
			scrollComponent.top_max_indent = scroll_top_indent;
			scrollComponent.MakeCombinedIndent ();

			// The break points are set per tab because LateUpdate interpolates the header and tab
			// bar positions between them.
			maxPoint = 1.75f;
			minPoint = -0.46f;
			gridContentTransform.anchoredPosition = new Vector2 (0, 165);
			rowDescription.text = Localizations.GetString (LocalizationEnum.id_rank, 0);

			if(tabIndex <= 1)
			{
	        	UpdateStatRows (tabIndex, advance);
				scrollComponent.UpdatecontentSize ();
			}
			else
			{
				SetTournamentStats (advance);
				// When the tournament is locked, the grid is hidden and no rows were added, so the
				// content size is left unchanged.
				if (!unavailable.gameObject.activeSelf)
				{
					scrollComponent.UpdatecontentSize ();
				}
			}
		}
		else
		{
			scrollComponent.top_indent = 0;
			scrollComponent.top_max_indent = 0;
			scrollComponent.MakeCombinedIndent ();

			maxPoint = 5.1f;
			minPoint = 3.15f;
			gridContentTransform.anchoredPosition = new Vector2 (0, -225);

			if (tabIndex == 2)
			{
				rowDescription.text = Localizations.GetString (LocalizationEnum.id_trolls, 0);
				SetGuardsmenStats (advance);
			}
			else if (tabIndex == 3)
			{
				rowDescription.text = Localizations.GetString (LocalizationEnum.id_allKnights, 0);
				SetPvPStats (advance);
			}
			scrollComponent.UpdatecontentSize ();
		}
	}
	#region Set Battle Details
	void ClearRows()
	{
		scrollComponent.Clear();
	}

	/// <summary>
	/// Adds one image row per Tournament map point and sums each point's wins and losses into the
	/// totals. The exception is the local player below the first tournament's required level, who
	/// gets the unavailable message instead.
	/// </summary>
	public void SetTournamentStats(PlayerAdvance advance = null)
	{
		int points = MapCatalog.points.Length;
		int allbattles = 0;
		int allwins = 0;

		int activeTournamentLevel = 0;
		// Picks the lowest level from 0 to 9 whose first point exists. If none exists, level 0 is
		// used.
		for (int level = 0; level < 10; level++) {
			if (MapCatalog.IsMapPointExist ("Tournament_" + level.ToString () + "_0"))
			{
				activeTournamentLevel = level;	
				break;
			}
		}

		string mapPointId = "Tournament_" + activeTournamentLevel.ToString () + "_0";
		MapCatalog.MapPoint mp = MapCatalog.GetPoint (mapPointId);
		// The lock applies only to the local player (advance is null), so another player's stats
		// always show. The message key is the base id offset by the point's level.
		if(PlayerData.preferences.level < mp.titleNeeded && advance == null)
		{
			unavailable.gameObject.SetActive(true);
			unavailable.text = Localizations.GetString(LocalizationEnum.id_dailyComingSoon + mp.level, 0);
			gridContentTransform.gameObject.SetActive(false);
		}
		else
		{
			for(int i=0; i<points;i++)
			{
				MapCatalog.MapPoint p = MapCatalog.points[i];
				
				if(p.icon == MapCatalog.IconType.Tournament)
				{					
					StatsImageRowComponent row = StatsImageRowComponent.Create(MapCatalog.IconType.Tournament, p.iconColor, Localizations.GetString(p.id, 0, true), 1);
					scrollComponent.AddElement(row);
					
					int battles = 0;
					int wins = 0;
					if(advance == null)
					{
						if(PlayerData.preferences.mapProgress.ContainsKey(p.id))
						{
							wins = PlayerData.preferences.mapProgress[p.id].winCount;
							// Battles are wins plus losses. A point with no progress entry adds 0
							// to both totals.
							battles = wins + PlayerData.preferences.mapProgress[p.id].loseCount;
						}
					}
					else
					{
						if(advance.map_progress.Contains(p.id))
						{
							System.Collections.IDictionary mapProgress = advance.map_progress[p.id] as System.Collections.IDictionary;
							// Advance values must be boxed doubles, because the double cast
							// unboxes exactly that type before truncating to int. Any other boxed
							// numeric type throws InvalidCastException.
							wins = (int)(double)mapProgress["win"];
							battles = wins + (int)(double)mapProgress["lose"];
						}
					}
					allbattles += battles;
					allwins += wins;
					row.SetStats(battles, wins);
				}
			}			
			allBattlesCount.text = allbattles.ToString();
			allWinsCount.text = allwins.ToString();
		}
	}

	/// <summary>
	/// Tab 0 builds image rows for Knight points, and any other tab builds avatar rows for Monster
	/// points. Each point's progress is read the same way as in SetTournamentStats, and the sums go
	/// into the totals.
	/// </summary>
	void UpdateStatRows(int tabIndex, PlayerAdvance advance)
	{
		int points = MapCatalog.points.Length;
		int allbattles = 0;
		int allwins = 0;
		for(int i=0; i<points;i++)
		{
			MapCatalog.MapPoint p = MapCatalog.points[i];
			
			if(p.icon == (tabIndex == 0 ? MapCatalog.IconType.Knight : MapCatalog.IconType.Monster))
			{
				ScrollElement helperRow = null;
				if(tabIndex == 0)
				{
					helperRow = StatsImageRowComponent.Create(MapCatalog.IconType.Knight, p.iconColor, Localizations.GetString(p.id, 0, true), 1);
				}
				else
				{
					helperRow = StatsAvatarRowComponent.Create(p.icon, p.level, p.sublevel, Localizations.GetString(p.id, 0, true));
				}
				
				scrollComponent.AddElement(helperRow);
				
				int battles = 0;
				int wins = 0;
				if(advance == null)
				{
					if(PlayerData.preferences.mapProgress.ContainsKey(p.id))
					{
						wins = PlayerData.preferences.mapProgress[p.id].winCount;
						battles = wins + PlayerData.preferences.mapProgress[p.id].loseCount;
					}
				}
				else
				{
					if(advance.map_progress.Contains(p.id))
					{
						System.Collections.IDictionary mapProgress = advance.map_progress[p.id] as System.Collections.IDictionary;
						wins = (int)(double)mapProgress["win"];
						battles = wins + (int)(double)mapProgress["lose"];
					}
				}
				
				allbattles += battles;
				allwins += wins;
				// The row type was chosen by tabIndex above, so the same test selects the matching
				// cast.
				if(tabIndex == 0)
				{
					((helperRow as StatsImageRowComponent) as StatsImageRowComponent).SetStats(battles, wins);
				}
				else
				{
					((helperRow as StatsAvatarRowComponent) as StatsAvatarRowComponent).SetStats(battles, wins);
				}
			}
			
		}
		allBattlesCount.text = allbattles.ToString();
		allWinsCount.text = allwins.ToString();
	}

	/// <summary>
	/// Only sums GuardianBattle points into the totals. No rows are added, so the list stays empty
	/// on this tab.
	/// </summary>
	void SetGuardsmenStats(PlayerAdvance advance)
	{
		int allbattles = 0;
		int allwins = 0;
		int points = MapCatalog.points.Length;
		for(int i=0; i<points; i++)
		{
			MapCatalog.MapPoint p = MapCatalog.points[i];
			
			if(p.icon == MapCatalog.IconType.GuardianBattle)
			{			
				int battles = 0;
				int wins = 0;
				if(advance == null)
				{
					if(PlayerData.preferences.mapProgress.ContainsKey(p.id))
					{
						wins = PlayerData.preferences.mapProgress[p.id].winCount;
						battles = wins + PlayerData.preferences.mapProgress[p.id].loseCount;
					}
				}
				else
				{
					if(advance.map_progress.Contains(p.id))
					{
						System.Collections.IDictionary mapProgress = advance.map_progress[p.id] as System.Collections.IDictionary;
						wins = (int)(double)mapProgress["win"];
						battles = wins + (int)(double)mapProgress["lose"];
					}
				}
				allbattles += battles;
				allwins += wins;
			}
		}		
		allBattlesCount.text = allbattles.ToString();
		allWinsCount.text = allwins.ToString();
	}

	/// <summary>
	/// Walks the progress entries themselves rather than catalog points. Every key starting with
	/// PvPInvite or Multiplayer is counted, and all other keys add 0.
	/// </summary>
	void SetPvPStats(PlayerAdvance advance)
	{
		int allbattles = 0;
		int allwins = 0;
		if(advance == null)
		{			
			foreach(var entry in PlayerData.preferences.mapProgress)
			{
				int battles = 0;
				int wins = 0;
				
				if(entry.Key.StartsWith("PvPInvite") || entry.Key.StartsWith("Multiplayer"))
				{
					wins = entry.Value.winCount;
					battles = wins + entry.Value.loseCount;
				}
				allbattles += battles;
				allwins += wins;
			}			
		}
		else
		{
			foreach(System.Collections.DictionaryEntry mapProgress in advance.map_progress)
			{					
				int battles = 0;
				int wins = 0;
				if((mapProgress.Key as string).StartsWith("PvPInvite") || (mapProgress.Key as string).StartsWith("Multiplayer"))
				{
					wins = (int)(double)(mapProgress.Value as System.Collections.IDictionary)["win"];
					battles = wins + (int)(double)(mapProgress.Value as System.Collections.IDictionary)["lose"];
				}
				allbattles += battles;
				allwins += wins;
			}
		}
		allBattlesCount.text = allbattles.ToString();
		allWinsCount.text = allwins.ToString();
	}
	#endregion

    /// <summary>
    /// Clamps the list's world y position to [minPoint, maxPoint] and maps it to a 0..1 factor that
    /// slides the header and the tab bar. For example, on tab 0 a y of 0.645 gives pp = (0.645 +
    /// 0.46) / 2.21 = 0.5, which puts the header at -24 and the tabs at -271.5. Skipped while the
    /// content height is not positive.
    /// </summary>
    void LateUpdate()
    {
        if (scrollComponent.content_height > 0)
        {
            float pos = Mathf.Min(Mathf.Max(scrollComponent.contentRect.position.y, minPoint), maxPoint);

            float pp = (pos - minPoint) / (maxPoint - minPoint);
            topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x, Mathf.Lerp(-55 - 85, 92, pp));
            tabsButtonContentTransform.anchoredPosition = new Vector2(tabsButtonContentTransform.anchoredPosition.x, Mathf.Lerp(-275 - 110, -43 - 115, pp));
        }
    }

    public void OnTabClick(int tabIndex)
    {
		SetTabData (tabIndex, currentAdvance);
    }

    /// <summary>
    /// Stores the tab and colours each button white when active and grey otherwise.
    /// tab_buttons_border must be at least as long as tab_buttons_text.
    /// </summary>
    public void SetActiveTab(int newActiveTab)
    {
        activeTabIndex = newActiveTab;

        Color active = Color.white;
        Color nonActive = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        for (int i = 0; i < tab_buttons_text.Length; ++i)
        {
            tab_buttons_border[i].color = (activeTabIndex == i) ? active : nonActive;
            tab_buttons_text[i].color = (activeTabIndex == i) ? active : nonActive;
        }
    }

    /// <summary>
    /// Scales fonts by screen aspect, then asks every row currently in the list to resize.
    /// </summary>
    protected override void OnResize()
    {
        for (int i = 0; i < tab_buttons_text.Length; ++i)
        {
            tab_buttons_text[i].fontSize = DynamicFont.GetFontSizeByAspect(32, 35);
        }
        allBattlesCount.fontSize = DynamicFont.GetFontSizeByAspect(38, 42);
        allWinsCount.fontSize = DynamicFont.GetFontSizeByAspect(38, 42);
        rowDescription.fontSize = DynamicFont.GetFontSizeByAspect(38, 42);
        for (int i = 0; i < scrollComponent.elements.Count; ++i)
        {
            scrollComponent.elements[i].Resize();
        }
    }
}
