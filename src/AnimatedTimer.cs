/*
 * Shows a countdown pulled from a delegate each frame and turns an hourglass image on a fixed
 * 1.5-second loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedTimer : MonoBehaviour
{
	public Text text_timer;
	public Image image_timer;
	public GraphicAligner aligner;
	public GetTimeDelegate time_getter;
	private int current_time = -1;
	private float tm_anim;
	private float tm0_anim = 1.5f;

	private void Update()
	{
		if (time_getter != null)
		{
			int seconds = time_getter();
			// The text is rebuilt and re-aligned only when the second value changes.
			if (current_time != seconds)
			{
				current_time = seconds;
				text_timer.text = EquipmentMenu.ConvertSecondsToText(current_time);
				if (aligner != null)
				{
					aligner.Align();
				}
			}
		}
		if (image_timer != null)
		{
			tm_anim += Time.deltaTime;
			if (tm_anim >= tm0_anim)
			{
				tm_anim -= tm0_anim;
			}
			// The ratio equals the elapsed cycle time. Up to 0.5 s the image turns to 180°, then
			// it holds there until 1 s, then it sits at 360° (upright) until the cycle wraps.
			float rotationFraction = tm_anim / tm0_anim * 1.5f;
			if (rotationFraction > 1f)
			{
				rotationFraction = 1f;
			}
			else if (rotationFraction > 0.5f)
			{
				rotationFraction = 0.5f;
			}
			image_timer.rectTransform.localEulerAngles = new Vector3(0f, 0f, (0f - rotationFraction) * 360f);
		}
	}

	public delegate int GetTimeDelegate();
}
