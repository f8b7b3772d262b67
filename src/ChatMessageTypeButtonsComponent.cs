/*
 * Switches the chat message type between normal and premium by showing the border of the chosen
 * button, and gives the five labels one font size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessageTypeButtonsComponent : BaseComponent
{
	public Image			img_normal_border;
	public Image			img_premium_border;
	public Button			buttonNormal;
	public Button			buttonPremium;
	public GameObject		moderator_mode;
	public Toggle			moderator_mode_Toggle;
	public Text				text_normal;
	public Text 			text_premium;
	public Text 			text_normal_count;
	public Text 			text_premium_count;
	public Text 			moderator_mode_label;

	/// <summary>
	/// All labels use the same aspect-based size, so the two buttons and the moderator label match.
	/// </summary>
	public override void Resize()
	{
		text_normal.fontSize	= DynamicFont.GetFontSizeByAspect(32, 35);
		text_normal_count.fontSize= DynamicFont.GetFontSizeByAspect(32, 35);
		text_premium.fontSize	= DynamicFont.GetFontSizeByAspect(32, 35);
		text_premium_count.fontSize= DynamicFont.GetFontSizeByAspect(32, 35);
		moderator_mode_label.fontSize = DynamicFont.GetFontSizeByAspect(32, 35);
	}

	public void OnButtonNormal()
	{
		SetShadows(0);
	}

	public void OnButtonPremium()
	{
		SetShadows(1);
	}

	/// <summary>
	/// Id 0 shows the normal border and 1 the premium one; any other id hides both.
	/// </summary>
	public void SetShadows(int _id)
	{
		img_normal_border.gameObject.SetActive(_id == 0);
		img_premium_border.gameObject.SetActive(_id == 1);
	}
}
