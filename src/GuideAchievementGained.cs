/*
 * A guide step that places a copy of the navigation bar's profile button under a pointing hand.
 * Once the girl image loads and 0.6 s passes, the dialog opens, the girl fades in, and the hand
 * then animates. Clicking the copy fades everything out and, after the dialog hides, opens
 * ProfileEntryMenu. The back action opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideAchievementGained : BaseLayer {

  [SerializeField] private DialogComponent dialog;
  [SerializeField] private Image girl;

  [SerializeField] private GuideHandComponent helpHand;
  [SerializeField] private RectTransform button_profile;
  [SerializeField] private BadgeLabel badge_profile;

  public Text helpText;

  protected override void Init() {

    depth_level = 50;

  }

  protected override void OnShow() {

	  // Copies the real button's position and scale so the overlay sits on it. OnResize then
	  // replaces the scale with aspect_ratio_k.
	  Vector2 profilePosition = (Vector2) NavigationLayer.instance.button_Profile.transform.position;
	  button_profile.position = (Vector3) profilePosition;
	  button_profile.localScale = NavigationLayer.instance.button_Profile.transform.localScale;

	  helpHand.transform.position = (Vector3) profilePosition;

    OnResize();

    button_profile.gameObject.SetActive(true);
    helpHand.gameObject.SetActive(false);
    dialog.gameObject.SetActive(false);
    girl.gameObject.SetActive(false);
    // Alpha starts at 0 so the later fade-in begins from invisible.
    girl.color = new Color(1f, 1f, 1f, 0f);

    badge_profile.SetNumber(Achievements.GetAllRewards());

    var icon = girl.GetComponent<ImageLoader>();
    // Without an ImageLoader on the girl, the dialog, girl and hand stay hidden.
    if (icon != null) {
      icon.isShowImmediate = true;
      icon.ShowImage(()=> {
        Timer.Add(0.6f, () => {
          dialog.gameObject.SetActive(true);
          dialog.ShowContent(() => {
            helpHand.gameObject.SetActive(true);
            helpHand.HideHand(1f);
            helpHand.StartUsualClickAnimation(false, null, null);
          });
          girl.gameObject.SetActive(true);
          girl.color = new Color(1f, 1f, 1f, 0f);
          Timer.Add(0.6f, (float anim) => {
            girl.color = new Color(1f, 1f, 1f, anim);
          }, () => {
            girl.color = new Color(1f, 1f, 1f, 1f);
          });
        });
      });
    }

    HandleBackAction();
  }

  protected override void OnResize() {
    helpText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);

    MetaMenu.instance.RecalcAspectRatioK();
    button_profile.localScale = Vector3.one * MetaMenu.aspect_ratio_k;
  }

  public void OnProfileClick() {
	  // The copy is hidden at once so it cannot be clicked again during the fade.
	  button_profile.gameObject.SetActive(false);

    Timer.Add(0.6f, (float anim) => {
      girl.color = new Color(1f, 1f, 1f, 1f - anim);
	
    }, () => {
      girl.color = new Color(1f, 1f, 1f, 0f);
    });

    helpHand.StartHidingAnimation(null);
	  dialog.HideContent(() => {
      BaseMenu.ShowGround<ProfileEntryMenu>();
	  });
  }

  public override bool OnBackActionApply() {
    ExitDialogLayer.ShowExitLayer();
    return true;
  }

}
