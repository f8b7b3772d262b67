/*
 * Builds and drives a horizontal, wrap-around carousel of sprites used as a settings picker.
 * CreateSlider parents the elements under a new object and wires two arrow buttons and a drag area
 * to this component. Drags and arrow presses set a target offset, startPosition.x minus
 * endPosition.x. Update eases shieldOffset toward that target each frame and, once it settles,
 * folds it into allShieldOffset snapped to a whole element step. RepaintShields turns the combined
 * offset into wrapped positions, shrinking and fading elements with distance from the centre.
 */
using UnityEngine;

public class SettingsSlider : MonoBehaviour
{
	public delegate int OffsetGetter();
	public OffsetGetter offsetDelegate;
	
	public GameObject[] shieldsObjects = new GameObject[10];
	/// <summary>
	/// Spacing between neighbouring elements, shared by every slider; snapping and wrapping all
	/// work in multiples of it.
	/// </summary>
	public static float elementDistance = 1.5f;
	/// <summary>
	/// shieldOffset is the eased offset of the move in progress. lastOffset gets the same formula
	/// and so always equals it. allShieldOffset holds the offset already committed.
	/// </summary>
	public Vector2 shieldOffset = new Vector2(0.0f, 0.0f);
	public Vector2 lastOffset = new Vector2(0.0f, 0.0f);
	public Vector2 allShieldOffset = new Vector2(0.0f, 0.0f);
	public Vector3 startPosition = new Vector3(0.0f, 0.0f, 0.0f);
	public Vector3 endPosition = new Vector3(0.0f, 0.0f, 0.0f);
	private float value1 = 0.75f; //value for inertion
	/// <summary>
	/// The two weights sum to one, so each frame the offset moves a quarter of the remaining way to
	/// the target.
	/// </summary>
	private float value2 = 0.25f;
	/// <summary>
	/// isMoveStarted holds while the pointer is down on the slider; isNeedContinue holds while the
	/// offset still has to settle after a release or arrow press.
	/// </summary>
	public bool isMoveStarted;
	public bool isNeedContinue;
	private int elementsCount;
	
	/// <summary>
	/// globalOffset is the whole steps in the combined offset, truncated toward zero; currentOffset
	/// is that count wrapped into 0 to elementsCount - 1.
	/// </summary>
	private int globalOffset;
	private int currentOffset;
	
	private void Awake()
	{
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		if(isMoveStarted || isNeedContinue)
		{
			if(isMoveStarted)
			{
				// While dragging, both points are re-read every frame from the first
				// MouseInput.clickInfo entry, projected at the orthographic camera's near plane.
				startPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].startMousePositionX, MouseInput.clickInfo[0].startMousePositionY, SpriteCreator.orthoCamera.nearClipPlane));
				endPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].curentMousePositionX, MouseInput.clickInfo[0].curentMousePositionY, SpriteCreator.orthoCamera.nearClipPlane));
			}
			// Keeps easing until shieldOffset.x is within 0.01 of the target; a target of 1.5 from
			// zero gives 0.375, then 0.656, then 0.867.
			if(startPosition.x - endPosition.x > (shieldOffset.x + 0.01f) || startPosition.x - endPosition.x < (shieldOffset.x - 0.01f))
			{
				shieldOffset.x = lastOffset.x * value1 + (startPosition.x - endPosition.x) * value2;
				shieldOffset.y = lastOffset.y * value1 + (startPosition.y - endPosition.y) * value2;
				lastOffset.x = lastOffset.x * value1 + (startPosition.x - endPosition.x) * value2;
				lastOffset.y = lastOffset.y * value1 + (startPosition.y - endPosition.y) * value2;
				RepaintShields();
			}
			else if(isNeedContinue)
			{
				// Once settled, commits the offset and rounds it to the nearest step. Zeroing the
				// points makes the next arrow press start from a zero target.
				isNeedContinue = false;
				allShieldOffset += shieldOffset;
				shieldOffset = Vector2.zero;
				lastOffset = Vector2.zero;
				allShieldOffset.x = Mathf.Round(allShieldOffset.x/elementDistance) * elementDistance;
				startPosition.x = 0.0f;
				endPosition.x = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// With n elements, indices up to n/2 go right of centre and the rest wrap to the left, so for
	/// n = 5 the x positions are 0, 1.5, 3, -3, -1.5. Each element gets a SettingSwitcher carrying
	/// its index and changeDelegate.
	/// </summary>
	public static GameObject CreateSlider(string sliderName, GameObject[] spriteObjects, OffsetGetter newOffsetdelegate, SettingSwitcher.ChangeSettingDelegate changeDelegate)
	{
		GameObject newSlider = new GameObject(sliderName);
		SettingsSlider component = newSlider.AddComponent<SettingsSlider>();
		component.elementsCount = spriteObjects.Length;
		component.offsetDelegate = newOffsetdelegate;
		component.shieldsObjects = new GameObject[spriteObjects.Length];
		for (int i = 0; i < spriteObjects.Length; i++)
		{
			component.shieldsObjects[i] = spriteObjects[i];
			component.shieldsObjects[i].transform.parent = newSlider.transform;
			if (i <= component.elementsCount/2)
			{
				component.shieldsObjects[i].transform.localPosition = new Vector3(0.0f + i * elementDistance - component.shieldOffset.x - component.allShieldOffset.x - component.globalOffset * elementDistance, 0.0f, -0.1f);
			}
			else if (i > component.elementsCount/2)
			{
				component.shieldsObjects[i].transform.localPosition = new Vector3(0.0f - ((component.elementsCount - component.elementsCount/2) - 1) * elementDistance + (i - ((component.elementsCount/2) + 1)) * elementDistance - component.shieldOffset.x - component.allShieldOffset.x - component.globalOffset * elementDistance, 0.0f, -0.1f);
			}
			SettingSwitcher settingSwitcher = component.shieldsObjects[i].AddComponent<SettingSwitcher>();
			settingSwitcher.Initialize(i, i, true, changeDelegate);
		}

		GameObject arrow = SpriteCreator.CreateSpriteFromAtlas(sliderName + "_LeftArrow", "Atlases/Interface2", "arrow_light.png", 1.0f);
		arrow.transform.parent = newSlider.transform;
		arrow.transform.localPosition = new Vector3(-4.2f, 0.0f, -0.1f);
		MouseInput.MakeButton(arrow, arrow.renderer.bounds.size.x, 1.5f, component.OnArrowLeft);
		((BoxCollider)arrow.collider).size = new Vector3(0.5f, 0.9f, 2.5f);

		arrow = SpriteCreator.CreateSpriteFromAtlas(sliderName + "_RightArrow", "Atlases/Interface2", "arrow_light.png", false, true);
		arrow.transform.parent = newSlider.transform;
		arrow.transform.localPosition = new Vector3(4.0f, 0.0f, -0.1f);
		MouseInput.MakeButton(arrow, arrow.renderer.bounds.size.x, 1.5f, component.OnArrowRight);
		((BoxCollider)arrow.collider).size = new Vector3(0.5f, 0.9f, 2.5f);

		MouseInput.MakeButton(newSlider, SpriteCreator.getRealSizeX(SettingsMenu.backgroundWidth), 2.0f, component.OnShieldsSelect);

		return newSlider;
	}

	/// <summary>
	/// Same layout and wiring as the other overload, but creates each element from the atlas by
	/// sprite name.
	/// </summary>
	public static GameObject CreateSlider(string sliderName, string atlasName, string[] spriteNames, OffsetGetter newOffsetdelegate, SettingSwitcher.ChangeSettingDelegate changeDelegate)
	{
		GameObject newSlider = new GameObject(sliderName);
		SettingsSlider component = newSlider.AddComponent<SettingsSlider>();
		component.elementsCount = spriteNames.Length;
		component.offsetDelegate = newOffsetdelegate;
		component.shieldsObjects = new GameObject[spriteNames.Length];
		for (int i = 0; i < spriteNames.Length; i++)
		{
			component.shieldsObjects[i] = SpriteCreator.CreateSpriteFromAtlas("Element" + i.ToString(), atlasName, spriteNames[i], 0.85f);
			component.shieldsObjects[i].transform.parent = newSlider.transform;
			if (i <= component.elementsCount / 2)
			{
				component.shieldsObjects[i].transform.localPosition = new Vector3(0.0f + i * elementDistance - component.shieldOffset.x - component.allShieldOffset.x - component.globalOffset*elementDistance, 0.0f, -0.1f);
			}
			else if (i > component.elementsCount / 2)
			{
				component.shieldsObjects[i].transform.localPosition = new Vector3(0.0f - ((component.elementsCount - component.elementsCount/2) - 1) * elementDistance + (i - ((component.elementsCount/2)+1)) * elementDistance - component.shieldOffset.x - component.allShieldOffset.x - component.globalOffset * elementDistance, 0.0f, -0.1f);
			}
			SettingSwitcher settingSwitcher = component.shieldsObjects[i].AddComponent<SettingSwitcher>();
			settingSwitcher.Initialize(i, i, true, changeDelegate);
		}

		GameObject arrow = SpriteCreator.CreateSpriteFromAtlas(sliderName + "_LeftArrow", "Atlases/Interface2", "arrow_light.png", 1.0f);
		arrow.transform.parent = newSlider.transform;
		arrow.transform.localPosition = new Vector3(-4.2f, 0.0f, -0.1f);
		MouseInput.MakeButton(arrow, arrow.renderer.bounds.size.x, 1.5f, component.OnArrowLeft);
		((BoxCollider)arrow.collider).size = new Vector3(0.5f, 0.9f, 2.5f);

		arrow = SpriteCreator.CreateSpriteFromAtlas(sliderName + "_RightArrow", "Atlases/Interface2", "arrow_light.png", false, true);
		arrow.transform.parent = newSlider.transform;
		arrow.transform.localPosition = new Vector3(4.0f, 0.0f, -0.1f);
		MouseInput.MakeButton(arrow, arrow.renderer.bounds.size.x, 1.5f, component.OnArrowRight);
		((BoxCollider)arrow.collider).size = new Vector3(0.5f, 0.9f, 2.5f);

		MouseInput.MakeButton(newSlider, SpriteCreator.getRealSizeX(SettingsMenu.backgroundWidth), 2.0f, component.OnShieldsSelect);

		return newSlider;
	}

	public void OnArrowLeft(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonDown)
		{
			Debug.Log("allShieldOffset.x: " + allShieldOffset.x + "; startPosition.x: " + startPosition.x);
			// Raising endPosition.x by one step lowers the target by one step. Clearing
			// isMoveStarted stops Update from overwriting the point with mouse data.
			endPosition.x += SettingsSlider.elementDistance;
			isMoveStarted = false;
			isNeedContinue = true;

			RepaintShields();
		}
	}

	public void OnArrowRight(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonDown)
		{
			endPosition.x += -SettingsSlider.elementDistance;
			isMoveStarted = false;
			isNeedContinue = true;

			RepaintShields();
		}
	}

	public void OnShieldsSelect(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonDown)
		{
			// Pressing during a settle commits the partly eased offset first, so the carousel does
			// not jump back when the new drag starts.
			if(isNeedContinue)
			{
				allShieldOffset += shieldOffset;
			}
			shieldOffset = Vector2.zero;
			lastOffset = Vector2.zero;
			isMoveStarted = true;
			isNeedContinue = false;
		}
		else if (currentMouseState == MouseInput.MouseState.Moved)
		{
		}
		else if (currentMouseState == MouseInput.MouseState.ButtonUp || currentMouseState == MouseInput.MouseState.OutsideRelease)
		{
			// On release, snaps the target to a whole step: a remainder under 1.0 rounds toward
			// zero, otherwise away from zero. A drag of 2.0 becomes 1.5 and a drag of 2.8 becomes
			// 3.0; negative drags mirror this because % keeps the dividend's sign.
			if(Mathf.Abs(startPosition.x - endPosition.x) % SettingsSlider.elementDistance < 1.0f)
			{
				endPosition.x += (startPosition.x - endPosition.x) % SettingsSlider.elementDistance;
			}
			else if (startPosition.x - endPosition.x > 0.0f)
			{
				endPosition.x = endPosition.x - SettingsSlider.elementDistance + (startPosition.x - endPosition.x) % SettingsSlider.elementDistance;
			}
			else
			{
				endPosition.x = endPosition.x + SettingsSlider.elementDistance + (startPosition.x - endPosition.x) % SettingsSlider.elementDistance;
			}
			isNeedContinue = true;
			isMoveStarted = false;
		}
	}

	public void RepaintShields()
	{
		for (int i = 0; i < elementsCount; i++)
		{
			// Example with 5 elements and a combined offset of 3.0: globalOffset is -2,
			// currentOffset is 3, and element 2 lands in slot 0 at x = 0. With zero elements the
			// loop never runs, so no modulo by zero occurs.
			globalOffset = (int)((-shieldOffset.x - allShieldOffset.x) / elementDistance);
			// Adding elementsCount turns C#'s negative remainder into a valid slot: -7 % 5 is -2,
			// giving 3.
			currentOffset = (elementsCount + globalOffset % elementsCount) % elementsCount;
			if ((i + currentOffset) % elementsCount <= elementsCount / 2)
			{
				shieldsObjects[i].transform.localPosition = new Vector3(0.0f + ((i + currentOffset) % elementsCount) * elementDistance - shieldOffset.x - allShieldOffset.x - globalOffset * elementDistance, 0.0f, -0.1f);
			}
			else if ((i + currentOffset) % elementsCount > elementsCount / 2)
			{
				shieldsObjects[i].transform.localPosition = new Vector3(0.0f - ((elementsCount - elementsCount / 2) - 1) * elementDistance + (((i + currentOffset) % elementsCount) - ((elementsCount / 2) + 1)) * elementDistance - shieldOffset.x - allShieldOffset.x - globalOffset * elementDistance, 0.0f, -0.1f);
			}
			// Scale drops by 1/8 per unit from centre and alpha by 1/4, floored at 0; at x = 3,
			// scale is 0.625 and alpha 0.25.
			shieldsObjects[i].transform.localScale = new Vector3(1.0f - Mathf.Abs(shieldsObjects[i].transform.localPosition.x)/(4.0f*2.0f), 1.0f - Mathf.Abs(shieldsObjects[i].transform.localPosition.x) / (4.0f * 2.0f), 1.0f);
			if(shieldsObjects[i].transform.localPosition.x < -0.1f || shieldsObjects[i].transform.localPosition.x > 0.1f)
			{
				shieldsObjects[i].transform.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Max(1.0f - Mathf.Abs(shieldsObjects[i].transform.localPosition.x)/4, 0.0f));
			}
			else
			{
				shieldsObjects[i].transform.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
		}
	}

	/// <summary>
	/// Restores the committed offset from offsetDelegate; an index of 2 becomes 3.0. Unity runs
	/// this during AddComponent in CreateSlider, before elementsCount and the delegate are set, so
	/// that first pass draws nothing.
	/// </summary>
	void OnEnable()
	{
		if (offsetDelegate != null)
		{
			allShieldOffset.x = elementDistance * offsetDelegate.Invoke();
		}
		RepaintShields();
	}
}
