/*
 * Runs a map guide step: on show it hides the marker button and helper hand, locks map rotation
 * and rotates the map. Once rotation completes it reveals both and starts a repeating hand hint.
 * Tapping the marker hides the layer, opens the "Knight_0_0" interface, ends the guide and sends a
 * statistics event. Map control is unlocked only after hiding finishes. The back action opens the
 * exit dialog.
 */
using UnityEngine.UI;

public class GuideAfterMasterQuestLayer : BaseLayer {

  public Button randomMarkerButton;
  public GuideHandComponent helpHand;

  protected override void Init() {

    depth_level = 50;

  }

  protected override void OnShow() {

    // Both stay hidden until the rotation callback in ShowMarkers makes them visible.
    randomMarkerButton.gameObject.SetActive(false);
    helpHand.gameObject.SetActive(false);

    // Map rotation stays locked until this layer finishes hiding.
    MapController.isWheelControlLocked = true;

    HandleBackAction();

    ShowMarkers();

  }

  void ShowMarkers() {
    MapController.RotateMap(MapController.angle, 0f, () => {
      randomMarkerButton.gameObject.SetActive(true);
      helpHand.gameObject.SetActive(true);
      helpHand.HideHand(1f);
      helpHand.StartHideClickAnimation(true, OnHandClickedRandomBattle, null);
      ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G930ShowBattles, 0);
    });
  }
  
  /// <summary>
  /// Starts the hand animation again at a fixed spot, so it keeps pointing until the marker is
  /// tapped.
  /// </summary>
  public void OnHandClickedRandomBattle() {
    helpHand.transform.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector2(-241f, -86f); //master icon coords
    // This method passes itself as the completion callback, so each finished animation starts the
    // next.
    helpHand.StartHideClickAnimation(false, OnHandClickedRandomBattle, null);
  }

  public void OnRandomMarkerClick() {
    randomMarkerButton.gameObject.SetActive(false);
    helpHand.StartHidingAnimation(null);
    Hide();

    MapInfo.ProcessInterface("Knight_0_0");

    GuideManager.EndGuide();

    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G931OpenBattleScreen, 0);
  }

  protected override void OnFinishHiding() {
    MapController.isWheelControlLocked = false;
  }


  public override bool OnBackActionApply() {
    ExitDialogLayer.ShowExitLayer();
    return true;
  }
}
