/*
 * Start layer that sets depth_level to -20, opens the exit dialog on back, and fades its
 * background to a new color.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartAwardsLayer : BaseLayer
{
	public static StartAwardsLayer instance;
	public Image backgroundImage;

	void Awake()
	{
		instance = this;
		HandleBackAction();
	}

	protected override void	Init()
	{
		depth_level = -20;
	}

	protected override void	OnShow()
	{
		
	}

	public override bool	OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}

	public void SetBackgroundColor(Color newColor)
	{
		Color oldColor = backgroundImage.color;
		// The timer's value is the lerp factor from the color captured at call time.
		Timer.Add(0.25f, (float animationTime) => {
			backgroundImage.color = Color.Lerp(oldColor, newColor, animationTime);
		});
	}
}
