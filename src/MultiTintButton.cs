/*
 * A Button that plays a click sound on each click and, on each selection state change under the
 * ColorTint transition, cross-fades every graphic in the sibling GraphicList instead of only the
 * single target graphic.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GraphicList))]
public class MultiTintButton : Button
{
	public Graphic[] m_graphics;

	public MultiTintButton()
	{}

	protected Graphic[] graphics {
		get {
			if (m_graphics == null) {
				GraphicList list = transform.GetComponent<GraphicList>();
				m_graphics = list.m_graphics;
			}
			return m_graphics;
		}
	}

	// Use this for initialization
	private void Awake() {
		onClick.AddListener(delegate {
			PlaySound.playSound("menu/ButtonClick", 1.0f, false, 1.0f);
		});

		// Clearing the array here drops any inspector value, so the graphics getter refills it
		// from GraphicList on first use.
		m_graphics = null;

		base.Awake();
	}

	override protected void DoStateTransition(Button.SelectionState state, bool instant)
	{
		Color tintColor;
		
		switch (state)
		{
		case Button.SelectionState.Normal:
			tintColor = colors.normalColor;
			break;
		case Button.SelectionState.Highlighted:
			tintColor = colors.highlightedColor;
			break;
		case Button.SelectionState.Pressed:
			tintColor = colors.pressedColor;
			break;
		case Button.SelectionState.Disabled:
			tintColor = colors.disabledColor;
			break;
		default:
			tintColor = Color.black;
			break;
		}
		
		
		// Tweens start only while the object is active in the hierarchy, and other transition
		// modes do nothing.
		if (gameObject.activeInHierarchy)
		{
			switch (transition)
			{
			case Transition.ColorTint:
				ColorTween(tintColor * colors.colorMultiplier, instant);
				break;
			}
		}
	}
	
	private void ColorTween(Color targetColor, bool instant)
	{
		if (targetGraphic == null)
			return;

		// The color is already scaled by colorMultiplier, and instant changes use a zero fade
		// time.
		foreach (Graphic graphic in graphics) {
			if (graphic != null) {
				graphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
			}
		}
	}
}
