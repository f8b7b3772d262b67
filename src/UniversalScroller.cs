/*
 * Scrolls a content transform along one axis. While the pointer is held, the offset follows the
 * drag; after release it glides on a decaying inertia, then eases back toward its resting range.
 * OnSliderClick only sets the held flag and records the offset at press, and Update performs all
 * movement from MouseInput.clickInfo[0]. InitSlider must run before SetElementsCount, which writes
 * to the transform it stores.
 */
using UnityEngine;

public class UniversalScroller : MonoBehaviour
{
	Transform tscroll;

	bool isMouseAquired = false;

	bool isHorizontalSlider = false;

	float value1 = 0.75f;
	float value2 = 0.25f;

	float inertia;
	float offsetOnClick;
	float elementDistance = 1.425f;
	float visibleElementsSize = 1;
	float maxOffset = 10;
	float scrollOffset;
	float lastOffset;
	float minOffset = 0;
	int visibleElementsCount = 4;
	int elementsCount;

	bool is_can_move = true;


	public static UniversalScroller CreateScroller(string scrollName)
	{
		GameObject scroller = new GameObject(scrollName);
		UniversalScroller uScr = scroller.AddComponent<UniversalScroller>();

		return uScr;
	}

	public void InitSlider(bool isHorisontal, Transform mainObjectTransform, float elementWidth, Vector2 sliderSize, int elementsCountInSlider)
	{	
		isHorizontalSlider = isHorisontal;
		tscroll = mainObjectTransform;
		
		elementDistance = elementWidth;

		if (isHorizontalSlider)
			visibleElementsSize = sliderSize.x;
		else
			visibleElementsSize = sliderSize.y;

		elementsCount = elementsCountInSlider;

		maxOffset = elementsCount * elementDistance;

		// Example: elements 1.425 apart in a 6-unit view give floor(4.21) = 4 visible. With 10
		// elements, maxOffset is 14.25. Update moves nothing unless elementsCount exceeds the
		// visible count.
		visibleElementsCount = Mathf.FloorToInt(visibleElementsSize / elementDistance);

		MouseInput.MakeButton(this.gameObject, sliderSize.x, sliderSize.y, OnSliderClick);

		// This relies on MakeButton having added a BoxCollider. Its centre is shifted so the hit
		// area extends right of the origin (horizontal) or below it (vertical).
		BoxCollider col = this.gameObject.GetComponent<BoxCollider>();

		if (isHorizontalSlider)
			col.center = new Vector3(sliderSize.x / 2, 0, 0);
		else
			col.center = new Vector3(0, -sliderSize.y / 2, 0);
	}	

	public void SetElementsCount(int elementsCountInSlider)
	{
		elementsCount = elementsCountInSlider;

		maxOffset = elementsCount * elementDistance;

		visibleElementsCount = Mathf.FloorToInt(visibleElementsSize / elementDistance);

		scrollOffset = 0;
		lastOffset = 0;
	
		SetPosition();
	}

	public void OnSliderClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (!is_can_move)
			return;

		if (currentMouseState == MouseInput.MouseState.ButtonDown)
		{
			isMouseAquired = true;

			// Update adds the drag delta to this captured value, so movement is relative to where
			// the press began.
			offsetOnClick = scrollOffset;
		}
		else if (currentMouseState == MouseInput.MouseState.Moved && MouseInput.clickInfo[0].isMouseLateMoved)
		{
			//do nothing
		}
		else if (currentMouseState == MouseInput.MouseState.ButtonUp || currentMouseState == MouseInput.MouseState.None)
		{
			isMouseAquired = false;
		}
	}

	void Update()
	{
		bool firstClickMove = false;

		if (isMouseAquired)
		{
			if (elementsCount > visibleElementsCount)
			{
				if (isHorizontalSlider)
					scrollOffset = offsetOnClick + SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].deltaClickMousePositionX, 0, SpriteCreator.orthoCamera.nearClipPlane)).x + SpriteCreator.getRealSizeX(1) / 2;
				else
					scrollOffset = offsetOnClick + SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(0, MouseInput.clickInfo[0].deltaClickMousePositionY, SpriteCreator.orthoCamera.nearClipPlane)).y + SpriteCreator.getRealSizeY(1) / 2;


				// Dragging may overshoot by one element at each end. With the example numbers, the
				// offset stays between -1.425 and 14.25 + 1.425 - 5.7 = 9.975.
				if (scrollOffset < minOffset - elementDistance)
					scrollOffset = minOffset - elementDistance;
				else if (scrollOffset >= maxOffset + elementDistance - (visibleElementsCount * elementDistance))
					scrollOffset = maxOffset + elementDistance - (visibleElementsCount * elementDistance);

				if (isHorizontalSlider)
				{
					tscroll.localPosition = new Vector3(scrollOffset, tscroll.localPosition.y, tscroll.localPosition.z);
					// The average drag delta as a fraction of screen size is multiplied by 400.
					// For example, 10 px on an 800 px screen gives 5.
					inertia = MouseInput.clickInfo[0].averageDeltaX / (float)Screen.width * 100 * 4;
				}
				else
				{
					tscroll.localPosition = new Vector3(tscroll.localPosition.x, scrollOffset, tscroll.localPosition.z);
					inertia = MouseInput.clickInfo[0].averageDeltaY / (float)Screen.height * 100 * 4;
				}

				lastOffset = scrollOffset;
				firstClickMove = true;
			}
		}
		else if (elementsCount > visibleElementsCount)
		{
			// Each frame moves by GetSmoothInertia(|inertia|) * 0.05 and then scales inertia by
			// 0.9, so 5 moves 0.25 and then 0.225. Hitting a limit zeroes inertia without writing
			// the transform; the easing branches apply the clamped value on the next frame.
			if (Mathf.Abs(inertia) > 0.1f)
			{
				if (inertia > 0)
					scrollOffset += GetSmoothInertia(Mathf.Abs(inertia)) * 0.05f;
				else
					scrollOffset += GetSmoothInertia(Mathf.Abs(inertia)) * 0.05f * (-1);



				if (scrollOffset < minOffset - elementDistance)
				{
					inertia = 0;					
					scrollOffset = minOffset - elementDistance;
				}
				else if (scrollOffset > maxOffset + elementDistance - (visibleElementsCount * elementDistance))
				{
					inertia = 0;
					scrollOffset = maxOffset + elementDistance - (visibleElementsCount * elementDistance);
				}
				else
				{
					inertia *= 0.9f;	
					SetPosition();
				}


				lastOffset = scrollOffset;

				firstClickMove = true;
			}
			else if (elementsCount > 0 && scrollOffset <= minOffset)
			{
				// Once the glide stops, each frame pulls the offset a quarter of the way toward
				// the rest position: -1.425 becomes -1.069, then -0.80, approaching 0.
				scrollOffset = lastOffset * value1 + minOffset * value2;
				lastOffset = lastOffset * value1 + minOffset * value2;

				SetPosition();
		
				firstClickMove = true;
			}
			else if (elementsCount > 0 && scrollOffset >= maxOffset - (visibleElementsCount * elementDistance))
			{
				// The upper rest position is maxOffset minus the visible span, which is 14.25 -
				// 5.7 = 8.55 in the example.
				scrollOffset = lastOffset * value1 + (maxOffset - (visibleElementsCount * elementDistance)) * value2;
				lastOffset = lastOffset * value1 + (maxOffset - (visibleElementsCount * elementDistance)) * value2;

				SetPosition();
		
				firstClickMove = true;
			}

		}
	}

	private void SetPosition()
	{
		if (isHorizontalSlider)
		{
			tscroll.localPosition = new Vector3(scrollOffset, tscroll.localPosition.y, tscroll.localPosition.z);
		}
		else
		{
			tscroll.localPosition = new Vector3(tscroll.localPosition.x, scrollOffset, tscroll.localPosition.z);
		}
	}

	/// <summary>
	/// Values up to 5 pass through unchanged. Above 5, only the square root of the excess is added,
	/// so 14 becomes 5 + 3 = 8.
	/// </summary>
	public float GetSmoothInertia(float originalValue)
	{
		float smoothBorder = 5;

		if (originalValue < smoothBorder)
			return originalValue;


		float newValue = smoothBorder + Mathf.Sqrt(originalValue - smoothBorder);

		return newValue;
	}
}
