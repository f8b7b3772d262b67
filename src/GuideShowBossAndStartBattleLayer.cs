/// <summary>
/// Walks the player through a two-step guide on the map. When shown it locks the map wheel and
/// loads the girl image, then fades in the girl and the dialog and, after that, the tap-to-continue
/// prompt. A tap counts only once phase is 1 and the prompt has finished fading in: it hides the
/// dialog, fades the girl out and rotates the map to the boss marker, where a pulsing hand points
/// at it. Clicking the marker hides this layer and opens the boss overlay, and the wheel lock is
/// released only when hiding finishes.
/// </summary>
public class GuideShowBossAndStartBattleLayer : BaseLayer
{
  private const string bossMarkerName = "Master_0";

  public UnityEngine.UI.Text helpText;
  private bool isCanBeClosed;
  [UnityEngine.SerializeField]
  private DialogComponent dialog;
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Image girl;
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Button bossMarkerButton;
  [UnityEngine.SerializeField]
  private GuideHandComponent helpHand;
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text tapToContinue;
  int phase;
  
  protected override void Init()
  {
    depth_level = 50;
  }
  
  void ShowBossMarker()
  {
    // The target height is the boss point's y minus 0.4, and the marker and hand become visible
    // only in the completion callback, after the rotation ends.
    MapController.RotateMap(0.1f, MapCatalog.GetPoint(bossMarkerName).position.y - 0.4f, () => 
    {
      // Show marker and hand
      bossMarkerButton.gameObject.SetActive(true);
      helpHand.gameObject.SetActive(true);
      helpHand.HideHand(1f);
      helpHand.StartUsualClickAnimation(false);
      ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G928TapBossMarker);
    });
  }
  
  public void OnBossMarkerClick()
  {
    bossMarkerButton.gameObject.SetActive(false);
    helpHand.StartHidingAnimation();
    MapInfo.ProcessInterface(bossMarkerName);
    HandleBackAction();
    Hide();
    Show<GuideMaster_0_overlay>();
    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G929ShowBoss);
  }
  
  protected override void OnShow()
  {
    OnResize();
    // phase and isCanBeClosed are reset on each show, so a re-shown layer again waits for the full
    // fade-in before it accepts a tap.
    phase = 0;
    isCanBeClosed = false;

    bossMarkerButton.gameObject.SetActive(false);
    helpHand.gameObject.SetActive(false);
    dialog.gameObject.SetActive(false);
    tapToContinue.color = UnityEngine.Color.white.SetA(0);
    MapController.RotateMap(0.2f, 0.1f);
    
    var img = girl.GetComponent<ImageLoader>();
    // Without an ImageLoader on the girl image, the dialog never appears and phase stays 0, so
    // OnCloseBossMarkerClick ignores every tap.
    if (img != null) {
      girl.gameObject.SetActive(false);
      girl.color = UnityEngine.Color.white.SetA(0);
      img.isShowImmediate = true;
      img.ShowImage(() => 
      {
        girl.color = UnityEngine.Color.white.SetA(0);
        Timer.Add(.6f, () => {
          girl.gameObject.SetActive(true);
          dialog.gameObject.SetActive(true);
          dialog.ShowContent();
          
          
          girl.color = UnityEngine.Color.white.SetA(0);
          Timer.Add(.6f, anim => girl.color = UnityEngine.Color.white.SetA(anim), () => girl.color = UnityEngine.Color.white.SetA(1));
          
          // Phase 1 is set as the dialog appears, but closing also needs isCanBeClosed, which is
          // set only when the prompt fade completes.
          phase = 1;

          Timer.Add(-2, 0.6f, anim => tapToContinue.color = UnityEngine.Color.white.SetA(anim), () => {
            tapToContinue.color = UnityEngine.Color.white.SetA(1);
            isCanBeClosed = true;
          });
          tapToContinue.color = UnityEngine.Color.white.SetA(0);
          
          ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G926ShowBossGuide);
        });
      });
      
    }

    MapController.isWheelControlLocked = true;
    HandleBackAction();
  }
  
  public void OnCloseBossMarkerClick()
  {
    if (phase == 1 && isCanBeClosed) {
      // Moving to phase 2 at once turns repeated taps during the fade-out into no-ops.
      phase = 2;

      dialog.HideContent(() => {
        ShowBossMarker();
        dialog.gameObject.SetActive(false);
      });
      
      girl.color = UnityEngine.Color.white.SetA(1);
      Timer.Add(.6f, anim => girl.color = UnityEngine.Color.white.SetA(1-anim), () => girl.color = UnityEngine.Color.white.SetA(0));
      
      HandleBackAction();
      
      ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G927CloseBossGuide);
    }
  }
  
  protected override void OnFinishHiding()
  {
    // This undoes the wheel lock set in OnShow, so the map wheel stays locked for the whole time
    // the layer is visible.
    MapController.isWheelControlLocked = false;
  }
  
  public override bool OnBackActionApply() { ExitDialogLayer.ShowExitLayer(); return true; }

  protected override void OnResize()
  {
    helpText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);
  }
}
