/*
 * Dialog telling the player to equip a skill. Showing it sets the "equipSkill" guide entry to 9,
 * fades in a continue label and reports a statistics event. Closing fades the girl image and hides
 * the dialog, and once the layer finishes hiding, the guide sequence loop resumes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuideEquipSkill : BaseLayer
{
    [SerializeField]
    private DialogComponent dialog;
    [SerializeField]
    private Image girl;
    [SerializeField]
    private Text needToContinueLabel;

    protected override void Init()
    {
        depth_level = 30;
    }

    protected override void OnShow()
    {
        // Written at show time, before the player reacts, so closing early still records the
        // entry.
        PlayerData.preferences.guides["equipSkill"] = 9;
        dialog.ShowContent();
        needToContinueLabel.color = new Color(1f, 1f, 1f, 0f);
        Timer.Add(-3f, 0.6f,
            delegate (float anim)
            {
                needToContinueLabel.color = new Color(1f, 1f, 1f, anim);
            },
            delegate ()
            {
                needToContinueLabel.color = new Color(1f, 1f, 1f, 1f);
            }
            );

        HandleBackAction();
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideNeedEquipSkill);
    }

    protected override void OnFinishHiding()
    {
        GuideManager.GuidesSequenceLoop();
    }

    public override bool OnBackActionApply()
    {
        Timer.Add(0.3f, delegate (float anim) 
        {
            girl.color = new Color(1f, 1f, 1f, 1f-anim);
        });
        // Hide runs in the dialog's completion callback, so OnFinishHiding and the sequence loop
        // come after the dialog animation ends.
        this.dialog.HideContent(new Action(() =>
        {
            this.Hide();
        }));
        return true;
    }

    /// <summary>
    /// The close button reuses the back path.
    /// </summary>
    public void OnCloseButtonClick()
    {
        OnBackActionApply();
    }
}
