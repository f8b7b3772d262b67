/// <summary>
/// Shows only the gameplay layer, without background or navigation layers.
/// </summary>
public class GameplayMenu : BaseMenu 
{
	protected override void OnShow()
	{
		BaseLayer.Show<GameplayLayer>();
	}
}
