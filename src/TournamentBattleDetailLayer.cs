/*
 * Builds a table of battle and win counts for each tournament point of the map catalog, with
 * totals in the header. CreateContent first destroys any earlier rows, then walks
 * MapCatalog.points, skipping points of other icon types. For each tournament point it adds one
 * StatsImageRowComponent under the grid, grows the scrolled content by a row and adds the point's
 * counts to the totals. OnResize rescales the header texts and every row, and Update makes the
 * header follow the scroll upward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrollable table of battle and win counts for every tournament point on the map, with the
/// totals shown in a header.
/// </summary>
public class TournamentBattleDetailLayer : BaseLayer
{
	public RectTransform scrolledContentTransform;
	public RectTransform topContentTransform;
	public RectTransform gridContentTransform;

	public Text allBattlesCount;
	public Text allWinsCount;
	public Text caption;
	public Text total;
	public Text battles;
	public Text wins;

	/// <summary>
	/// Rows made by CreateContent; DestroyContent destroys their objects and empties the list.
	/// </summary>
	public List<StatsImageRowComponent> statsRows = new List<StatsImageRowComponent>();

	protected override void OnShow()
	{
		OnResize();
	}

	public void DestroyContent()
	{
		for (int i = 0; i < statsRows.Count; i++)
		{
			// DestroyImmediate removes each row in this frame, so the old rows are gone before
			// CreateContent adds new ones.
			DestroyImmediate(statsRows[i].gameObject);
		}
		statsRows.Clear();
	}

	/// <summary>
	/// With no advance the local player's progress is used; otherwise the parsed map progress of
	/// the advance, whose numbers are doubles.
	/// </summary>
	public void CreateContent(PlayerAdvance advance = null)
	{
		DestroyContent();

		// The content starts 364 high and gains 100 per row: three tournament points give 364 +
		// 300 = 664.
		scrolledContentTransform.sizeDelta = new Vector2(0f, 364f);
		float rowHeight = 100f;
		int rowIndex = 0;
		int totalBattles = 0;
		int totalWins = 0;
		for (int i = 0; i < MapCatalog.points.Length; i++)
		{
			MapCatalog.MapPoint mapPoint = MapCatalog.points[i];
			if (mapPoint.icon != MapCatalog.IconType.Tournament)
			{
				continue;
			}
			StatsImageRowComponent row = StatsImageRowComponent.Create(MapCatalog.IconType.Tournament, mapPoint.iconColor, Localizations.GetString(mapPoint.id));
			row.rtransform.SetParent(gridContentTransform, false);
			// Rows start 167 below the grid top and step down 100 each, so the third row (rowIndex
			// 2) sits at -367.
			row.rtransform.anchoredPosition = new Vector2(0f, -167f - (float)rowIndex * rowHeight);
			scrolledContentTransform.sizeDelta += new Vector2(0f, rowHeight);
			int winLose = 0;
			int win = 0;
			if (advance == null)
			{
				if (PlayerData.preferences.mapProgress.ContainsKey(mapPoint.id))
				{
					win = PlayerData.preferences.mapProgress[mapPoint.id].winCount;
					// Battles are wins plus losses; a point with no progress entry counts 0
					// battles and 0 wins.
					winLose = win + PlayerData.preferences.mapProgress[mapPoint.id].loseCount;
				}
			}
			else if (advance.map_progress.Contains(mapPoint.id))
			{
				IDictionary dictionary = advance.map_progress[mapPoint.id] as IDictionary;
				// The advance's numbers are boxed doubles, so each is unboxed as double before the
				// cast to int; unboxing straight to int would throw.
				win = (int)(double)dictionary["win"];
				winLose = win + (int)(double)dictionary["lose"];
			}
			totalBattles += winLose;
			totalWins += win;
			row.SetStats(winLose, win);
			statsRows.Add(row);
			rowIndex++;
		}
		allBattlesCount.text = totalBattles.ToString();
		allWinsCount.text = totalWins.ToString();
	}

	protected override void OnResize()
	{
		caption.fontSize = DynamicFont.GetFontSizeByAspect(70f, 75f);
		allBattlesCount.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		allWinsCount.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		total.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		battles.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		wins.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		for (int i = 0; i < statsRows.Count; i++)
		{
			statsRows[i].Resize();
		}
	}

	private void Update()
	{
		// Only a positive scroll offset moves the header; at or below 0 it is held at 0.
		if (scrolledContentTransform.anchoredPosition.y > 0f)
		{
			topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x, scrolledContentTransform.anchoredPosition.y);
		}
		else
		{
			topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x, 0f);
		}
	}
}
