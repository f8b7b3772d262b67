/*
 * A chat guide with two modes picked by Show. With the hand, only the copy of the chat icon closes
 * it, and it then opens ChatCommonMenu. Without the hand, a tap on the collider closes it, and
 * OnFinishHiding continues the guide sequence. Show sets the "chat" guide to 9, places the copy
 * over the navigation chat button, and sends a statistics event of 0 with the hand or 1 without.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideChatLayer : BaseLayer {

  public Text dialogText;
  [SerializeField] private DialogComponent dialog;
  [SerializeField] private Image girl;
  [SerializeField] private Transform button_chat;
  [SerializeField] private GuideHandComponent helpHand;

  bool closeOnIcon;

  public static void Show(bool is_showHand) {
    PlayerData.preferences.guides["chat"] = 9;
    var layer = BaseLayer.Show<GuideChatLayer>();
    // closeOnIcon is read only in timer callbacks, which fire after this assignment.
    layer.closeOnIcon = is_showHand;
    layer.button_chat.gameObject.SetActive(is_showHand);

    Vector2 chatPosition = (Vector2) NavigationLayer.instance.button_Chat.transform.position;
    layer.button_chat.position = (Vector3) chatPosition;
    layer.button_chat.localScale = NavigationLayer.instance.button_Chat.transform.localScale;

    layer.helpHand.transform.position = (Vector3) chatPosition;

	  ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideChat, is_showHand ? 0 : 1);
  }

  protected override void Init() {
    
    depth_level = 50;

  }

  protected override void OnResize() {
    dialogText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);

    MetaMenu.instance.RecalcAspectRatioK();
    button_chat.localScale = Vector3.one * MetaMenu.aspect_ratio_k;
  }

  protected override void OnShow() {

    OnResize();

    helpHand.HideHand(1f);
    helpHand.gameObject.SetActive(false);
    dialog.gameObject.SetActive(false);
    girl.gameObject.SetActive(false);
    girl.color = new Color(1f, 1f, 1f, 0f);

    // The dialog opens after 0.5 s, and the girl fades in over 0.6 s. The hand starts only once
    // the dialog content has shown, and only in icon mode.
    Timer.Add(0.5f, () => { //dialog appear
      dialog.gameObject.SetActive(true);
      dialog.ShowContent(() => { //hand appear
        if (closeOnIcon == true) {
          helpHand.gameObject.SetActive(true);
          helpHand.HideHand(1f);
          helpHand.StartUsualClickAnimation(false, null, null);
        }
      });
      girl.gameObject.SetActive(true);
      girl.color = new Color(1f, 1f, 1f, 0f);
      Timer.Add(0.6f, (float anim) => {
        girl.color = new Color(1f, 1f, 1f, anim);
      }, () => {
        girl.color = new Color(1f, 1f, 1f, 1f);
      });
    });

    HandleBackAction();
  }

  protected override void OnFinishHiding() {
    // Only collider mode continues the guide sequence, because icon mode opens the chat menu
    // instead.
    if (closeOnIcon == false)
      GuideManager.GuidesSequenceLoop();
  }

  /// <summary>
  /// Fades the girl out over 0.6 s and hides the hand; callers hide the dialog themselves.
  /// </summary>
  void HideAll() {
    Timer.Add(0.6f, (float anim) => {
      girl.color = new Color(1f, 1f, 1f, 1f - anim);
    }, () => {
      girl.color = new Color(1f, 1f, 1f, 0f);
    });

    helpHand.StartHidingAnimation(null);
    
  }

  public void OnColliderButtonClick() {

    // Collider taps are ignored in icon mode.
    if (closeOnIcon == true)
      return;

    HideAll();

    dialog.HideContent(() => {
      Hide();
    });
  }

  public void OnChatButtonClick() {

    // Icon clicks are ignored in collider mode.
    if (closeOnIcon == false)
      return;

    HideAll();

    dialog.HideContent(() => {
      Hide();
      BaseMenu.ShowGround<ChatCommonMenu>();
    });
  }

  public override bool OnBackActionApply() {
    ExitDialogLayer.ShowExitLayer();
    return true;
  }
}
