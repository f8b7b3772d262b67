using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays the active children out in one row centred on this object, left to right in sibling
/// order, with interval between them. A text counts with its preferred width.
/// </summary>
public class GraphicAligner : MonoBehaviour
{
	public float interval = 10f;

	public void Align()
	{
		float total_width = 0;
		int count = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf && child is RectTransform)
			{
				total_width += ChildWidth((RectTransform)child);
				count++;
			}
		}
		if (count == 0)
		{
			return;
		}
		total_width += interval * (count - 1);

		float x = -total_width / 2;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf && child is RectTransform)
			{
				RectTransform rect = (RectTransform)child;
				float width = ChildWidth(rect);
				// The child is placed by its pivot, so a pivot of 0.5 puts its centre at x + width / 2.
				rect.anchoredPosition = new Vector2(x + width * rect.pivot.x, rect.anchoredPosition.y);
				x += width + interval;
			}
		}
	}

	static float ChildWidth(RectTransform rect)
	{
		Text text = rect.GetComponent<Text>();
		float width = text != null ? text.preferredWidth : rect.rect.width;
		return width * rect.localScale.x;
	}
}
