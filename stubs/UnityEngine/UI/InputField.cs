// Part of the plain stand-in for the Unity engine (UI): a text input that keeps its text and calls its listeners; no keyboard is read.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public enum ContentType
		{
			Standard,
			Autocorrected,
			IntegerNumber,
			DecimalNumber,
			Alphanumeric,
			Name,
			EmailAddress,
			Password,
			Pin,
			Custom
		}

		public class SubmitEvent : UnityEvent<string>
		{
		}

		public class OnChangeEvent : UnityEvent<string>
		{
		}

		private string m_Text = string.Empty;
		private Text m_TextComponent;
		private int m_CharacterLimit;
		private ContentType m_ContentType = ContentType.Standard;
		private SubmitEvent m_OnEndEdit = new SubmitEvent();
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		private bool m_IsFocused;

		public string text
		{
			get { return m_Text; }
			set
			{
				// contentType is not applied here; only the character limit is. Unity's setter
				// also drops characters that the content type rejects, for example letters in an
				// IntegerNumber field.
				string v = value ?? string.Empty;
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
				{
					v = v.Substring(0, m_CharacterLimit);
				}
				if (m_Text == v)
				{
					return;
				}
				m_Text = v;
				if (m_TextComponent != null)
				{
					m_TextComponent.text = v;
				}
				m_OnValueChanged.Invoke(v);
			}
		}

		public Text textComponent
		{
			get { return m_TextComponent; }
			set { m_TextComponent = value; }
		}

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set { m_CharacterLimit = value; }
		}

		public ContentType contentType
		{
			get { return m_ContentType; }
			set { m_ContentType = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public bool isFocused
		{
			get { return m_IsFocused; }
		}

		public void ActivateInputField()
		{
			if (interactable)
			{
				m_IsFocused = true;
			}
		}

		public void DeactivateInputField()
		{
			if (!m_IsFocused)
			{
				return;
			}
			m_IsFocused = false;
			m_OnEndEdit.Invoke(m_Text);
		}
	}
}
