// Part of the plain stand-in for the Unity engine (UI): a scroll view that keeps its content, position and settings and moves nothing by itself; and the rect mask it is clipped by.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		private RectTransform m_Content;
		private RectTransform m_Viewport;
		private MovementType m_MovementType = MovementType.Elastic;
		private bool m_Inertia = true;
		private Vector2 m_Velocity;
		private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public RectTransform viewport
		{
			get { return m_Viewport; }
			set { m_Viewport = value; }
		}

		public MovementType movementType
		{
			get { return m_MovementType; }
			set { m_MovementType = value; }
		}

		public bool inertia
		{
			get { return m_Inertia; }
			set { m_Inertia = value; }
		}

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		/// <summary>
		/// The value is only stored here, starting at (0, 1), and onValueChanged fires at once.
		/// Unity reads the position from the content's bounds, moves the content on set, and raises
		/// the event in its late update.
		/// </summary>
		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set
			{
				if (m_NormalizedPosition == value)
				{
					return;
				}
				m_NormalizedPosition = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return m_NormalizedPosition.x; }
			set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
		}

		public virtual void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class RectMask2D : UIBehaviour
	{
	}
}
