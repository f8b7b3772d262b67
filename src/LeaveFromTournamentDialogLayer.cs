/*
 * Shows a leave-tournament confirmation. The close button, the back action and the deny handler
 * all play the content's hide animation and then hide the layer. Confirming only sends a
 * game-activity message. Font sizes are set again on every show and resize.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LeaveFromTournamentDialogLayer : BaseLayer
{
    public DialogComponent contentScript;
    public Text descriptionText;
    public Text buttonOK;
    public Text buttonCancel;

    protected override void Init()
    {
        depth_level = 30;
        contentScript.button_close.onClick.AddListener(OnDenyLeave);
        this.HandleBackAction();
    }

    public override bool OnBackActionApply()
    {
        this.OnDenyLeave();
        return true;
    }

    protected override void OnShow()
    {
        contentScript.ShowContent(null);
        this.OnResize();
    }

    protected override void OnResize()
    {
        // The description size is chosen between 35 and 45 by screen aspect, and both buttons
        // share the dialog button range.
        descriptionText.fontSize = DynamicFont.GetFontSizeByAspect(35, 45);
        buttonOK.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
        buttonCancel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
    }

    public void OnConfirmLeave()
    {
        // Sends an empty payload and does not hide the dialog itself.
        GameActivity.SendMessageToGameActivity("player_want_exit_from_tournament", string.Empty);

    }

    public void OnDenyLeave()
    {
        contentScript.HideContent(delegate
        {
            this.Hide();
        });
    }
}
