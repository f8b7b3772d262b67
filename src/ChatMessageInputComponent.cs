/*
 * Manages the chat input bar: it caps message length, shows or enables the send button and field
 * together, and places the panel above or below the message list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ChatMessageInputComponent : BaseComponent {

	public RectTransform	panelRect;
	public Button			buttonSend;
	public InputField		inputMessage;
	public Text				text_nochats;

	public int				max_text_lenght = 200;

	void Awake()
	{
		inputMessage.onValueChanged.AddListener(
			(val)=> {
				// Assigning the cut text raises onValueChanged again with a value of exactly
				// max_text_lenght, which passes this check.
				if (val.Length > max_text_lenght)
				{
					inputMessage.text = inputMessage.text.Substring(0, max_text_lenght);
					return;
				}
			});
	}

	public void ShowControls(bool is_show)
	{
		buttonSend.gameObject.SetActive(is_show);
		inputMessage.gameObject.SetActive(is_show);
	}
	
	public void EnableControls(bool is_enable)
	{
		buttonSend.interactable	= is_enable;
		inputMessage.interactable= is_enable;
	}

	public void SetPositionRelativeToChatMessages(bool isMessagesOnTop)
	{
		RectTransform panel = transform as RectTransform;
		// On top, anchorMax (1,1) stretches the panel to the top; otherwise anchorMax (1,0) keeps
		// it as an 80-unit-high strip at y 40.
		if (isMessagesOnTop)
		{
			panel.anchorMax = Vector2.one;
			panel.anchoredPosition = new Vector2(60, -187.5f);
			panel.sizeDelta = new Vector2(-160, -225);
		}
		else
		{
			panel.anchorMax = Vector2.right;
			panel.anchoredPosition = new Vector2(60, 40);
			panel.sizeDelta = new Vector2(-160, 80);
		}
	}

	public void MakePrivate(bool is_private)
	{
		// Only applies in the messages-on-top layout. The private position sits 70 units higher
		// than the public one, and each is offset by half the panel size.
		if (ChatManager.IsLastMessagesOnTop())
		{
			RectTransform panel = transform as RectTransform;
			if (is_private)
				panel.anchoredPosition = new Vector2(140 + panel.sizeDelta.x * 0.5f, -220 - panel.sizeDelta.y * 0.5f);
			else
				panel.anchoredPosition = new Vector2(140 + panel.sizeDelta.x * 0.5f, -290 - panel.sizeDelta.y * 0.5f);
		}
	}
}
