/// <summary>
/// Shows a dialog presenting tournament mode, and once the tap prompt has faded in, a tap or the
/// back action closes it. Closing fades the girl out, hides the dialog, finds the first tournament
/// map point and rotates the map there. It then sets the guide state, pops the point's marker in
/// and hides the layer, and hiding resumes the guide sequence.
/// </summary>
public class GuideTournamentModePresentLayer : BaseLayer
{
  private bool isCanBeClosed;
  public UnityEngine.UI.Text helpText;
  public UnityEngine.UI.Text tapToContinueText;

  public DialogComponent dialog;
  public UnityEngine.UI.Image girl;
  int state;

  protected override void Init()
  {
    depth_level = 30;
    state = 0;
    isCanBeClosed = false;
  }

  protected override void OnShow()
  {
    OnResize();
    HandleBackAction();
    dialog.ShowContent();
    
    tapToContinueText.color = UnityEngine.Color.white.SetA(0);
    Timer.Add(-3, 0.6f, anim => tapToContinueText.color = UnityEngine.Color.white.SetA(anim), () => { tapToContinueText.color = UnityEngine.Color.white.SetA(1); isCanBeClosed = true; });
  }
  
  protected override void OnFinishHiding()
  {
    GuideManager.GuidesSequenceLoop();
  }

  public override bool OnBackActionApply()
  {
    // state stays 1 after the first accepted close, so further taps and back presses just return
    // true.
    if (isCanBeClosed && state == 0) {
      state = 1;
      Timer.Add(0.3f, anim => {
        girl.color = UnityEngine.Color.white.SetA(1-anim);
      }, null);
      
      dialog.HideContent(() => {
        state = 1;
        int unlockGuardianNumber = 3;
        // This picks the lowest i from 0 to 9 that has an existing Tournament_i_0 point, and stays
        // at 3 if none exists.
        for (int i = 0; i < 10; ++i)
        {
          if (MapCatalog.IsMapPointExist("Tournament_" + i + "_0"))
          {
            unlockGuardianNumber = i;
            break;
          }
        }
        string pointName = "Tournament_" + unlockGuardianNumber + "_0";

        MapController.RotateMap(MapController.angle, MapCatalog.GetPoint(pointName).position.y, new ResultAction(() =>
        {
          PlayerData.preferences.guides.SetGuideState("TournamentModePresentation", 2);
          MapController.instance.UpdateVisibleObjects();
          MapController.SetMarkerUnlockedAnimation(pointName);

          UnityEngine.GameObject guardianMarker = MapController.GetMarkerObject(pointName);
          guardianMarker.transform.localScale = UnityEngine.Vector3.zero;
          // Scale follows sin(0.7πt)/sin(0.7π): it peaks near t 0.71 at about 1.24 and falls back
          // to exactly 1 at t 1, which gives an overshoot pop.
          Timer.Add(0.5f, animationTime => guardianMarker.transform.localScale = UnityEngine.Vector3.one * (UnityEngine.Mathf.Sin(animationTime * 0.7f * UnityEngine.Mathf.PI) / UnityEngine.Mathf.Sin(0.7f * UnityEngine.Mathf.PI)),
              () => MapController.AnimatePointChanges()
          );

          Hide();
          ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideTournament);
          
        }));
      });
    }
    return true;
  }

  public void OnCloseButtonClick()
  {
    OnBackActionApply();
  }

  protected override void OnResize()
  {
    helpText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);
  }
}
