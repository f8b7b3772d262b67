/*
 * Fills the cards by index from DailyRewardControl each time it opens. The back action claims the
 * reward just as the take button does. on_finish is static and used once: it is cleared before it
 * runs, so a callback that sets it again keeps it for the next close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily reward dialog: one card per day of the catalogue, the days already taken checked and
/// today's card pulsing. Taking the reward claims it from the server, closes the dialog and runs
/// on_finish.
/// </summary>
public class DailyRewardDialogLayer : BaseLayer
{
    public static DailyRewardDialogLayer instance;
    public static Action on_finish = null;

    public DialogComponent contentScript;
    public DailyRewardCardComponent[] cards;
    public Button takeButton;

    protected override void Init()
    {
        depth_level = 30;
        instance = this;
        takeButton.onClick.AddListener(OnTakeClick);
    }

    protected override void OnShow()
    {
        HandleBackAction();

        int today = DailyRewardControl.current_day;
        for (int i = 0; i < cards.Length; i++)
        {
            // Cards past the length of reward_type are hidden; reward_amount and rewardPictureId
            // are read at the same index, so they need at least as many entries.
            bool is_card_used = i < DailyRewardControl.reward_type.Length;
            cards[i].gameObject.SetActive(is_card_used);
            if (!is_card_used)
                continue;

            cards[i].text_day.text = (i + 1).ToString();
            // With current_day 2, cards 0 and 1 are checked and card 2 shows the today text and
            // border.
            cards[i].image_checked.gameObject.SetActive(i < today);
            cards[i].text_today.gameObject.SetActive(i == today);
            cards[i].image_border.gameObject.SetActive(i == today);
            cards[i].text_reward_amount.text = DailyRewardControl.reward_amount[i].ToString();
            cards[i].SetImages("daily_reward_" + DailyRewardControl.rewardPictureId[i], "reward_type_" + DailyRewardControl.reward_type[i], i < today, i == today);
        }

        // Re-enabled on each show, since a take disables it.
        takeButton.interactable = true;
        contentScript.ShowContent();
    }

    public void OnTakeClick()
    {
        takeButton.interactable = false;
        DailyRewardControl.TakeReward();
        CloseDialog();
    }

    public override bool OnBackActionApply()
    {
        OnTakeClick();
        return true;
    }

    public void CloseDialog()
    {
        contentScript.HideContent(delegate()
        {
            Hide();
            Action finish = on_finish;
            on_finish = null;
            if (finish != null)
            {
                finish();
            }
        });
    }
}
