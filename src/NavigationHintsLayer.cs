/*
 * A single hint label that is moved to a screen position to show text, and parked far off-screen
 * to hide it instead of being deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigationHintsLayer : BaseLayer
{
	private static NavigationHintsLayer instance;
	private static RectTransform instance_transform;

	public Text hint_text;

	protected override void Init()
	{
		instance = this;
		instance_transform = instance.transform as RectTransform;
		depth_level = 17;
	}
	
	protected override void OnShow()
	{
		HideHint();
	}

	public static void ShowHint(Vector2 t_position, string text, int font_size)
	{
		if (IsDisplayed(instance))
		{
			instance.hint_text.text = text;
			instance.hint_text.fontSize = font_size;

			instance_transform.position = new Vector3(t_position.x, t_position.y, 0.0f);
			// After the label is placed at the given position, anchored x is reset to 0, so only
			// the vertical position follows the target.
			instance_transform.anchoredPosition = new Vector2(0.0f, instance_transform.anchoredPosition.y);
		}
	}

	public static void HideHint()
	{
		if (IsDisplayed(instance))
		{
			// -5555 on both axes moves the label out of view while the layer itself stays
			// displayed.
			instance_transform.anchoredPosition = new Vector2(-5555.0f, -5555.0f);
		}
	}
}
