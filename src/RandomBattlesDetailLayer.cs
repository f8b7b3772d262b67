/*
 * Builds a scrolling screen of per-map battle statistics. CreateContent adds one row for each
 * MapCatalog point whose icon is 0, fills it from local preferences or from a supplied
 * PlayerAdvance, and sums the totals. OnResize rescales the labels and rows, and Update keeps the
 * header pinned while scrolling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomBattlesDetailLayer : BaseLayer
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

	public List<StatsImageRowComponent> statsRows = new List<StatsImageRowComponent>();

	protected override void OnShow()
	{
		OnResize();
	}

	/// <summary>
	/// DestroyImmediate removes the old rows at once, so CreateContent can build fresh rows in the
	/// same frame.
	/// </summary>
	public void DestroyContent()
	{
		for (int i = 0; i < statsRows.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(statsRows[i].gameObject);
		}
		statsRows.Clear();
	}

	/// <summary>
	/// A null advance reads the local player's progress; otherwise the supplied record is shown.
	/// </summary>
	public void CreateContent(PlayerAdvance advance = null)
	{
		DestroyContent();
		// The content starts at 364 high and grows by rowHeight per row, so three rows give 664.
		scrolledContentTransform.sizeDelta = new Vector2(0f, 364f);
		int pointCount = MapCatalog.points.Length;
		float rowHeight = 100f;
		int rowIndex = 0;
		int totalBattles = 0;
		int totalWins = 0;
		for (int i = 0; i < pointCount; i++)
		{
			MapCatalog.MapPoint mapPoint = MapCatalog.points[i];
			// Points with a non-zero icon are skipped without advancing rowIndex, so the kept rows
			// stack without gaps.
			if (mapPoint.icon != 0)
			{
				continue;
			}
			StatsImageRowComponent statsImageRowComponent = StatsImageRowComponent.Create(MapCatalog.IconType.Knight, mapPoint.iconColor, Localizations.GetString(mapPoint.id));
			statsImageRowComponent.rtransform.SetParent(gridContentTransform, false);
			// Row 0 sits at -167, and row 2 sits at -167 - 2*100 = -367.
			statsImageRowComponent.rtransform.anchoredPosition = new Vector2(0f, -167f - (float)rowIndex * rowHeight);
			scrolledContentTransform.sizeDelta += new Vector2(0f, rowHeight);
			int winLose = 0;
			int win = 0;
			if (advance == null)
			{
				if (PlayerData.preferences.mapProgress.ContainsKey(mapPoint.id))
				{
					win = PlayerData.preferences.mapProgress[mapPoint.id].winCount;
					winLose = win + PlayerData.preferences.mapProgress[mapPoint.id].loseCount;
				}
			}
			else if (advance.map_progress.Contains(mapPoint.id))
			{
				// The counts are unboxed through double before the cast to int, and battles = wins
				// + losses.
				IDictionary dictionary = advance.map_progress[mapPoint.id] as IDictionary;
				win = (int)(double)dictionary["win"];
				winLose = win + (int)(double)dictionary["lose"];
			}
			totalBattles += winLose;
			totalWins += win;
			statsImageRowComponent.SetStats(winLose, win);
			statsRows.Add(statsImageRowComponent);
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
		// The header follows an upward scroll and is held at 0 otherwise.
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
