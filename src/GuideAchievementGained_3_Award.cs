/*
 * The final achievement guide step. It finds the first achievements row whose reward is available
 * and copies that row's get button visuals onto its own awardButton. Update keeps the copy over
 * the row's button every frame, so it follows scrolling. With no such row, the "achievement" guide
 * is set to 2 and the layer hides. Clicking sets the same value, hides, and claims the reward;
 * finishing the hide resumes the guide sequence.
 */
using UnityEngine;

public class GuideAchievementGained_3_Award : BaseLayer {

  [SerializeField] private GuideHandComponent helpHand;
  [SerializeField] private WhiteButton awardButton;

  AchievementScrollElement rowWithAward;

  protected override void Init() {

    depth_level = 50;

  }

  protected override void OnShow() {

    rowWithAward = null;

    // Each link of the chain is null-checked, and the first row with an available reward wins.
    var rows = ProfileStatsAchievementsLayer.scroll_component.elements;
    for (int i = 0; i < rows.Count; i++) {
      if (rows[i] as AchievementScrollElement != null &&
        (rows[i] as AchievementScrollElement).achievement_component != null &&
        (rows[i] as AchievementScrollElement).achievement_component.achievement != null &&
        (rows[i] as AchievementScrollElement).achievement_component.achievement.IsRewardAvailable() == true) {

        rowWithAward = rows[i] as AchievementScrollElement;
        break;

      }
    }
    if(rowWithAward == null) {
      PlayerData.preferences.guides["achievement"] = 2;
      Hide();
      return;
    }

    WhiteButton rowButton = rowWithAward.button_get as WhiteButton;
    awardButton.buttonType = rowButton.buttonType;
    awardButton.backgroundImage = rowButton.backgroundImage;
    awardButton.gradient = rowButton.gradient;
    awardButton.targetGraphic = rowButton.targetGraphic;
    awardButton.buttonText = rowButton.buttonText;
    // Only the first additional text is copied.
    awardButton.additionalText[0] = rowButton.additionalText[0];

    helpHand.gameObject.SetActive(true);
    helpHand.HideHand(1f);
    helpHand.StartUsualClickAnimation(false, null, null);

    HandleBackAction();

  }

  protected override void OnFinishHiding() {
    GuideManager.GuidesSequenceLoop();
  }

  /// <summary>
  /// Runs every frame while a row is set and tracks the row's button as it moves.
  /// </summary>
  void Update() {
    if (rowWithAward != null) {
      Vector3 pos = rowWithAward.button_get.transform.position;
      awardButton.transform.position = pos;
    }
  }

  public void OnTakeAwardClick() {
    // Marks the guide as done before the reward is claimed.
    PlayerData.preferences.guides["achievement"] = 2;

    awardButton.gameObject.SetActive(false);

    helpHand.StartHidingAnimation(null);
    Hide();

    rowWithAward.achievement_component.achievement.GetRevard();
  }

  public override bool OnBackActionApply() {
    ExitDialogLayer.ShowExitLayer();
    return true;
  }
}
