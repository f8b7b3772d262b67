// Part of the plain stand-in for the Unity engine (UI): graphics that keep their state and draw nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}

namespace UnityEngine.UI
{
	public enum CanvasUpdate
	{
		Prelayout = 0,
		Layout = 1,
		PostLayout = 2,
		PreRender = 3,
		LatePreRender = 4,
		MaxUpdateValue = 5
	}

	[RequireComponent(typeof(CanvasRenderer))]
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		protected Material m_Material;
		private Color m_Color = Color.white;
		private bool m_RaycastTarget = true;
		private CanvasRenderer m_CanvasRenderer;
		private UnityAction m_OnDirtyLayoutCallback;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		private static Material s_DefaultUI;

		// A graphic without a material of its own draws with the shared default one, as the engine's does.
		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null)
				{
					s_DefaultUI = new Material(Shader.Find("UI/Default"));
				}
				return s_DefaultUI;
			}
		}

		public virtual Material defaultMaterial
		{
			get { return defaultGraphicMaterial; }
		}

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set { m_Material = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (m_CanvasRenderer == null)
				{
					m_CanvasRenderer = GetComponent<CanvasRenderer>();
				}
				return m_CanvasRenderer;
			}
		}

		public RectTransform rectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}

		public virtual void SetAllDirty()
		{
			SetLayoutDirty();
			SetVerticesDirty();
			SetMaterialDirty();
		}

		public virtual void SetLayoutDirty()
		{
			if (m_OnDirtyLayoutCallback != null)
			{
				m_OnDirtyLayoutCallback();
			}
		}

		public void RegisterDirtyLayoutCallback(UnityAction action)
		{
			m_OnDirtyLayoutCallback += action;
		}

		public void UnregisterDirtyLayoutCallback(UnityAction action)
		{
			m_OnDirtyLayoutCallback -= action;
		}

		/// <summary>
		/// This and SetMaterialDirty are empty here. Unity queues the graphic for a mesh or
		/// material rebuild on the canvas.
		/// </summary>
		public virtual void SetVerticesDirty()
		{
		}

		public virtual void SetMaterialDirty()
		{
		}

		public virtual void SetNativeSize()
		{
		}

		/// <summary>
		/// The renderer's color is set at once, and duration and ignoreTimeScale are ignored, as
		/// they are in CrossFadeAlpha. Unity fades to the target over duration seconds.
		/// </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			if (!useAlpha)
			{
				targetColor.a = canvasRenderer.GetColor().a;
			}
			canvasRenderer.SetColor(targetColor);
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
