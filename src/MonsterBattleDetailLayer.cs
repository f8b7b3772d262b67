/*
 * Lists a stats row for each monster point on the map and shows the totals. Battle and win counts
 * come from the local player's saved progress or, when one is given, from a PlayerAdvance record.
 * CreateContent removes the previous rows first, then stacks the new ones and grows the scroll
 * area to fit. Update makes the top header follow the scroll offset upward but never below zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MonsterBattleDetailLayer : BaseLayer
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

	public List<StatsAvatarRowComponent> monsterRows = new List<StatsAvatarRowComponent>();

	protected override void OnShow()
	{
		OnResize();
	}
	
	public void DestroyContent()
	{
		for (int i = 0; i < monsterRows.Count; i++)
		{
			// DestroyImmediate removes the old rows from the grid before the new ones are added
			// during the same CreateContent call.
			DestroyImmediate(monsterRows[i].gameObject);
		}
		monsterRows.Clear();
	}
	
	public void CreateContent(PlayerAdvance advance = null)
	{
		DestroyContent();
		
		// The height starts at 364 and grows by 100 per monster row, so three rows give 664.
		scrolledContentTransform.sizeDelta = new Vector2(0, 364.0f);
		
		int maxPoints = MapCatalog.points.Length;
		float offset = 100.0f;
		int row = 0;
		
		int allBtlCount = 0;
		int allWinCount = 0;

	    for (int i = 0; i < maxPoints; i++)
		{
			MapCatalog.MapPoint point = MapCatalog.points[i];
			if (point.icon == MapCatalog.IconType.Monster)
			{
				StatsAvatarRowComponent row_component = StatsAvatarRowComponent.Create(point.icon,
				                                                                       point.level,
				                                                                       point.sublevel,
				                                                                       Localizations.GetString(point.id, 0, true));
				row_component.rtransform.SetParent(gridContentTransform, false);
				// The first row sits at y -167 and each following row is 100 lower; the third row
				// is at -367.
				row_component.rtransform.anchoredPosition = new Vector2(0.0f, (-167.0f - row * offset));
				scrolledContentTransform.sizeDelta += new Vector2(0, offset);

				int setBtl = 0;
				int setWin = 0;
				if (advance == null)
				{
					if (PlayerData.preferences.mapProgress.ContainsKey(point.id))
					{
						setWin = PlayerData.preferences.mapProgress[point.id].winCount;
						// The battle count is derived as wins plus losses.
						setBtl = setWin + PlayerData.preferences.mapProgress[point.id].loseCount;
					}
				}
				else
				{
					if (advance.map_progress.Contains(point.id))
					{
						// Counts arrive boxed as double, so they are unboxed to double before
						// being truncated to int; a value boxed as another type would make the
						// cast throw.
						IDictionary keys = advance.map_progress[point.id] as IDictionary;

						setWin = (int) (double) keys["win"];
						setBtl = setWin + (int) (double) keys["lose"];
					}
				}
				allBtlCount += setBtl;
				allWinCount += setWin;
				row_component.SetStats(setBtl, setWin);

				monsterRows.Add(row_component);
				row++;
			}
		}
		
		allBattlesCount.text = allBtlCount.ToString();
		allWinsCount.text = allWinCount.ToString();
	}
	
	protected override void OnResize()
	{
		caption.fontSize = DynamicFont.GetFontSizeByAspect(70f, 75f);
		allBattlesCount.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		allWinsCount.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		total.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		battles.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		wins.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);

		for (int i = 0; i < monsterRows.Count; i++)
		{
			monsterRows[i].Resize();
		}
	}

	void Update()
	{
		// When the list is scrolled up, the header moves by the same amount; otherwise it stays
		// pinned at 0.
		if (scrolledContentTransform.anchoredPosition.y > 0.0f)
		{
			topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x, scrolledContentTransform.anchoredPosition.y);
		}
		else
		{
			topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x, 0.0f);
		}
	}
}
