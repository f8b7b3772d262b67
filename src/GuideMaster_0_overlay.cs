/// <summary>
/// Full-screen overlay over a custom dialog. Clicks and the back action are ignored for 2 seconds
/// after each show. After that, they close the custom dialog, and once it has closed, this overlay
/// hides and GuideAfterMasterQuestLayer is shown.
/// </summary>
public class GuideMaster_0_overlay : BaseLayer
{
    private bool isCanBeClosed;

    protected override void Init()
    {
        base.depth_level = 50;
        // Back handling is registered in Init, not in OnShow as in the other guide layers.
        this.HandleBackAction();
    }

    public override bool OnBackActionApply()
    {
        this.OnClick();
        return true;
    }

    protected override void OnShow()
    {
        // Reset on every show, so clicks work only 2 seconds after each showing.
        this.isCanBeClosed = false;
        Timer.Add(2f, delegate
        {
            this.isCanBeClosed = true;
        });
    }

    public void OnClick()
    {
        // Does nothing while no CustomDialogLayer instance exists.
        if (CustomDialogLayer.instance != null && this.isCanBeClosed)
        {
            CustomDialogLayer.instance.CloseDialog(() =>
            {
                this.Hide();
                BaseLayer.Show<GuideAfterMasterQuestLayer>();
            });
        }
    }
}
