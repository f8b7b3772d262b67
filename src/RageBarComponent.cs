/*
 * Shows a rage meter as a row of cells that fill from left to right. CreateCells rebuilds the
 * cells and sets maxRageCount to 10 per cell. SetRageValue clamps a new value and uses a
 * 0.25-second Timer to interpolate currentRageCount from the previous target to the new one,
 * calling UpdateRage on each tick to set the horizontal fill scale of every cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class RageBarComponent : MonoBehaviour 
{
	public int cellCount = 12;
	public float sizeMultiplier = 1f;
	public float maxRageCount = 120f;

	public float currentRageCount = 0f;

	public GameObject[] cellObjects;
	public RectTransform[] cellTransforms;

	float lastRageCount;
	float playerRageCount;
	int rageAnimationId;


	public void CreateCells()
	{	
		DeleteCells();

		cellObjects = new GameObject[cellCount];
		cellTransforms = new RectTransform[cellCount];

		maxRageCount = cellCount * 10;

		for(int i = 0; i < cellCount; i++)
		{
			cellObjects[i] = CreateCell();
			RectTransform oneCellTransform = (RectTransform)cellObjects[i].transform;
			oneCellTransform.SetParent(this.transform, false);
			// Cells are 20 × sizeMultiplier wide and placed 23 × sizeMultiplier apart, which
			// leaves a gap of 3 × sizeMultiplier between them.
			oneCellTransform.anchoredPosition = new Vector2(0f + 23f * sizeMultiplier * i, 0f);

			// The array starts with the cell's own transform, so index 1 is its Background child,
			// which is the part UpdateRage scales.
			RectTransform[] childTransform = cellObjects[i].GetComponentsInChildren<RectTransform>();
			cellTransforms[i] = childTransform[1];
		}
	}

	private GameObject CreateCell()
	{
		GameObject	_mainCellGO = new GameObject("RageCell");
		RectTransform cellTransform = _mainCellGO.AddComponent<RectTransform>();
		cellTransform.sizeDelta = new Vector2(20f, 35f) * sizeMultiplier;

		// CELL BACKGROUND
		var backgroundGO = new GameObject("Background");
		var rectTransform = backgroundGO.AddComponent<RectTransform>();
		rectTransform.SetParent(_mainCellGO.transform, false);

		// The left pivot makes x scaling shrink toward the left edge; a sizeDelta of -8 with an
		// anchoredPosition of 4 insets the rect 4 units on every side.
		rectTransform.pivot = new Vector2(0f, 0.5f);
		rectTransform.anchorMin = new Vector2(0f, 0f);
		rectTransform.anchorMax = new Vector2(1f, 1f);

		rectTransform.sizeDelta = new Vector2(-8f, -8f);
		rectTransform.anchoredPosition = new Vector2(4f, 0f);

		Image rageCellBackground = backgroundGO.AddComponent<Image>();
		rageCellBackground.color = new Color((float)165/(float)255, (float)0/(float)255, (float)190/(float)255);

		// CELL BORDERS
		var borderGO = new GameObject("Border");
		rectTransform = borderGO.AddComponent<RectTransform>();
		rectTransform.SetParent(_mainCellGO.transform, false);

		rectTransform.anchorMin = new Vector2(0f, 0f);
		rectTransform.anchorMax = new Vector2(1f, 1f);
		rectTransform.sizeDelta = new Vector2(0f, 0f);
		rectTransform.anchoredPosition = new Vector2(0f, 0f);
		Image rageCellBorderImage = borderGO.AddComponent<Image>();
		rageCellBorderImage.sprite = Resources.Load<Sprite>("Images/bg/button_border_thin");
		rageCellBorderImage.fillCenter = false;
		rageCellBorderImage.type = UnityEngine.UI.Image.Type.Sliced;

		return _mainCellGO;
	}

	public void DeleteCells()
	{
		if(cellObjects != null)
		{
			for(int i = 0; i < cellObjects.Length; i++)
			{		
				// DestroyImmediate removes the old cells at once, before CreateCells builds new
				// ones in the same frame.
				DestroyImmediate(cellObjects[i]);
			}
		}
	}

	public void UpdateRage()
	{
		if(cellTransforms != null && cellTransforms.Length > 0)		
		{	
			float partValue = maxRageCount / (float)cellCount;

			for(int i = 0; i < cellCount; i++)
			{
				// Each cell shows its share of currentRageCount, clamped to 0–1. With 10 per cell
				// and 35 rage, cells 0–2 are full, cell 3 is half full and the rest are empty.
				float tempScale = Mathf.Max(Mathf.Min((currentRageCount - (partValue*i))/partValue , 1f), 0f);
				cellTransforms[i].localScale = new Vector3(tempScale, 1f, 1f);
			}	
		}
	}

	public void SetRageValue(float newRageValue)
	{
		newRageValue = Mathf.Max(Mathf.Min(newRageValue, maxRageCount), 0f);
		lastRageCount = playerRageCount;
		playerRageCount = newRageValue;

		// Each call increments rageAnimationId, so ticks from older timers return early and only
		// the newest animation writes currentRageCount.
		int animationId = ++rageAnimationId;
		Timer.Add (0.25f, animationTime =>{
			if(animationId != rageAnimationId)
				return;
			currentRageCount = Mathf.Lerp(lastRageCount, playerRageCount, animationTime);
			UpdateRage();
		}, null);		
	}
}
