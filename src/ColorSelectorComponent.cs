/*
 * Color picker row: SetColors fills and shows as many swatches as colors given, and SelectColor
 * reports the choice and marks it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ColorSelectorComponent : BaseComponent
{
	public RectTransform[]	colorsTransforms;
	public Image[]			colorsImage;
	public RectTransform	color_selected;
	public Action<int>		select_action; // param - color index

	public void SelectColor(int _idx)
	{
		// The callback fires before the bounds check, so it also receives indices that have no
		// swatch.
		if (select_action != null)
			select_action(_idx);

		for (int i = 0; i < colorsTransforms.Length; i++)
			colorsTransforms[i].localScale = Vector3.one;

		// Scales are reset first, so only the chosen swatch stays at 1.2.
		if (_idx < colorsTransforms.Length)
		{
			color_selected.position = colorsTransforms[_idx].position;
			colorsTransforms[_idx].localScale = new Vector3(1.2f, 1.2f, 1.2f);
		}
	}

	public void SetColors(ColorsMeta.PickerColor[] colors)
	{
		// colorsImage must line up with colorsTransforms by index.
		for (int i = 0; i < colorsTransforms.Length; i++)
		{
			if (i < colors.Length)
			{
				colorsTransforms[i].gameObject.SetActive(true);
				colorsImage[i].color = colors[i].innerColor;
			}
			else
			{
				colorsTransforms[i].gameObject.SetActive(false);
			}
		}
	}
}
