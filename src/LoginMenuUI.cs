/// <summary>
/// Shows the login layer; its back action check returns 1 and the back action opens the exit
/// dialog.
/// </summary>
public class LoginMenuUI : BaseMenu 
{
    protected override void OnShow()
    {
        BaseLayer.Show<LoginLayer>();
    }

    protected override int OnBackActionCheck()
    {
        return 1;
    }

    protected override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }
}
