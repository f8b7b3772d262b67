/*
 * Sets a UI Text's font size and line spacing from the screen's aspect ratio, once on Start and
 * again each time OnResize raises its screen-resize event. Both static helpers map aspect ratio
 * linearly between a 1024x768 shape (the min value) and a 1366x768 shape (the max value).
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicFont : MonoBehaviour
{
	public Text controlledFont;
	public float minSize = 28;
	public float maxSize = 32;
	public float minLineSpacing = 1;
	public float maxLineSpacing = 1;


	// Use this for initialization
	void Start () {

		if (controlledFont == null)
			controlledFont = GetComponent<Text> ();

		// Subscribing before the first direct call keeps later resizes applying the same values;
		// OnDestroy removes the handler so the event does not call into a destroyed component.
		OnResize.OnScreenResize += OnScreenResize;
		OnScreenResize ();
				
	}

	void OnDestroy ()
	{
		OnResize.OnScreenResize -= OnScreenResize;	
	}

	void OnScreenResize()
	{
		if (controlledFont != null) {
			controlledFont.fontSize = GetFontSizeByAspect (minSize, maxSize);
			controlledFont.lineSpacing = GetLineSpacingByAspect (minLineSpacing, maxLineSpacing);
		}
	}

	public static int GetFontSizeByAspect(float font_min, float font_max)
	{
		float aspect = (float)Screen.width / (float)Screen.height;
		float maxAspect = 1366 / 768f;
		float minAspect = 1024 / 768f;
		float delta = maxAspect - minAspect;
		float dFont = font_max - font_min;

		// The font size is not clamped, so aspects outside the two reference shapes extrapolate.
		// With 28 and 32 at 4:3, (maxAspect - aspect) equals delta, giving 28; wider screens give
		// more than 32. Equal min and max always return that value.
		int resultFontSize = Mathf.RoundToInt( font_max - (maxAspect - aspect) * dFont / delta);

		return resultFontSize;

	}

	public static float GetLineSpacingByAspect(float minLineSpacing, float maxLineSpacing)
	{
		float aspect = (float)Screen.width / (float)Screen.height;
		float maxAspect = 1366 / 768f;
		float minAspect = 1024 / 768f;
		float delta = maxAspect - minAspect;
		float dFont = maxLineSpacing - minLineSpacing;

		// Unlike the font size, line spacing is clamped between the smaller and larger of the two
		// bounds, in either argument order.
		float resultFontSize = Mathf.Max( Mathf.Min(minLineSpacing, maxLineSpacing), Mathf.Min( Mathf.Max(minLineSpacing, maxLineSpacing), maxLineSpacing - (maxAspect - aspect) * dFont / delta));

		return resultFontSize;

	}




}
