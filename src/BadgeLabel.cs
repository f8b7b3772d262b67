/*
 * Displays a small count badge on a button and sizes its background to fit the text. AddBadgeOn
 * creates the badge under a parent and stores the value. Start then applies it, and later
 * SetString or SetNumber calls update it. A badge with empty text hides its whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeLabel : MonoBehaviour
{
	public RectTransform rtransform;
	public Text text;
	public Image image_front;
	public Image image_back;
	public string value = string.Empty;
	private bool is_1st_showing = true;

	/// <summary>
	/// With is_leftside, the badge is pinned to the parent's top-left corner with a 10-unit inset.
	/// Otherwise the prefab's anchors are kept and only the offset is set.
	/// </summary>
	public static BadgeLabel AddBadgeOn(RectTransform parent, string value, float size = 1f, bool is_leftside = false)
	{
		GameObject badgeObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Components/BadgeComponent")) as GameObject;
		RectTransform badgeRect = badgeObject.GetComponent<RectTransform>();
		badgeRect.SetParent(parent, false);
		if (is_leftside)
		{
			badgeRect.anchorMin = new Vector2(0f, 1f);
			badgeRect.anchorMax = new Vector2(0f, 1f);
			badgeRect.pivot = new Vector2(0f, 1f);
			badgeRect.anchoredPosition = new Vector3(10f, -10f, 10f);
		}
		else
		{
			badgeRect.anchoredPosition = new Vector3(-10f, -10f, 10f);
		}
		badgeRect.localScale = Vector3.one * size;
		BadgeLabel badge = badgeObject.GetComponent<BadgeLabel>();
		// Only stored here. Start shows it.
		badge.value = value;
		return badge;
	}

	public void SetString(string _value)
	{
		value = _value;
		// An empty value or a missing text hides the badge instead of showing an empty bubble.
		if (value.Length > 0 && text != null)
		{
			base.gameObject.SetActive(true);
			text.text = value;
			// The flag is true until Start clears it, so resizing happens only from Start onward.
			if (!is_1st_showing)
			{
				is_1st_showing = false;
				Recalc();
			}
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	public void SetNumber(int _num)
	{
		// Zero and negative counts hide the badge. A count of 5 shows "+5".
		if (_num > 0)
		{
			SetString("+" + _num);
		}
		else
		{
			SetString(string.Empty);
		}
	}

	public void SetGraphicAlpha(float _a)
	{
		Color color = text.color;
		color.a = _a;
		text.color = color;
		if (image_front != null)
		{
			color = image_front.color;
			color.a = _a;
			image_front.color = color;
		}
		if (image_back != null)
		{
			color = image_back.color;
			color.a = _a;
			image_back.color = color;
		}
	}

	private void Start()
	{
		is_1st_showing = false;
		SetString(value);
	}

	private void Recalc()
	{
		// The width gets 10 units of padding and is kept at least as large as the height. For
		// example, text 8 wide and 20 tall gives 18, which is raised to 20, so the badge is 20 by
		// 20.
		float width = text.preferredWidth * text.rectTransform.localScale.x + 10f;
		float height = text.preferredHeight * text.rectTransform.localScale.y;
		if (width < height)
		{
			width = height;
		}
		rtransform.sizeDelta = new Vector2(width, height);
	}
}
