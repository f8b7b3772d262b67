/*
 * A UI Button whose background takes a shared static colour for its type and whose texts are
 * recoloured on each state change. Awake records the texts' starting colours as base colours and
 * adds a click listener that calls playSound only when it is set. DoStateTransition picks a factor
 * per state, and ApplyTextColors multiplies the base colours by it. SetDefaultTextStyle replaces
 * the base colours and reapplies them at full strength.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button with a coloured background (eligible or ineligible colour) and texts whose colour it
/// follows by state while isNeedManageColor is set; every click plays playSound.
/// </summary>
public class WhiteButton : Button
{
	public enum ButtonType { Eligible, InEligible }

	/// <summary>
	/// Shared by every button; SetColoredBackground reads them at call time, so a later change
	/// reaches only buttons that call it again.
	/// </summary>
	public static Color eligibleColor = Color.white;
	public static Color inEligibleColor = Color.gray;
	public static Action playSound;

	public ButtonType buttonType = ButtonType.Eligible;
	public Image backgroundImage;
	public Image gradient;
	public Text buttonText;
	public Text[] additionalText;
	public bool isOldStyle = false;
	public bool isNeedManageColor = true;

	/// <summary>
	/// Base colours; each state's colour is derived from these and not from the current colour, so
	/// repeated transitions do not compound.
	/// </summary>
	Color text_color = Color.black;
	Color additional_text_color = Color.black;

	protected override void Awake()
	{
		base.Awake();
		if (buttonText != null)
		{
			text_color = buttonText.color;
		}
		// Only the first additional text's colour is kept, and it becomes the base for every
		// additional text.
		if (additionalText != null && additionalText.Length > 0 && additionalText[0] != null)
		{
			additional_text_color = additionalText[0].color;
		}
		onClick.AddListener(delegate
		{
			if (playSound != null)
			{
				playSound();
			}
		});
	}

	public void SetDefaultTextStyle(Color textColor, Color additionalTextColor, FontStyle fontStyle)
	{
		text_color = textColor;
		additional_text_color = additionalTextColor;
		if (buttonText != null)
		{
			buttonText.fontStyle = fontStyle;
		}
		// Applied at full strength whatever the current state; the next state transition reapplies
		// its own factor.
		ApplyTextColors(1f);
	}

	public void CreateGradient()
	{
		GameObject gradient_object = new GameObject("Gradient", typeof(RectTransform));
		RectTransform gradient_rect = (RectTransform)gradient_object.transform;
		// Parented to the background image when there is one, else to the button; the full anchors
		// and zero sizeDelta stretch it over the parent, and SetAsFirstSibling draws it behind the
		// parent's other children.
		gradient_rect.SetParent(backgroundImage != null ? backgroundImage.transform : transform, false);
		gradient_rect.anchorMin = Vector2.zero;
		gradient_rect.anchorMax = Vector2.one;
		gradient_rect.sizeDelta = Vector2.zero;
		gradient_rect.SetAsFirstSibling();
		gradient = gradient_object.AddComponent<Image>();
		// Not a raycast target, so clicks go through it to the button.
		gradient.raycastTarget = false;
	}

	public void SetColoredBackground()
	{
		if (backgroundImage != null)
		{
			backgroundImage.color = buttonType == ButtonType.Eligible ? eligibleColor : inEligibleColor;
		}
	}

	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		base.DoStateTransition(state, instant);
		if (!isNeedManageColor)
		{
			return;
		}
		// Pressed texts darken to 80%, disabled ones go half transparent.
		if (state == SelectionState.Pressed)
		{
			ApplyTextColors(0.8f);
		}
		else if (state == SelectionState.Disabled)
		{
			ApplyTextColors(0.5f);
		}
		else
		{
			ApplyTextColors(1f);
		}
	}

	void ApplyTextColors(float factor)
	{
		// Factors below 0.6 fade alpha and others darken RGB: 0.5 gives (1,1,1,0.5), so white text
		// turns half transparent, while 0.8 turns white into (0.8,0.8,0.8,1).
		Color multiplier = factor < 0.6f ? new Color(1f, 1f, 1f, factor) : new Color(factor, factor, factor, 1f);
		if (buttonText != null)
		{
			buttonText.color = text_color * multiplier;
		}
		if (additionalText != null)
		{
			for (int i = 0; i < additionalText.Length; i++)
			{
				if (additionalText[i] != null)
				{
					additionalText[i].color = additional_text_color * multiplier;
				}
			}
		}
	}
}
