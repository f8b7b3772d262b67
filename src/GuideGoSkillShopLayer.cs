/*
 * Guide step pointing at the skill section. A tapping hand appears after one second. Clicking the
 * section sets the main guide state to GoToSkillSection and asks GuideManager to show the next
 * main guide. The back action opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideGoSkillShopLayer : BaseLayer
{
    [SerializeField]
    private GuideHandComponent helpHand;

    protected override void Init()
    {
        depth_level = 50;
    }

    protected override void OnShow()
    {
        helpHand.gameObject.SetActive(false);
        Timer.Add(1f, delegate
        {
            helpHand.gameObject.SetActive(true);
            helpHand.HideHand(1f);
            helpHand.StartUsualClickAnimation();
            // Sent inside the delayed callback, so it is reported only once the hand appears.
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G914GoToSkillSection);
        });
        HandleBackAction();
    }
        
    public void OnSkillSectionButtonClick()
    {
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G915SelectSection);
        // The state is stored before ShowMainGuide runs.
        PlayerData.Guides.MainGuide = Guides.MainState.GoToSkillSection;
        GuideManager.ShowMainGuide();

    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }
}
