/*
 * Loading screen made of a logo and a set of quads that grow in and shrink out. ShowAnimation and
 * HideAnimation turn a progress value into the logo's alpha and scale and each quad's scale, and
 * StartShowing and OnStartHiding drive them through Timer over 0.8 and 0.6 seconds. The static
 * tables are indexed by quad: startTime staggers each quad, and SetSizes and SetPositions lay the
 * quads out scaled by multiplier.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoadingLayer : BaseLayer
{
	public RectTransform[] quadTransforms;
	public Image[]         quadImages;
	public Image           logoImage;
	public QuadProcessBar  processBar;
	public float           multiplier = 1.0f;
	/// <summary>
	/// Each of the three tables has 14 entries, so quadTransforms must not hold more than 14 items.
	/// </summary>
	public static readonly Vector2[] rectSize = new Vector2[]
	{
		new Vector2(9.6f, 6.8f),
		new Vector2(4.2f, 4.2f),
		new Vector2(5.0f, 3.4f),
		
		new Vector2(6.0f, 6.0f),
		new Vector2(7.0f, 6.0f),
		new Vector2(7.0f, 6.0f),
		new Vector2(10f, 6f),
		
		new Vector2(6.0f, 8.0f),
		new Vector2(6.0f, 4.0f),
		new Vector2(4.0f, 4.0f),
		new Vector2(5.0f, 5.0f),
		new Vector2(6.0f, 4.0f),
		new Vector2(3.8f, 4.0f),
		new Vector2(3.8f, 4.0f)
	};
	
	/// <summary>
	/// Only x and y are used by SetPositions; the z values are not read in this class.
	/// </summary>
	public static readonly Vector3[] rectPosition = new Vector3[]
	{
		new Vector3(0, 0.4f, -72), //logo
		new Vector3(5.1f, 2.1f, -72.5f),
		new Vector3(8.0f, 0.5f, -73.5f),
		new Vector3(6.5f, -5.2f, -72.5f),
		
		new Vector3(6.3f, -2.2f, -72.0f),
		new Vector3(10, -3.5f, -73.0f),
		new Vector3(1, -6.0f, -71.0f),
		
		new Vector3(8.0f, 5.0f, -72.0f),
		new Vector3(2.0f, 5.0f, -71.5f),
		new Vector3(-2.4f, 5.2f, -73.0f),
		new Vector3(-6.5f, 3.2f, -73.5f),
		new Vector3(-6.2f, 0.0f, -71.5f),
		new Vector3(-5.0f, -3.9f, -71.3f),
		new Vector3(-8.0f, -3.9f, -71.1f)
};
	
	/// <summary>
	/// Each delay is compared with three times the progress in ShowAnimation and twice the progress
	/// in HideAnimation.
	/// </summary>
	private static float[] startTime = new float[]
	{
		0,0.8f,
		0.2f,0.5f,0.9f,
		0.4f,0.1f,0.2f,0.7f,
		0.4f,0.3f,0.1f,
		0.4f,0.5f
	};
	
	protected override void Init()
	{
		depth_level = 100;
	}
	
	protected override void OnShow()
	{
		HandleBackAction ();
		
		processBar.gameObject.SetActive(false);
		processBar.gameObject.SetActive(false);
		// Progress 0 leaves the logo transparent at scale 0.9 and every quad at zero scale.
		ShowAnimation(0f);
		
		SetColors();
	}

	public override bool OnBackActionApply()
	{
		return true;
	}

	public void StartShowing(System.Action onFinishShowing)
	{
		// The progress bar appears only when the show timer's completion callback runs.
		Timer.Add(0.8f, ShowAnimation, delegate() {
			processBar.gameObject.SetActive(true);

			if (onFinishShowing != null) {
				onFinishShowing();
			}
		});
	}
	
	protected override void OnStartHiding(System.Action onFinishHiding)
	{
		processBar.gameObject.SetActive(false);
		
		Timer.Add(0.6f, HideAnimation, delegate() {
			if (onFinishHiding != null)
			{
				onFinishHiding();
			}
		});
	}
	
	public void ShowAnimation(float animationTime)
	{
		// Progress is sped up by 1.1 and capped at 1, so the animation ends at about 0.91 of the
		// timer.
		animationTime = Mathf.Min (1f, animationTime * 1.1f);
		
		// The logo starts fading in at scaled progress 0.75 and is opaque at 1; for example, input
		// 0.8 becomes 0.88, which gives alpha 0.52. Its scale rises from 0.9 to 1.0 over the same
		// stretch.
		logoImage.color = new Color(1f,1f,1f,Mathf.Lerp(0f,1f,Mathf.Max(0f,Mathf.Min(1f,-3f + animationTime * 4f))));
		logoImage.rectTransform.localScale = Vector3.one * (0.9f + Mathf.Lerp(0f,1f,Mathf.Max(0f,Mathf.Min(1f,(-3f + animationTime * 4f)) * 0.1f)));
		
		for(int i = 0; i < quadTransforms.Length; i++)
		{
			// A quad with delay 0.8 grows between scaled progress 0.27 and 0.6, and squaring the
			// value eases the start.
			float timerTime = Mathf.Max(0f,Mathf.Min(1f,-startTime[i] + animationTime * 3f));
			quadTransforms[i].localScale = new Vector3(1f,1f,1f) * Mathf.Lerp(0f,1f,timerTime * timerTime);
		}
	}
	
	public void HideAnimation(float animationTime)
	{
		// The logo fades out within the first third of the hide progress.
		logoImage.color = new Color(1f,1f,1f,Mathf.Lerp(1f,0f,Mathf.Max(0f,Mathf.Min(1f, 0f + animationTime * 3f))));

		for(int i = 0; i < quadTransforms.Length; i++)
		{
			// The delay is inverted here, so quads that appeared late shrink first: delay 0.8
			// shrinks over progress 0.1 to 0.6, and delay 0 over 0.5 to 1.
			float timerTime = Mathf.Max(0f,Mathf.Min(1f,-(1f - startTime[i]) + animationTime * 2f));
			quadTransforms[i].localScale = new Vector3(1f,1f,1f) * Mathf.Lerp(1f,0f,timerTime * timerTime);
		}
	}
	
	
	public void SetColors()
	{
		for(int i = 0; i < quadImages.Length; i++)
		{
			quadImages[i].color = Color.black;
		}
	}
	
	public void SetSizes()
	{
		for(int i = 0; i < quadTransforms.Length; i++)
		{
			quadTransforms[i].sizeDelta = rectSize[i] * multiplier;
		}
	}
	
	public void SetPositions()
	{
		for(int i = 0; i < quadTransforms.Length; i++)
		{
			quadTransforms[i].anchoredPosition = new Vector2(rectPosition[i].x, rectPosition[i].y) * multiplier;
		}
	}
}
