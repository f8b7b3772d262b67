/*
 * Shows a darkened backdrop at depth 10, below the money panel at depth 15, and refreshes the
 * fader's UV mapping on resize while it is displayed.
 */
using UnityEngine;

public class MoneyShadowLayer : BaseLayer
{
	public ChameleonFader chameleon_fader;

	protected override void Init()
	{
		depth_level = 10;
	}
	
	protected override void OnShow()
	{
		chameleon_fader.SetSize(100.0f, 40.0f);
		chameleon_fader.Blacken();
	}

	protected override void OnResize()
	{
		if (IsDisplayed<MoneyShadowLayer>() && chameleon_fader != null)
		{
			chameleon_fader.UpdateUV();
		}
	}
}
