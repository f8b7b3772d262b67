/*
 * Battle-result guide step. After 0.6 seconds it reveals the boss marker button and a tapping
 * hand. The award click moves the main guide to EndGuideBattle and tells the game activity to
 * close the result menu. The back action opens the exit dialog instead of closing this step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class GuideEndBattle : BaseLayer
{
		[SerializeField]
		private Button bossMarkerButton;
    [SerializeField]
	private GuideHandComponent helpHand;

    protected override void Init()
    {
        depth_level = 50;
    }

    protected override void OnShow()
    {        
        bossMarkerButton.gameObject.SetActive(false);
        helpHand.gameObject.SetActive(false);
        Timer.Add(0.6f, delegate
        {
            bossMarkerButton.gameObject.SetActive(true);
            helpHand.gameObject.SetActive(true);
            helpHand.HideHand(1f);

            helpHand.StartUsualClickAnimation();
            
        });        

        HandleBackAction();
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G910BattleResult);
    }
        
    public void OnGetAwardClick()
    {
        // The main guide state is advanced before the close message goes to the game activity, and
        // that message carries an empty payload.
        PlayerData.Guides.MainGuide = Guides.MainState.EndGuideBattle;
        GameActivity.SendMessageToGameActivity("on_result_menu_close", string.Empty);
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G911GetAward);
    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }
}
