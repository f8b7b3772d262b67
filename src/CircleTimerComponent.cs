/*
 * Displays a countdown as mm:ss and as four quarter-circle fills, and swings its label for 2.5 s
 * after each ResetSwingTimer.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleTimerComponent : BaseComponent {

	private const float		tm0_swing_delay = 2.5f;
	private const float		high_angle = 65;

	public Image[]			white_circle;
	public Text				timer_text;
	public Button			timer_button;
	public int				max_time = 1;
	private int				last_seconds;
	public RectTransform	tr_label;
	private float			tm_swing = 0;

	/// <summary>
	/// Repeated or negative values change no display. The ratio to max_time is split into quarters,
	/// with white_circle[3 - i] showing quarter i. E.g. max_time 60 and 45 s give 0.75: quarters 0
	/// to 2 are full and quarter 3 is hidden.
	/// </summary>
	public void SetSeconds(int new_seconds)
	{
		if (last_seconds != new_seconds)
		{
			last_seconds = new_seconds;
			
			if (last_seconds >= 0)
			{
				int mins = last_seconds / 60;
				int secs = last_seconds % 60;
				timer_text.text = mins.ToString("00") + ":" + secs.ToString("00");
				float last_seconds_f_diff = ((float) last_seconds / max_time);
				for(int i = 0; i < 4; i++)
				{
					float thold = i * 0.25f;
					if (last_seconds_f_diff > thold)
					{
						white_circle[3-i].gameObject.SetActive(true);
						white_circle[3-i].fillAmount = Mathf.Clamp01((last_seconds_f_diff - thold) / 0.25f);
					}
					else
					{
						white_circle[3-i].gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	public void ResetSwingTimer()
	{
		tm_swing = 0;
		// Calling Update right away applies the first swing angle without waiting a frame.
		Update();
	}
	
	
	void Update()
	{
		if (tr_label != null && tm_swing < tm0_swing_delay)
		{
			tm_swing += Time.deltaTime;
			// part falls from 1 to 0; the cosine gives two full swings while the amplitude 65 *
			// part * part fades to zero.
			float part = Mathf.Clamp01(1 - tm_swing / tm0_swing_delay);
			float f = Mathf.Cos(part * 4 * Mathf.PI);
			tr_label.localEulerAngles = new Vector3(0, 0, f*high_angle * part * part);
		}
	}
}
