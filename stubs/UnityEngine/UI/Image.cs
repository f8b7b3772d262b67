// Part of the plain stand-in for the Unity engine (UI): images that keep their sprite or texture and settings.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		public enum FillMethod
		{
			Horizontal,
			Vertical,
			Radial90,
			Radial180,
			Radial360
		}

		private Sprite m_Sprite;
		private Sprite m_OverrideSprite;
		private Type m_Type = Type.Simple;
		private bool m_PreserveAspect;
		private bool m_FillCenter = true;
		private FillMethod m_FillMethod = FillMethod.Radial360;
		private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Sprite overrideSprite
		{
			get { return m_OverrideSprite == null ? m_Sprite : m_OverrideSprite; }
			set { m_OverrideSprite = value; }
		}

		public Type type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set { m_PreserveAspect = value; }
		}

		public bool fillCenter
		{
			get { return m_FillCenter; }
			set { m_FillCenter = value; }
		}

		public FillMethod fillMethod
		{
			get { return m_FillMethod; }
			set { m_FillMethod = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		public virtual float preferredWidth
		{
			get { return overrideSprite == null ? 0f : overrideSprite.rect.width; }
		}

		public virtual float preferredHeight
		{
			get { return overrideSprite == null ? 0f : overrideSprite.rect.height; }
		}

		/// <summary>
		/// The sprite's rect size is used as is, and anchors are left alone. Unity divides the size
		/// by the image's pixels per unit, sets anchorMax to anchorMin and marks the graphic dirty.
		/// </summary>
		public override void SetNativeSize()
		{
			Sprite s = overrideSprite;
			if (s == null)
			{
				return;
			}
			rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		private Texture m_Texture;
		private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}

		public Rect uvRect
		{
			get { return m_UVRect; }
			set { m_UVRect = value; }
		}

		public override void SetNativeSize()
		{
			if (m_Texture == null)
			{
				return;
			}
			rectTransform.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
		}
	}
}
