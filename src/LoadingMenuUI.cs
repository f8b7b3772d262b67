/// <summary>
/// Shows only the loading layer, without background or navigation.
/// </summary>
public class LoadingMenuUI : BaseMenu 
{
    protected override void OnShow()
    {
        BaseLayer.Show<LoadingLayer>();
    }
}
