/*
 * Sets a RawImage's uvRect to a window centered on the texture, scaled by size and by an aspect
 * ratio, then moved by the offsets.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageUV : MonoBehaviour {

	public float size = 0;
	public float xOffset = 0;
	public float yOffset = 0;
	public float baseAspect = 1.7777f; //При расчётах будем обращать внимание на то, что в жизни может быть не 16 на 9, а 16,2 на 9,1 или что-то подобное 
	public bool isNeedUseBaseAspect = false;

	private RawImage controlledImage = null;
	private Rect originalUV;

	private ImageLoader imageLoader = null;

	public void GetImageSize()
    {
		if (imageLoader == null)
        {
			imageLoader = GetComponent<ImageLoader>();
		}

		// Runs when no ImageLoader is attached, or once the attached loader has loaded.
		if ((imageLoader != null && imageLoader.isLoaded) || imageLoader == null)
		{
			if(controlledImage == null)
	        {
	            controlledImage = GetComponent<RawImage>();
	            // originalUV is captured only when controlledImage is first fetched;
	            // ClearOriginalUV forces a recapture on the next call.
	            originalUV = controlledImage.uvRect;
	        }
	        
			float rectAspect = controlledImage.rectTransform.rect.width / controlledImage.rectTransform.rect.height;

			if(isNeedUseBaseAspect)
			{
				rectAspect = (float)Screen.width / (float)Screen.height / baseAspect;
				controlledImage.uvRect = new Rect (originalUV.x + ((1 - size * rectAspect) * originalUV.width / 2 + xOffset), 
					originalUV.y + ((1 - size) * originalUV.height / 2 + yOffset), size * rectAspect * originalUV.width, size * originalUV.height);
			} else
			{

				// Example: a 200x100 rect gives aspect 2, so size 0.5 gives width 1.0 and height
				// 0.5, at x = 0 + xOffset and y = 0.25 + yOffset.
				controlledImage.uvRect = new Rect ((1 - size * rectAspect) / 2 + xOffset, (1 - size) / 2 + yOffset, size * rectAspect, size);
			}
        }
    }

    public void ClearOriginalUV()
    {
        controlledImage = null;
    }

	public void UpdateRawUV()
	{
		float screenAspect = (float)Screen.width / (float)Screen.height;
		// Mathf.Lerp clamps t to 0..1, so xOffset stays within 0.2..0.32; a 1.6 aspect gives t ≈
		// 0.6 and xOffset ≈ 0.272.
		float t = (screenAspect - 1.3333f) / (1.7777f - 1.3333f);
		xOffset = Mathf.Lerp(0.2f, 0.32f, t);
		GetImageSize();
	}
}
