/*
 * Animates a row of quads as a looping indicator: one quad at a time is filled while the rest are
 * clear, and the highlight moves to the next index every delayTime × 2 seconds (0.3 s as set in
 * Start) while the object stays active in the hierarchy.
 */
using UnityEngine;

public class QuadProcessBar : MonoBehaviour
{
	public static Color fillColor = Color.white;
	public static Color emptyColor = new Color(1f, 1f, 1f, 0f);

	public float quadSize = 24f;
	public UnityEngine.UI.Image[] quadsImages;

	private float delayTime = 0.15f;
	private bool isNeedStartAnimation = false;
	private int highlightedIndex = 0;	

	private void Start()
    {
		if (quadsImages.Length == 5)
        {
			for (int i = 0; i < quadsImages.Length; i++)
            {
				RectTransform tempRectTransform = quadsImages[i].rectTransform.parent as RectTransform;
				tempRectTransform.sizeDelta = new Vector2(20f, 20f);
				// With exactly five quads, their parents are placed at x = -140, -70, 0, 70 and
				// 140, centered on 0.
				tempRectTransform.anchoredPosition = new Vector2((i - 2)*70, 0f);
			}
		}			

		delayTime = 0.15f;
		StartAnimation();
	}	

	public void StartAnimation()
	{
		// The flag stops a second call from starting a parallel timer chain; the animation needs
		// more than two quads.
		if(isNeedStartAnimation == false && quadsImages != null && quadsImages.Length > 2)
		{
			isNeedStartAnimation = true;
			highlightedIndex = 0;

			for(int i = 0; i < quadsImages.Length; i++)
			{
				quadsImages[i].color = emptyColor;
			}
			quadsImages[highlightedIndex].color = fillColor;

			RecursiveAnimation();
		}		
	}

	public void RecursiveAnimation()
	{
		Timer.Add(delayTime * 2f, ()=>{
			if(quadsImages[highlightedIndex] != null)
			{
				quadsImages[highlightedIndex].color = emptyColor;

				highlightedIndex ++;
				if(highlightedIndex >= quadsImages.Length)
				{
					highlightedIndex = 0;
				}

				quadsImages[highlightedIndex].color = fillColor;
				
					// Clearing the flag once the object is inactive lets a later StartAnimation
					// restart the loop.
					if(isNeedStartAnimation == true && gameObject.activeInHierarchy)
						RecursiveAnimation();
					else
						isNeedStartAnimation = false;
			}
		});
	}
}
