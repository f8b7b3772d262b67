// Part of the plain stand-in for the Unity engine (UI): selectable controls (Selectable, Button, Toggle) that keep their state and call their listeners.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }

		public Color highlightedColor { get; set; }

		public Color pressedColor { get; set; }

		public Color disabledColor { get; set; }

		public float colorMultiplier { get; set; }

		public float fadeDuration { get; set; }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.normalColor = new Color(1f, 1f, 1f, 1f);
				c.highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
				c.pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f);
				c.disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
				c.colorMultiplier = 1f;
				c.fadeDuration = 0.1f;
				return c;
			}
		}
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }

		public Sprite pressedSprite { get; set; }

		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation
		}

		protected enum SelectionState
		{
			Normal,
			Highlighted,
			Pressed,
			Disabled
		}

		private Transition m_Transition = Transition.ColorTint;
		private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		private SpriteState m_SpriteState;
		private bool m_Interactable = true;
		private Graphic m_TargetGraphic;

		public Transition transition
		{
			get { return m_Transition; }
			set { m_Transition = value; }
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		public SpriteState spriteState
		{
			get { return m_SpriteState; }
			set { m_SpriteState = value; }
		}

		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
				{
					return;
				}
				m_Interactable = value;
				DoStateTransition(currentSelectionState, false);
			}
		}

		/// <summary>
		/// The state here is only ever Normal or Disabled. Unity also tracks pointer and selection
		/// to give Highlighted and Pressed.
		/// </summary>
		protected SelectionState currentSelectionState
		{
			get { return m_Interactable ? SelectionState.Normal : SelectionState.Disabled; }
		}

		protected override void Awake()
		{
			if (m_TargetGraphic == null)
			{
				m_TargetGraphic = GetComponent<Graphic>();
			}
		}

		public virtual void Select()
		{
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
		}

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			Color tintColor;
			Sprite transitionSprite;
			switch (state)
			{
			case SelectionState.Highlighted:
				tintColor = m_Colors.highlightedColor;
				transitionSprite = m_SpriteState.highlightedSprite;
				break;
			case SelectionState.Pressed:
				tintColor = m_Colors.pressedColor;
				transitionSprite = m_SpriteState.pressedSprite;
				break;
			case SelectionState.Disabled:
				tintColor = m_Colors.disabledColor;
				transitionSprite = m_SpriteState.disabledSprite;
				break;
			default:
				tintColor = m_Colors.normalColor;
				transitionSprite = null;
				break;
			}

			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			// The Animation transition does nothing here. Unity sets the state's trigger on the
			// object's Animator.
			switch (m_Transition)
			{
			case Transition.ColorTint:
				if (m_TargetGraphic != null)
				{
					m_TargetGraphic.CrossFadeColor(tintColor * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
				}
				break;
			case Transition.SpriteSwap:
				if (image != null)
				{
					image.overrideSprite = transitionSprite;
				}
				break;
			}
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (!isActiveAndEnabled || !interactable)
			{
				return;
			}
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		private ToggleGroup m_Group;
		private bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null)
				{
					m_Group.UnregisterToggle(this);
				}
				m_Group = value;
				if (m_Group != null)
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn)
					{
						m_Group.NotifyToggleOn(this);
					}
				}
			}
		}

		/// <summary>
		/// Switching a grouped toggle off is always allowed here, and clicks never flip a Toggle.
		/// Unity refuses to switch off the last active toggle of a group whose allowSwitchOff is
		/// false.
		/// </summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
				{
					return;
				}
				m_IsOn = value;
				if (value && m_Group != null)
				{
					m_Group.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		private readonly List<Toggle> m_Toggles = new List<Toggle>();

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
			{
				m_Toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in m_Toggles.ToArray())
			{
				if (other != toggle)
				{
					other.isOn = false;
				}
			}
		}
	}
}
