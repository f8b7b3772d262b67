/*
 * Shows battle statistics as a scrolling list of rows plus win and battle totals. Awake stores the
 * layer in a static instance, and the static SetWaitDataMode and SetContent act on it only when
 * one exists, so earlier calls do nothing. SetWaitDataMode clears the rows and runs the progress
 * bar; SetContent clears them again, hides the bar and builds one row per stats key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ClanBattleDetailLayer : BaseLayer
{

    public ScrollComponent scrollComponent;
    public RectTransform topContentTransform;
    public RectTransform gridContentTransform;

    public QuadProcessBar processBar;

    public Text allBattlesCount;
    public Text allWinsCount;
    public Text caption;

    public Text total;
    public Text battles;
    public Text wins;

    public List<StatsAvatarRowComponent> monsterRows = new List<StatsAvatarRowComponent>();
    public List<StatsImageRowComponent> statsRows = new List<StatsImageRowComponent>();

    /// <summary>
    /// Set in Awake and read by the static methods.
    /// </summary>
    public static ClanBattleDetailLayer instance = null;
    #region Base

    /// <summary>
    /// Configures the list as one column of 100-unit rows with no spacing and a fixed 340-unit top
    /// indent, with auto mode off.
    /// </summary>
    protected override void Init()
    {
        scrollComponent.Init(-1);
        scrollComponent.row_height = 100;
        scrollComponent.rows_span = 0;
        scrollComponent.columns_span = 0;
        scrollComponent.SetColumnCount(1);
        scrollComponent.top_indent = 340;
        scrollComponent.top_max_indent = 340;
        scrollComponent.MakeCombinedIndent();
        scrollComponent.SetModeAuto(false);
    }

    protected override void OnShow()
    {
        OnResize();
    }
    #endregion
    public static void SetWaitDataMode()
    {
        if (instance != null)
        {
            instance.ClearContent();
            instance.processBar.gameObject.SetActive(true);
            instance.processBar.StartAnimation();
        }
    }

    /// <summary>
    /// Keys are matched by substring in three passes, Guardian, then Monster, then Knight, so rows
    /// appear grouped in that order. Each entry holds win_count and lose_count as doubles; win 3
    /// and lose 2 give a row of 5 battles and 3 wins.
    /// </summary>
    public static void SetContent(IDictionary conentData)
    {
        if (instance != null)
        {
            instance.ClearContent();
            instance.processBar.gameObject.SetActive(false);


            int allCount = 0;
            int allBattlesCount = 0;
            int allWinsCount = 0;

            ICollection keys = conentData.Keys;

            string[] sortedTypes = new string[] { "Guardian", "Monster", "Knight" };

            for (int t = 0; t < sortedTypes.Length; t++)
            {
                foreach (object o in keys)
                {

                    string key = o.ToString();
                    if (key.Contains(sortedTypes[t]))
                    {
                        IDictionary points = (IDictionary)conentData[key];

                        int win_count = (int)((double)points["win_count"]);
                        int battles = win_count + (int)((double)points["lose_count"]);

                        // Inside a pass the row type is chosen by testing Monster, then Knight,
                        // then Guardian, not by the name of the pass.
                        if (key.Contains("Monster"))
                        {
                            MapCatalog.MapPoint point = MapCatalog.GetPoint(key);
                            // Monster and Knight keys with no MapCatalog point get no row, yet
                            // their numbers still go into the totals below.
                            if (point != null)
                            {
                                StatsAvatarRowComponent comp = StatsAvatarRowComponent.Create(point.icon, point.level, point.sublevel, Localizations.GetString(point.id, 0, true));
                                instance.scrollComponent.AddElement(comp);
                                comp.SetStats(battles, win_count);
                                instance.monsterRows.Add(comp);
                            }
                        }
                        else if (key.Contains("Knight"))
                        {
                            MapCatalog.MapPoint point = MapCatalog.GetPoint(key);
                            if (point != null)
                            {
                                StatsImageRowComponent comp = StatsImageRowComponent.Create(MapCatalog.IconType.Knight, point.iconColor, Localizations.GetString(point.id, 0, true), 1.2f);
                                instance.scrollComponent.AddElement(comp);
                                comp.SetStats(battles, win_count);
                                instance.statsRows.Add(comp);
                            }
                        }
                        else if (key.Contains("Guardian"))
                        {
                            StatsImageRowComponent comp = StatsImageRowComponent.Create(MapCatalog.IconType.GuardianBattle, Color.white, Localizations.GetString(LocalizationEnum.bossFightTitle, 0), 1.2f);
                            instance.scrollComponent.AddElement(comp);
                            comp.SetStats(battles, win_count);
                            instance.statsRows.Add(comp);
                        }

                        allBattlesCount += battles;
                        allWinsCount += win_count;
                        allCount++;

                    }
                }
            }
            // Content size is recomputed once, after all rows are added.
            instance.scrollComponent.UpdatecontentSize();
            instance.allBattlesCount.text = allBattlesCount.ToString();
            instance.allWinsCount.text = allWinsCount.ToString();
        }
    }

    /// <summary>
    /// Both static setters call this first, so each update replaces the rows rather than adding to
    /// them.
    /// </summary>
    public void ClearContent()
    {
        monsterRows.Clear();
        statsRows.Clear();
        scrollComponent.Clear(true);
    }

    void Awake()
    {
        instance = this;
    }

}
