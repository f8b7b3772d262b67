/*
 * Tracks the server's daily quests and decides when to show them. UpdateQuestData parses a payload
 * into static fields and questInfo, and refreshes DailyQuestLayer if it is displayed. For listener
 * updates it may also call ShowNewDailyQuest. That method opens either the full menu or, over the
 * start awards menu, just the quest layer in simple mode, which OnShow reads through isSimpleMode.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class DailyQuestMenu : BaseMenu
{
	/// <summary>
	/// A quest tied to map points tracks progress per point in pointsTarget; other quests use
	/// simpleCurrentProgress.
	/// </summary>
	public class QuestData
	{
		public int questId;
        public int simpleCurrentProgress;
        public int targetProgress;
		public string localizationKey;
		public Dictionary<string, PointTarget> pointsTarget; //MapPoint.Id : current/target

        public QuestData ()
        {
            pointsTarget = new Dictionary<string, PointTarget>();
        }

        public QuestData (IDictionary dataDictionary)
        {
            pointsTarget = new Dictionary<string, PointTarget>();
            // Numbers are unboxed as double before the int cast, so each must be a boxed double or
            // InvalidCastException is thrown; fractions truncate toward zero.
            questId = (int)(double)dataDictionary["id"];
            simpleCurrentProgress = (int)(double)dataDictionary["current_progress"];
            targetProgress = (int)(double)dataDictionary["target_progress"];
            localizationKey = (string)dataDictionary["localization_key"];

            // target_points is optional; each key is turned into a string used both to read its
            // entry and as the pointsTarget key.
            if (dataDictionary.Contains("target_points"))
            {
                IDictionary pointTargetDictionary = dataDictionary["target_points"] as IDictionary;
                ICollection keys = pointTargetDictionary.Keys;
                foreach (var mapPointIdObject in keys)
                {
                    string mapPointIdString = mapPointIdObject.ToString();
                    IDictionary pointTarget = pointTargetDictionary[mapPointIdString] as IDictionary;
                    pointsTarget.Add(mapPointIdString, new PointTarget(
                        (int)(double)pointTarget["current"], 
                        (int)(double)pointTarget["target"]));
                }
            }
        }     

        /// <summary>
        /// Builds new PointTarget objects because PointTarget is a class; sharing them would let
        /// changes to the copy alter the source.
        /// </summary>
        public QuestData(QuestData sourceData)
        {
            pointsTarget = new Dictionary<string, PointTarget>();
            questId = sourceData.questId;
            simpleCurrentProgress = sourceData.simpleCurrentProgress;
            targetProgress = sourceData.targetProgress;
            localizationKey = sourceData.localizationKey;

            foreach (var pointTarget in sourceData.pointsTarget)
            {
                pointsTarget.Add(pointTarget.Key, new PointTarget(pointTarget.Value.current,pointTarget.Value.target));
            }
        }

        /// <summary>
        /// With no map points this is simpleCurrentProgress; otherwise it is the sum of current
        /// over all points. Example: points at 2/3 and 1/2 give 3.
        /// </summary>
        public int currentProgress
        {
            get
            {
                if (pointsTarget.Count == 0)
                    return simpleCurrentProgress;

                int tempProgress = 0;
                foreach (var targetPoint in pointsTarget)
                    tempProgress += targetPoint.Value.current;

                return tempProgress;
            }
        }

        /// <summary>
        /// True only when the point's id is a key here and its current is below target; a point at
        /// 3/3 gives false.
        /// </summary>
        public bool IsMapPointExistInCurrentQuestAndNotCompleted(MapCatalog.MapPoint mapPoint)
        {
            foreach (var point in pointsTarget)
            {
                if (point.Key == mapPoint.id && point.Value.current < point.Value.target)
                    return true;
            }
            return false;
        }
	}

	public class PointTarget
	{
		public int current;
		public int target;

		public PointTarget (int _current, int _target) 
		{
			current = _current;
			target = _target;
		}
	}

    public static bool isLockedQuest;
	public static bool isNewQuestAvailable;
	public static bool isFirstViewSuccess;

	public static int elapsedSeconds;
	public static DateTime tempTimeStamp;
    /// <summary>
    /// When true, OnShow shows only DailyQuestLayer, without background, navigation or money
    /// panels.
    /// </summary>
    public static bool isSimpleMode;

    public static QuestData[] questInfo;
    public static QuestData[] visualizedQuestInfo;
	public static IDictionary awardData;
	static DailyQuestLayer daily_quest_layer = null;

    protected override void OnShow()
    {
        // если это авардС
        if (!isSimpleMode)
        {
            // Navigation and money panel buttons are disabled while every quest is complete.
            bool active_all_buttons = !IsAllQuestsComplete(questInfo);

            // Keeps the loaded background unless it is Chat, which is swapped for Splash; the top
            // cut applies only when currentLoadedBackground reads Chat at that point.
            var background = BackgroundLayer.ShowWith(BackgroundLayer.currentLoadedBackground != BackgroundLayer.BackgroundTypes.Chat ? BackgroundLayer.currentLoadedBackground : BackgroundLayer.BackgroundTypes.Splash, .19f);
            if (BackgroundLayer.currentLoadedBackground == BackgroundLayer.BackgroundTypes.Chat)
            {
                background.CutOnlyTop();
            }

            background.DisplayProgress(true);

            BaseLayer.Show<NavigationLayer>();
            NavigationLayer.SetButtonsHighlight(new int[] { 7 });
            NavigationLayer.SetButtonsEnabled(active_all_buttons);

            BaseLayer.Show<NavigationHintsLayer>();
            BaseLayer.Show<MoneyPanelLayer>();
            MoneyPanelLayer.SetButtonsEnabled(active_all_buttons);

            var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
            shadow_layer.chameleon_fader.Unvisible();

            daily_quest_layer = BaseLayer.Show<DailyQuestLayer>();

            // The pool's completion callback turns off the progress shown above; the pool watches
            // the quest layer and is launched only after the background image appears.
            loading_pool = new LoadingPool(this, () => {
                background.DisplayProgress(false);
            });
            loading_pool.SetWatchLayers(new BaseLayer[] { daily_quest_layer });

            background.WhenBGImageShowed(() => {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
                loading_pool.Launch();
            });
        }
        // если это просто квест
        else
        {
            daily_quest_layer = BaseLayer.Show<DailyQuestLayer>();
        }
    }

	/// <summary>
	/// Quest data and award are handled independently, quest data first; a message may carry either
	/// or both.
	/// </summary>
	public static void MessageListener(IDictionary data)
	{
		if(data.Contains("daily_quest"))
            UpdateQuestData(data["daily_quest"] as IDictionary, true);
		
		if(data.Contains("get_award"))
		{
			PlayerData.preferences.ParseGoldAndCrystals(data["get_award"] as IDictionary);

            //если есть у сервера прислал еще LiveData то сразу его меняем
            var dataGetAward = data["get_award"] as IDictionary;
            if (dataGetAward.Contains("live_data"))
            {
                PlayerData.preferences.ParseLiveData(dataGetAward["live_data"] as IDictionary);
            }

            DailyQuestLayer.OnGetReward();
 		}
	}
	
	/// <summary>
	/// Without award_data the payload is ignored and every static field keeps its value.
	/// </summary>
	public static void UpdateQuestData(IDictionary questData, bool isUpdateFromListener)
	{
		if(!questData.Contains("award_data"))//фикс для сообщений-сиркуляров сервере
			return;
		
		awardData = questData["award_data"] as IDictionary;

		isLockedQuest = (bool) questData["is_locked_quest"];
		isNewQuestAvailable = (bool) questData["is_new_quest"];
		
		// for client accurate time sync when user session expired on server side
		tempTimeStamp = DateTime.Now;		
		elapsedSeconds = (int) (double) questData["date_end"];
        
        // A push is scheduled only for an unlocked new quest, at date_end plus 36000 seconds; a
        // date_end of 7200 gives 43200.
        if (isNewQuestAvailable && !isLockedQuest)
            ParsePushNotifications.UpdateDailyQuestPushes(elapsedSeconds + 10 * 3600);

        // A new three-slot array, filled in the order of the quests list.
        questInfo = new QuestData[3];
        
        var quests = (IList)questData["quests"];
        
        for(int i = 0; i < quests.Count; i++)
        {
            questInfo[i] = new QuestData((IDictionary)quests[i]);
        }  

		// The layer is refreshed only when it exists and is displayed, with
		// CopyToVisualizedQuestInfo run before the other updates.
		if(daily_quest_layer != null && BaseLayer.IsDisplayed<DailyQuestLayer>())
		{
            daily_quest_layer.CopyToVisualizedQuestInfo();

			daily_quest_layer.isNeedUpdateTimer = true;
			daily_quest_layer.SetQuestCompleteState(false);
			daily_quest_layer.SetAwardIconsAndCount();
			daily_quest_layer.UpdateProgressBars();
			daily_quest_layer.UpdateTimeString();
		}

        // Only listener updates can pop the quest screen, and only when it is not already
        // displayed and the quest is unlocked; a new quest clears isFirstViewSuccess so
        // ShowNewDailyQuest treats it as unseen.
        if (isUpdateFromListener && !BaseLayer.IsDisplayed<DailyQuestLayer>() && !isLockedQuest)
		{
            if (IsAllQuestsComplete(questInfo) || isNewQuestAvailable)
			{
                if (isNewQuestAvailable)
				{
					isFirstViewSuccess = false;
				}
                
				ShowNewDailyQuest();
			}
		}

        if (NavigationLayer.instance != null)
        {
            NavigationLayer.instance.isNeedUpdateTimer = true;
        }
    }

    /// <summary>
    /// Counts quests whose currentProgress equals targetProgress exactly, so progress past the
    /// target does not count. Example: 3/3, 1/2 and 5/5 give 2 of 3, so false.
    /// </summary>
    public static bool IsAllQuestsComplete(QuestData[] usedInfo)
    {
        int temp = 0;
        for (int i = 0; i < usedInfo.Length; i++)
        {
            if (usedInfo[i].currentProgress == usedInfo[i].targetProgress)
                temp++;
        }
        if (temp == usedInfo.Length)
            return true;
        return false;
    }

    /// <summary>
    /// Returns true when it opened something. Needs the main guide finished, no battle or battle
    /// result layer displayed, loaded quests and an unlocked quest; then it shows when all quests
    /// are complete or a new quest has not had its first view.
    /// </summary>
    public static bool ShowNewDailyQuest()
    {
        if (GuideManager.IsMainGuideEnded() && !BaseLayer.IsDisplayed<BattleLayer>() &&
            !BaseLayer.IsDisplayed<BattleResultLayer>() && questInfo != null && !isLockedQuest)
        {
            if (IsAllQuestsComplete(questInfo) || (!isFirstViewSuccess && isNewQuestAvailable))
            {
                // Over StartAwardsMenu an unseen new quest shows as the bare layer in simple mode,
                // with the awards background dimmed to 0.3 grey; otherwise the full menu opens via
                // ShowGround.
                if (!isFirstViewSuccess && isNewQuestAvailable && BaseMenu.current_menu is StartAwardsMenu)
                {
                    isSimpleMode = true;
                    StartAwardsLayer.instance.SetBackgroundColor(new Color(0.3f, 0.3f, 0.3f));
                    daily_quest_layer = BaseLayer.Show<DailyQuestLayer>();
                }
                else
                {
                    isSimpleMode = false;
                    BaseMenu.ShowGround<DailyQuestMenu>();
                }
                
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// False when no quests are loaded yet.
    /// </summary>
    public static bool IsMapPointInCurrentQuest(MapCatalog.MapPoint point)
    {
        if (questInfo != null)
        {
            for (int i = 0; i < questInfo.Length; i++)
            {
                if (questInfo[i].IsMapPointExistInCurrentQuestAndNotCompleted(point))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
