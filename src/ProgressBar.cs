/*
 * Builds and drives a horizontal UI progress bar. CreateBar creates the child graphics and assigns
 * coloredTiledTransform, which SetProgressValue needs before it changes anything. SetProgressValue
 * narrows the fill and hover layers from the right to match a fraction of the width and, on
 * Download, Quest and Glory bars, moves an optional effector. SetProgressValueWithAnimation feeds
 * interpolated values into SetProgressValue from a timer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour 
{
	public enum ProgressBarType
    {
		Download = 0,
		Quest,
		Battle,
		Glory
	}

	/// <summary>
	/// On Battle bars SetProgressValue never moves or shows the effector; the other three types do.
	/// </summary>
	public ProgressBarType progressBarType = ProgressBarType.Download;

	public float currentProgressValue = 0f;
	public RectTransform parentTransform;
	public RectTransform coloredTiledTransform;
	public RectTransform hoverTiledTransform;
	public Text barTextComponent;
	public RectTransform effector_transform;

	/// <summary>
	/// Progress value from the previous SetProgressValue call; the effector is placed here, one
	/// step behind the fill, and 0 is read as not yet set.
	/// </summary>
	private float tempProgressValue = 0f;
	public float backgroundAlpha = 0.7f;

	/// <summary>
	/// Children are added in draw order (background, fill, hover, border, text), so each later one
	/// renders over the earlier ones; the fill math reads this object's RectTransform width.
	/// </summary>
	public void CreateBar(float width= 200f, float height = 38f)
	{
		parentTransform = this.gameObject.GetComponent<RectTransform>();
		parentTransform.sizeDelta = new Vector2(width, height);

		//GRAY BACKGROUND

		var grayBackgroundGO = new GameObject("GrayBackground");
		var image2 = grayBackgroundGO.AddComponent<UnityEngine.UI.Image>();
		image2.sprite = Resources.Load<Sprite>("Images/bg/button_border_thin");
		image2.color = new Color(0f, 0f, 0f, backgroundAlpha);
		SetStretchedProperties(grayBackgroundGO.GetComponent<RectTransform>());		
		grayBackgroundGO.transform.SetParent(this.gameObject.transform, false);


		//GREEN PART

		var iamgePartGO = new GameObject("TiledColoredPart");
		var imageComponent3 = iamgePartGO.AddComponent<UnityEngine.UI.Image>();
		imageComponent3.color = new Color(0f, 1f, 0f);

		coloredTiledTransform = iamgePartGO.GetComponent<RectTransform>();
		coloredTiledTransform.anchorMin = new Vector2(0f, 0f);
		coloredTiledTransform.anchorMax = new Vector2(1f, 1f);
		coloredTiledTransform.sizeDelta = new Vector2(0f, 0f);
		// Stretched anchors with a left pivot: a negative sizeDelta.x trims the right side, so the
		// fill grows from the left edge.
		coloredTiledTransform.pivot = new Vector2(0f, 0.5f);

		coloredTiledTransform.SetParent(this.gameObject.transform, false);


		//WHITE PART
		var iamgePart2GO = new GameObject("TiledHoverPart");
		var imageComponent4 = iamgePart2GO.AddComponent<UnityEngine.UI.Image>();
		imageComponent4.sprite = Resources.Load<Sprite>("Interface/Textures/UI/progress_bar_gradient_1");

		hoverTiledTransform = iamgePart2GO.GetComponent<RectTransform>();
		hoverTiledTransform.anchorMin = new Vector2(0f, 0f);
		hoverTiledTransform.anchorMax = new Vector2(1f, 1f);
		// A height of -6 with a centered pivot insets the hover layer 3 units at the top and 3 at
		// the bottom.
		hoverTiledTransform.sizeDelta = new Vector2(0f, -6f);
		hoverTiledTransform.pivot = new Vector2(0f, 0.5f);

		hoverTiledTransform.SetParent(this.gameObject.transform, false);
		//BORDER

		var imagePart3GO = new GameObject("Border");
		var imageComponent = imagePart3GO.AddComponent<UnityEngine.UI.Image>();
		imageComponent.sprite = Resources.Load<Sprite>("Images/bg/button_border_thin");
		imageComponent.type = UnityEngine.UI.Image.Type.Sliced;
		// Sliced without fillCenter draws only the border frame, so the layers below stay visible.
		imageComponent.fillCenter = false;
		SetStretchedProperties(imagePart3GO.GetComponent<RectTransform>());		
		imagePart3GO.transform.SetParent(this.gameObject.transform, false);


		//TEXT

		var textGO = new GameObject("TextObject");
		barTextComponent = textGO.AddComponent<Text>();
		barTextComponent.text = "0%";
		barTextComponent.alignment = TextAnchor.MiddleCenter;
		barTextComponent.font = Resources.Load<Font>("Fonts/NotoSans-Regular");
		barTextComponent.color = Color.white;
		barTextComponent.fontSize = 25;
		SetStretchedProperties(textGO.GetComponent<RectTransform>());		
		textGO.transform.SetParent(this.gameObject.transform, false);

		currentProgressValue = 0f;
		SetProgressValue(currentProgressValue);
	}

	private void SetStretchedProperties(RectTransform rectTransform)
	{
		rectTransform.anchorMax = new Vector2(1f, 1f);
		rectTransform.anchorMin = new Vector2(0f, 0f);
		rectTransform.sizeDelta = new Vector2(0f, 0f);
	}

	/// <summary>
	/// Changes nothing unless firing_order is true. Fades the _TintColor alpha of the effector's
	/// first three visual effects in steps of 0.1 within one call: hiding steps down to 0 or below
	/// and then deactivates the effector, and showing activates it and steps up to at least 0.5. It
	/// edits sharedMaterial, so every renderer using those materials changes.
	/// </summary>
	private void SmoothShowHideEffect(bool visibility, bool firing_order)
	{
		float tempAlpha = 0.5f; 
		float temp = 0f;

			float val = 0.1f;

			Effector effector_component = effector_transform.GetComponent<Effector>();
			Renderer mainEffect_renderer = effector_component.visual_effects[0];
			Renderer effect2_renderer = effector_component.visual_effects[1];
			SpriteRenderer spriteRenderer = effector_component.visual_effects[2] as SpriteRenderer;

			if(effector_transform != null && firing_order == true)
			{
				temp = mainEffect_renderer.sharedMaterial.GetColor("_TintColor").a;

				//hide
				if(visibility == false && mainEffect_renderer != null && effect2_renderer != null && spriteRenderer != null)
				{						
					while(temp > 0)
					{
						temp = mainEffect_renderer.sharedMaterial.GetColor("_TintColor").a - val;
						Color newColor = new Color(0.5f, 0.5f, 0.5f, temp);
						mainEffect_renderer.sharedMaterial.SetColor("_TintColor",  newColor);
						effect2_renderer.sharedMaterial.SetColor("_TintColor", newColor);
						spriteRenderer.sharedMaterial.SetColor("_TintColor", newColor);
					}

					effector_transform.gameObject.SetActive(false);
				}
				else if(visibility == true && mainEffect_renderer != null && effect2_renderer != null && spriteRenderer != null)
				{
					effector_transform.gameObject.SetActive(true);
					mainEffect_renderer.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0));
					effect2_renderer.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0));
					temp = 0;
					while(temp < tempAlpha)
					{
						temp = mainEffect_renderer.sharedMaterial.GetColor("_TintColor").a + val;
						Color newColor = new Color(0.5f, 0.5f, 0.5f, temp);
						mainEffect_renderer.sharedMaterial.SetColor("_TintColor",  newColor);
						effect2_renderer.sharedMaterial.SetColor("_TintColor", newColor);
						spriteRenderer.sharedMaterial.SetColor("_TintColor", newColor);
					}
				}
			}	
	}

	/// <summary>
	/// With a width of 200 and progressValue 0.25, both layers get sizeDelta.x = -(200 × 0.75) =
	/// -150, which leaves 50 units filled. currentValue and newValue only steer the effector. When
	/// they differ, or on a Download bar, it is shown at the previous value's x. When they are
	/// equal on a Quest or Glory bar it is hidden, and this includes a plain call with the default
	/// values of 0.
	/// </summary>
	public void SetProgressValue(float progressValue, string barText = "", float currentValue = 0f, float newValue = 0f)
	{
		if(coloredTiledTransform != null)
		{
			currentProgressValue = progressValue;
			float localPositionX = parentTransform.sizeDelta.x;
			coloredTiledTransform.sizeDelta = new Vector2(-(localPositionX * (1f - currentProgressValue)), 0f);
			hoverTiledTransform.sizeDelta = new Vector2(-(localPositionX * (1f - currentProgressValue)), hoverTiledTransform.sizeDelta.y);

			if( effector_transform != null)
			{
				if(progressBarType == ProgressBarType.Download || progressBarType == ProgressBarType.Quest || progressBarType == ProgressBarType.Glory)
				{	

					// Set start value first time function called
					if(tempProgressValue == 0f)
					{
						tempProgressValue = progressValue;
					}

					if(newValue != currentValue || progressBarType == ProgressBarType.Download)
					{
						if(effector_transform.gameObject.activeSelf == false)
						{
							effector_transform.gameObject.SetActive(true);
						}

						effector_transform.anchoredPosition = new Vector2(localPositionX * tempProgressValue, 0f);
					}
					else if(newValue == currentValue && progressBarType != ProgressBarType.Download)
					{
						effector_transform.gameObject.SetActive(false);
					}
					tempProgressValue = currentProgressValue;
				}
			}

			// An empty barText leaves the existing text in place; barText must not be null,
			// because its Length is read.
			if(barText.Length > 0)
			{
				SetBarText(barText);
			}
		}
	}

	/// <summary>
	/// Sets the text at once, takes the current value as the start, and lets Timer interpolate
	/// toward progressValue, passing callBack on. Each tick sends the interpolated value as
	/// currentValue and endVal as newValue, so Quest and Glory bars keep the effector visible until
	/// endVal is reached. For example, a start of 0.2, an end of 0.6 and a tick of 0.5 give 0.4.
	/// </summary>
	public void SetProgressValueWithAnimation(float progressValue, float maxAnimationTime, string barText = "", System.Action callBack = null)
	{	
		if(barText.Length > 0)
		{
			SetBarText(barText);
		}

		float startVal = currentProgressValue;
		float endVal = progressValue;
		Timer.Add(maxAnimationTime, animationTime=>{			
			float tempProgressValue = Mathf.Lerp(startVal, endVal, animationTime);
			// Unity reports a destroyed component as null, so ticks that arrive after this bar is
			// destroyed are skipped.
			if(this != null)
				SetProgressValue(tempProgressValue, string.Empty, tempProgressValue, endVal);
		}, callBack);
	}

	public void SetBarText(string barText)
	{
		if(barTextComponent != null)
		{
			barTextComponent.text = barText;
		}
	}

	/// <summary>
	/// The per-frame loop runs only when startVal equals endVal; in every case the coroutine then
	/// deactivates the effector, applies endVal and invokes callBack if one is given.
	/// </summary>
	IEnumerator AnimateProgressValue(float startVal, float endVal, float animationTime, System.Action callBack)
    {
        float timer = 0f;
		Debug.Log ("startVal " + startVal + " endVal " + endVal);
		if(startVal == endVal)
		{
			while (timer < animationTime)
	        {
	            float tempProgressValue = Mathf.Lerp(startVal, endVal, timer / animationTime);
	            SetProgressValue(tempProgressValue, string.Empty, tempProgressValue, endVal);
	            yield return new WaitForEndOfFrame();
	            timer += Time.deltaTime;
	        }
		}

		effector_transform.gameObject.SetActive(false);
        SetProgressValue(endVal);        
        if (callBack != null)
        {
            callBack();
        }
    }	
}
