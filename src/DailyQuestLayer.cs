using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily quests: three tasks with their progress, the award for completing all of them, the
/// time left, and the button that takes the award. It shows DailyQuestMenu.visualizedQuestInfo, a
/// copy of the quest data taken when the layer is filled.
/// </summary>
public class DailyQuestLayer : BaseLayer
{
    public static DailyQuestLayer instance = null;

    public Text[] questTexts;
    public ProgressBar[] progressBars;
    public GameObject[] questCompleteMarks;
    public ImageLoader awardIcon;
    public GoldDigitsComponent awardCount;
    public Text timeText;
    public Button getRewardButton;
    public Button closeButton;

    public bool isNeedUpdateTimer = false;
    float secondTimer = 0f;

    protected override void Init()
    {
        instance = this;
        getRewardButton.onClick.AddListener(OnGetRewardClick);
        closeButton.onClick.AddListener(OnCloseClick);
    }

    protected override void OnShow()
    {
        // In simple mode the layer lies over another screen and closes itself; in the menu the
        // navigation leads away.
        if (DailyQuestMenu.isSimpleMode)
            HandleBackAction();
        closeButton.gameObject.SetActive(DailyQuestMenu.isSimpleMode);

        CopyToVisualizedQuestInfo();
        isNeedUpdateTimer = true;
        SetQuestCompleteState(false);
        SetAwardIconsAndCount();
        UpdateProgressBars();
        UpdateTimeString();

        DailyQuestMenu.isFirstViewSuccess = true;
    }

    public void CopyToVisualizedQuestInfo()
    {
        DailyQuestMenu.visualizedQuestInfo = new DailyQuestMenu.QuestData[DailyQuestMenu.questInfo.Length];
        for (int i = 0; i < DailyQuestMenu.questInfo.Length; i++)
        {
            DailyQuestMenu.visualizedQuestInfo[i] = new DailyQuestMenu.QuestData(DailyQuestMenu.questInfo[i]);
        }
    }

    /// <summary>
    /// The award can be taken once every quest is complete and the quest is not locked.
    /// </summary>
    public void SetQuestCompleteState(bool is_reward_taken)
    {
        bool all_complete = DailyQuestMenu.IsAllQuestsComplete(DailyQuestMenu.visualizedQuestInfo);
        getRewardButton.gameObject.SetActive(all_complete && !DailyQuestMenu.isLockedQuest && !is_reward_taken);

        for (int i = 0; i < questCompleteMarks.Length && i < DailyQuestMenu.visualizedQuestInfo.Length; i++)
        {
            DailyQuestMenu.QuestData quest = DailyQuestMenu.visualizedQuestInfo[i];
            questCompleteMarks[i].SetActive(quest.currentProgress == quest.targetProgress);
        }
    }

    /// <summary>
    /// award_type 0 is gold, any other value crystals.
    /// </summary>
    public void SetAwardIconsAndCount()
    {
        if (DailyQuestMenu.awardData == null)
            return;

        int award_type = Catalogs.GetIntField(DailyQuestMenu.awardData, "award_type", 0);
        awardIcon.imageName = award_type == 0 ? "gold_icon" : "crystal_icon";
        awardIcon.ShowImage(null);

        awardCount.number = Catalogs.GetIntField(DailyQuestMenu.awardData, "count", 0);
        awardCount.Create();
    }

    public void UpdateProgressBars()
    {
        for (int i = 0; i < DailyQuestMenu.visualizedQuestInfo.Length; i++)
        {
            DailyQuestMenu.QuestData quest = DailyQuestMenu.visualizedQuestInfo[i];
            if (i < questTexts.Length)
            {
                questTexts[i].text = Localizations.GetString(quest.localizationKey);
            }
            if (i < progressBars.Length)
            {
                float value = quest.targetProgress > 0 ? (float)quest.currentProgress / (float)quest.targetProgress : 0f;
                progressBars[i].SetProgressValue(value, quest.currentProgress + "/" + quest.targetProgress);
            }
        }
    }

    /// <summary>
    /// Remaining time is elapsedSeconds minus the seconds passed since tempTimeStamp.
    /// </summary>
    public void UpdateTimeString()
    {
        int diffSeconds = (int)(DateTime.Now - DailyQuestMenu.tempTimeStamp).TotalSeconds;
        int remain = DailyQuestMenu.elapsedSeconds - diffSeconds;

        if (remain > 0)
        {
            int hours = remain / 3600;
            int minutes = (remain - hours * 3600) / 60;
            int seconds = remain - hours * 3600 - minutes * 60;
            timeText.text = (hours + 100).ToString().Substring(1) + ":" + (minutes + 100).ToString().Substring(1) + ":" + (seconds + 100).ToString().Substring(1);
            timeText.color = DailyQuestMenu.isLockedQuest ? Color.red : Color.green;
        }
        else
        {
            timeText.text = string.Empty;
            isNeedUpdateTimer = false;
            ServerOperations.CallUniversallCommand("update_daily_quest", new string[0], new string[0], null);
        }
    }

    void Update()
    {
        if (isNeedUpdateTimer)
        {
            secondTimer += Time.deltaTime;
            if (secondTimer >= 1.0f)
            {
                secondTimer = 0f;
                UpdateTimeString();
            }
        }
    }

    public void OnGetRewardClick()
    {
        getRewardButton.interactable = false;
        ServerOperations.CallUniversallCommand("get_daily_quest_award", new string[0], new string[0], null);
    }

    /// <summary>
    /// The server has granted the award (its money is already applied by DailyQuestMenu).
    /// </summary>
    public static void OnGetReward()
    {
        if (instance != null && IsDisplayed(instance))
        {
            instance.getRewardButton.interactable = true;
            instance.SetQuestCompleteState(true);
            NavigationLayer.SetButtonsEnabled(true);
            MoneyPanelLayer.SetButtonsEnabled(true);
        }
    }

    public void OnCloseClick()
    {
        if (DailyQuestMenu.isSimpleMode)
        {
            Hide();
            StartAwardsMenu.TryStartSequence();
        }
    }

    public override bool OnBackActionApply()
    {
        if (DailyQuestMenu.isSimpleMode)
        {
            OnCloseClick();
            return true;
        }
        return false;
    }
}
