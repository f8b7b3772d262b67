/*
 * Shows the clan's daily quest: three quest parts with progress bars, overall completion, and the
 * rewards for the running and the finished mission. On show, SetContentState first sets the bars
 * instantly from the last shown snapshot (ClanDailyQuestMenu.visualizedQuest). It then animates
 * them towards the clan's current quest values. Each bar's animation callback reruns
 * SetQuestCompleteState, which replaces the snapshot with the current quest. The layer is marked
 * loaded only after the top-mates list reports back, and Update refreshes the remaining time every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ClanDailyQuestLayer : BaseLayer
{
    public static ClanDailyQuestLayer instance;

    public Text progressText;
    public Text timeToEndText;

    /// <summary>
    /// Indexed by quest part, in step with the progress bars and the complete and not-complete
    /// objects. Each array must hold at least as many entries as the quest has parts.
    /// </summary>
    public Text[] questConditionText = new Text[3];
    public Button[] questStartButtons = new Button[3];
    public GoldDigitsComponent attackBonus;
    public GoldDigitsComponent defendBonus;
    public GoldDigitsComponent battlesBonus;

    public GoldDigitsComponent maxGainedClanPoints;

    public ProgressBar totalProgressBar;

    public ProgressBar[] questProgressBars;
    public GameObject[] questCompleteImages;
    public GameObject[] questNotCompleteImages;
    public GameObject[] questCompleteLabels = new GameObject[3];
    public GameObject missionPanel;
    public GameObject endedMissionPanel;

    public GoldDigitsComponent attackBonusEnded;
    public GoldDigitsComponent defendBonusEnded;
    public GoldDigitsComponent battlesBonusEnded;

    public GoldDigitsComponent gainedClanPoints;

    public Text endedMissionTimeToEndText;
    public ProgressBar questResultProgressBar;

    protected override void Init()
    {
        // The static instance is set when the base layer initializes, not in Awake.
        instance = this;
    }

    protected override void OnShow()
    {
        // Cleared before building. MakeLayerLoaded runs only in the ShowTopMates callback.
        is_loaded = false;
        SetContentState();
    }

    public void SetContentState()
    {
		// Bars start at the previously shown snapshot and then animate to the current values
		// below, so the change since the last view is visible.
		UpdateQuestData(ClanDailyQuestMenu.visualizedQuest);
		// Completion marks use current data at once. Each bar callback repeats this with true once
		// its animation ends.
		SetQuestCompleteState(false);

        totalProgressBar.SetProgressValueWithAnimation(ClanMenu.currentClan.quest.completePercentage / 100f, 1.5f, ClanMenu.currentClan.quest.completePercentage.ToString() + " %", null);
        questResultProgressBar.SetProgressValueWithAnimation(ClanMenu.currentClan.quest.completePercentage / 100f, 1.5f, ClanMenu.currentClan.quest.completePercentage.ToString() + " %", null);

        for (int i = 0; i < ClanMenu.currentClan.quest.questInfo.Length; i++)
        {
            // Each bar animates over 1.5 seconds to current divided by target, labelled for
            // example "3 / 5".
            questProgressBars[i].SetProgressValueWithAnimation((float)ClanMenu.currentClan.quest.questInfo[i].currentProgress / (float)ClanMenu.currentClan.quest.questInfo[i].targetProgress, 1.5f, ClanMenu.currentClan.quest.questInfo[i].currentProgress.ToString() + " / " + ClanMenu.currentClan.quest.questInfo[i].targetProgress.ToString(), () => SetQuestCompleteState(true));
        }

		OnResize ();
		
		ClanTopMatesLayer.ShowTopMates (() => {
			MakeLayerLoaded();
		});
    }

    public void StartQuestMission(int questNumber)
    {
        // A battle can start only with lives left or an active health subscription. Otherwise the
        // no-battles dialog opens and a statistics event is sent.
        if (PlayerData.preferences.LivesCount > 0 || PlayerData.preferences.healthSubscription > 0)
        {
            for (int i = 0; i < ClanMenu.currentClan.quest.questInfo.Length; i++)
            {
                // Disables every start button, not just the chosen one. The response callback only
                // hides the wait layer; it is UpdateQuestData that makes the buttons interactable
                // again.
                questStartButtons[i].interactable = false;
            }
            Show<WaitAsyncOperationLayer>();
            ServerOperations.CallUniversallCommand("on_player_start_clan_battle", new string[] { "clan_id", "user_id", "quest_id"}, new string[] {ClanMenu.currentClan.id.ToString(), ConnectionManager.ClientToken.ToString(), questNumber.ToString()}, (string response) => {
                WaitAsyncOperationLayer.HideIfExist();
            });
        }
        else
        {
            NotEnoughBattlesDialogLayer.ShowDialog(null);
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoLives);
        }
    }

    /// <summary>
    /// Fills the reward figures and sets the bars without animation. The bonus figures come from
    /// the player's clan record and ClanCatalog; only the progress text and the bars use the quest
    /// passed in.
    /// </summary>
    public void UpdateQuestData(ClanDailyQuest quest)
    {
        // получение максимального количества очков за квест
        int maxGainedPoints = ClanCatalog.rankPointsTier[ClanCatalog.rankPointsTier.Length - 1];

        attackBonus.number = ClanCatalog.maxAttackBonus;
        attackBonus.Create();
        defendBonus.number = ClanCatalog.maxDefenceBonus;
        defendBonus.Create();



        // получение возможного количества жизней 
        battlesBonus.number = PlayerData.preferences.clan.battlesBonus;
        // League 0 shows giftLivesCount[1], and the last league shows maxBattlesBonus. Otherwise
        // the next league's lives show if the current points plus the maximum gain exceed the top
        // entry of rankTable[league - 1]. For example, league 2 with 900 + 150 = 1050 above 1000
        // shows giftLivesCount[3]; if the condition fails, the clan's own battlesBonus stays.
        int currentLeague = (int)(PlayerData.preferences.clan.league);
        // максимального количества жизней
        if (currentLeague == 0)
        {
            battlesBonus.number = ClanCatalog.giftLivesCount[1];
        }
        else if (currentLeague == ClanCatalog.giftLivesCount.Length - 1)
        {
            battlesBonus.number = ClanCatalog.maxBattlesBonus;
        }
        else
        {
            if (PlayerData.preferences.clan.gloryPoints + maxGainedPoints > ClanCatalog.rankTable[currentLeague - 1][ClanCatalog.rankTable[currentLeague - 1].Count - 1])
            { 
                battlesBonus.number = ClanCatalog.giftLivesCount[currentLeague + 1];
            }
        }
        battlesBonus.Create();


        
        maxGainedClanPoints.number = ClanCatalog.rankPointsTier[ClanCatalog.rankPointsTier.Length - 1];
        maxGainedClanPoints.Create();

        attackBonusEnded.number = ClanCatalog.maxAttackBonus;
        attackBonusEnded.Create();
        defendBonusEnded.number = ClanCatalog.maxDefenceBonus;
        defendBonusEnded.Create();
        // получение возможного количества жизней 
        battlesBonusEnded.number = ClanCatalog.giftLivesCount[0];
        // получение количества очков после применения штрафа
        int totalPoints = PlayerData.preferences.clan.gloryPoints + maxGainedPoints - ClanCatalog.pointsPenalty[currentLeague];
        // Subtracts the league penalty, then scans rank tables from the highest index down. The
        // first table whose first threshold is below the total gives giftLivesCount[i + 1]. For
        // example, with thresholds 100 and 500 and a total of 300, i = 0 matches and yields
        // giftLivesCount[1]. Empty tables are skipped, and if nothing matches the value stays
        // giftLivesCount[0].
        for (int i = ClanCatalog.rankTable.Count - 1; i >= 0; i--)
        {
            if (ClanCatalog.rankTable[i].Count > 0 && totalPoints > ClanCatalog.rankTable[i][0])
            {
                battlesBonusEnded.number = ClanCatalog.giftLivesCount[i + 1];
                break;
            }
        }
        battlesBonusEnded.Create();


        gainedClanPoints.number = ClanCatalog.rankPointsTier[ClanCatalog.rankPointsTier.Length - 1];
        gainedClanPoints.Create();

        progressText.text = quest.completePercentage.ToString() + " %";
        string timeToEnd = string.Empty;

        totalProgressBar.SetProgressValue(quest.completePercentage / 100f, quest.completePercentage.ToString() + " %");
        questResultProgressBar.SetProgressValue(quest.completePercentage / 100f, quest.completePercentage.ToString() + " %");

        // The loop count comes from the clan's current quest, while the bars read the parameter. A
        // start button is usable only while its part is not completed.
        for (int i = 0; i < ClanMenu.currentClan.quest.questInfo.Length; i++)
        {
            questStartButtons[i].interactable = !ClanMenu.currentClan.quest.questInfo[i].IsCompleted;
            questProgressBars[i].SetProgressValue((float)quest.questInfo[i].currentProgress / (float)quest.questInfo[i].targetProgress,
                                                  quest.questInfo[i].currentProgress.ToString() + " / " + quest.questInfo[i].targetProgress.ToString());
            questConditionText[i].text = Localizations.GetString(ClanDailyQuestMenu.visualizedQuest.questInfo[i].localizationKey, 0, true);
        }
    }

    private void ResetProgressBars()
    {
        for (int i = 0; i < questProgressBars.Length; i++)
        {
            questProgressBars[i].SetProgressValue(0, string.Empty);
        }
    }

    /// <summary>
    /// обновить прогрессбар
    /// </summary>
    public void UpdateProgressBars()
    {
        // Reads DailyQuestMenu's static quest data, not the clan quest. With no visualized
        // snapshot only the bar text changes; with one, the bar is set to the snapshot's ratio.
        for (int i = 0; i < DailyQuestMenu.questInfo.Length; i++)
        {
            questConditionText[i].text = Localizations.GetString(DailyQuestMenu.questInfo[i].localizationKey, 0, true);
            if (DailyQuestMenu.visualizedQuestInfo == null)
            {
                questProgressBars[i].SetBarText(DailyQuestMenu.questInfo[i].currentProgress.ToString() + " / " + DailyQuestMenu.questInfo[i].targetProgress.ToString());
            }
            else
            {
                float progress = (float)DailyQuestMenu.visualizedQuestInfo[i].currentProgress / (float)DailyQuestMenu.visualizedQuestInfo[i].targetProgress;
                questProgressBars[i].SetProgressValue(progress, DailyQuestMenu.visualizedQuestInfo[i].currentProgress.ToString() + " / " + DailyQuestMenu.visualizedQuestInfo[i].targetProgress.ToString()
                      , progress, progress);
            }
        }
    }

    public void SetQuestCompleteState(bool isProgressAnimationShowed)
    {
        ClanDailyQuest.QuestData[] info = new ClanDailyQuest.QuestData[0];

        // With true, reads the visualizedQuest snapshot and then replaces it with the current clan
        // quest, so later calls with true read current data. With false, reads the current quest
        // directly.
        if (isProgressAnimationShowed)
        {
            info = ClanDailyQuestMenu.visualizedQuest.questInfo;
            progressText.text = ClanDailyQuestMenu.visualizedQuest.completePercentage.ToString() + " %";
        }
        else
        {
            info = ClanMenu.currentClan.quest.questInfo;
            progressText.text = ClanMenu.currentClan.quest.completePercentage.ToString() + " %";
        }

        for (int i = 0; i < info.Length; i++)
        {
            // A part counts as complete once progress reaches or passes its target, for example 5
            // / 5 or 6 / 5.
            bool isComplete = info[i].currentProgress >= info[i].targetProgress;
            questConditionText[i].text = Localizations.GetString(info[i].localizationKey, 0, true);
            questConditionText[i].color = isComplete ? Color.green  : Color.red;
            questCompleteImages[i].SetActive(isComplete);
            questNotCompleteImages[i].SetActive(!isComplete);
            questStartButtons[i].gameObject.SetActive(!isComplete);
            questCompleteLabels[i].gameObject.SetActive(isComplete);
        }

        // When every part is done, the ended panel with its rewards replaces the mission panel and
        // the countdown.
        if (ClanDailyQuestMenu.IsAllQuestsComplete(info))
        {
            missionPanel.gameObject.SetActive(false);
            endedMissionPanel.gameObject.SetActive(true);
            timeToEndText.gameObject.SetActive(false);

        }
        else
        {
            missionPanel.gameObject.SetActive(true);
            endedMissionPanel.gameObject.SetActive(false);
            timeToEndText.gameObject.SetActive(true);
        }

        if (isProgressAnimationShowed)
        {
            ClanDailyQuestMenu.visualizedQuest = ClanMenu.currentClan.quest;
        }
    }

    void Update()
    {
        // The null checks let the layer run with either text unassigned. The "#time" placeholder
        // in the localized string is replaced by the remaining time.
        if (ClanMenu.currentClan.quest != null)
        {
            if (timeToEndText != null)
            {
                timeToEndText.text = ClanMenu.currentClan.quest.TimeToEnd;
            }
            if (endedMissionTimeToEndText != null)
            {
                endedMissionTimeToEndText.text = Localizations.GetString((LocalizationEnum)127, 0).Replace("#time", ClanMenu.currentClan.quest.TimeToEnd);
            }
        }
    }
}
