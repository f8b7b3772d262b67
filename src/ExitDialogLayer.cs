/*
 * Shows a modal exit confirmation on Android and in the macOS editor. Confirming schedules
 * Application.Quit 0.4 seconds later and starts the dialog's hide animation; cancelling or the
 * back action only hides the dialog.
 */
using UnityEngine;

public class ExitDialogLayer : BaseLayer {

  [SerializeField] private DialogComponent dialog;

  public static bool IsPossible() {
    return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXEditor;
  }

  public static void ShowExitLayer() {
    if (IsPossible() == true) {
      BaseLayer.Show<ExitDialogLayer>();
    }
  }

  protected override void Init() {

    depth_level = 60;

  }

  protected override void OnShow() {

    dialog.ShowContent(null);

    HandleBackAction();
  }

  public override bool OnBackActionApply() {
    OnCancelClick();
    return true;
  }

  public void OnOkClick() {
    // The quit timer is added before the hide animation starts, so both run together.
    Timer.Add(0.4f, ()=>{
      Application.Quit();
    });

    dialog.HideContent(() => {
      Hide();
    });
  }

  public void OnCancelClick() {
    dialog.HideContent(() => {
      Hide();
    });
  }
}
