/*
 * One card in the daily reward row: it loads its icon and reward image, grays the reward when
 * asked, and gently pulses the card marked as today.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardCardComponent : MonoBehaviour {
	public Image			image_back;
	public Image			image_border;
	public Text				text_day;
	public Image			image_checked;
	public Text				text_today;
	public ImageLoader		image_icon;
	public ImageLoader		image_reward_type;
	public Text				text_reward_amount;
	public GraphicAligner	reward_aligner;
	
	//---------------------
	private bool			is_today;
	private float			angle;

	public void SetImages(string icon_name, string reward_name, bool is_gray, bool _is_today)
	{
		image_icon.imageName = icon_name;
		image_icon.assetName = icon_name;
		image_icon.ShowImage(delegate() 
		                    {
			image_icon.SetImageComponentNativeSize();
					});

		image_reward_type.imageName = reward_name;
		image_reward_type.assetName = reward_name;
		image_reward_type.ShowImage(delegate() 
		{
			// is_today is set only after the reward image loads, so the pulse starts then.
			is_today = _is_today;
			if (is_gray)
				image_reward_type.ImageComponent.material.SetFloat("_IsNeedGray", 1.0f);
			image_reward_type.SetImageComponentNativeSize();
			reward_aligner.Align();
		});
	}

	private void Update()
	{
		if (is_today)
		{
			// The angle runs at 100 degrees per second and wraps at 180, so the sine rises from 0
			// to 1 and back, making the scale breathe between 1 and 1.05 every 1.8 s.
			angle += Time.deltaTime * 100;
			if (angle > 180)
				angle -= 180;
			transform.localScale = Vector3.one * Mathf.Lerp(1.0f, 1.05f, Mathf.Sin(angle * Mathf.Deg2Rad));
		}
	}
}
