/*
 * A guide step that shows an achievements button with a pointing hand. While ProfileButtonsLayer
 * is displayed, the button's target graphic becomes that layer's fourth resized image, so the
 * press feedback shows on the real button. Clicking hides the button, and after the hand hides it
 * opens the sorted achievements list.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideAchievementGained_2_Profile : BaseLayer {

  [SerializeField] private GuideHandComponent helpHand;
  [SerializeField] private Button button_achievements;

  protected override void Init() {

    depth_level = 50;

  }

  protected override void OnShow() {

    button_achievements.gameObject.SetActive(true);

    if (IsDisplayed<ProfileButtonsLayer>() == true) {
      ProfileButtonsLayer layer = registered_layers[typeof(ProfileButtonsLayer)] as ProfileButtonsLayer;
      button_achievements.targetGraphic = layer.resizedRawImages[3].gameObject.GetComponent<RawImage>();
    }

    helpHand.gameObject.SetActive(true);
    helpHand.HideHand(1f);
    helpHand.StartUsualClickAnimation(false, null, null);

    HandleBackAction();
  }

  public void OnAchievementsClick() {

    button_achievements.gameObject.SetActive(false);

    helpHand.StartHidingAnimation(()=> {
      ProfileStatsAchievementsMenu.ShowWithData(Achievements.GetSortedList(null), false);
    });
    

  }

  public override bool OnBackActionApply() {
    ExitDialogLayer.ShowExitLayer();
    return true;
  }
}
