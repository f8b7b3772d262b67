/*
 * Runs the start-of-session sequence one step per call. TryStartSequence shows this menu and its
 * awards layer, then checks the main guide, daily reward, new daily quest, super deal, clan change
 * and clan quest result in that order. It stops at the first check that reports true and returns
 * true. The daily reward and clan quest callbacks rerun the sequence from the top. When every
 * check fails, the stored action runs once, or the start menu opens, and false is returned.
 */
using System;

public class StartAwardsMenu : BaseMenu
{
    public static Action showWhenSequenceIsComplete = null;
    public static Boolean TryStartSequence(Action onCompleteDelegate = null)
    {
        // A null argument keeps any action stored by an earlier call, so the callback reruns still
        // finish with it.
        if (onCompleteDelegate != null)
        {
            showWhenSequenceIsComplete = onCompleteDelegate;
        }
        
        BaseMenu.ShowGround<StartAwardsMenu>();

        BaseLayer.Show<StartAwardsLayer>();

        if (!GuideManager.IsMainGuideEnded())
        {
            if (PlayerData.Guides.MainGuide == Guides.MainState.NotStarted)
            {
                BaseLayer.Show<StartGuideLayer>();
            }
            else
            {
                GuideManager.ShowMainGuide();
            }

            return true;
        }

        if (DailyRewardControl.Show(delegate() {
            TryStartSequence();
        }))
        {
            return true;
        }

        if (DailyQuestMenu.ShowNewDailyQuest())
        {
            return true;
        }

        if (SuperDealData.is_vse_dorogi_vedut_v_superdeal && SuperDealData.ShowUIDialog(true))
        {
            return true;
        }

        if (ClanChangeDialogLayer.ProcessChangeClanId(PlayerData.preferences.guides.GetGuideState("clan_id_change_cause")))
        {
            return true;
        }

        if (ClanQuestResultDialogLayer.Show(delegate() {
            TryStartSequence();
        }))
        {
            return true;
        }

        if (showWhenSequenceIsComplete != null)
        {
            // The field is cleared before invoking, so a call made from inside onComplete cannot
            // run the same action again.
            Action onComplete = showWhenSequenceIsComplete;
            showWhenSequenceIsComplete = null;
            onComplete();
        }
        else
        {
            BaseMenu.Show<StartMenu>();
        }

        return false;
    }

    protected override void OnShow()
    {
    }
}
