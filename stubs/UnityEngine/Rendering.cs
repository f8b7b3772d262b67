// Part of the plain stand-in for the Unity engine: art assets, canvases, cameras and renderers that hold their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	public enum HorizontalWrapMode
	{
		Wrap,
		Overflow
	}

	public enum VerticalWrapMode
	{
		Truncate,
		Overflow
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		PVRTC_RGB2 = 30,
		PVRTC_RGBA2 = 31,
		PVRTC_RGB4 = 32,
		PVRTC_RGBA4 = 33,
		ETC_RGB4 = 34,
		ATC_RGB4 = 35,
		ATC_RGBA8 = 36,
		ETC2_RGBA8 = 47
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum SpriteMeshType
	{
		FullRect,
		Tight
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public virtual int width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public virtual int height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
		public float mipMapBias { get; set; }

		/// <summary>
		/// This stub always returns IntPtr.Zero, while Unity returns the handle of the texture's
		/// native graphics resource.
		/// </summary>
		public IntPtr GetNativeTexturePtr()
		{
			return IntPtr.Zero;
		}
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			this.format = format;
			m_Pixels = new Color[Math.Max(0, width * height)];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap)
		{
		}

		public TextureFormat format { get; private set; }

		/// <summary>
		/// The count is fixed at 1 even when the texture is built with mipmaps, while Unity reports
		/// the real number of mip levels.
		/// </summary>
		public int mipmapCount
		{
			get { return 1; }
		}

		/// <summary>
		/// Each read builds a new 4x4 texture, while Unity hands back one shared built-in texture.
		/// </summary>
		public static Texture2D whiteTexture
		{
			get
			{
				Texture2D t = new Texture2D(4, 4);
				for (int i = 0; i < t.m_Pixels.Length; i++)
				{
					t.m_Pixels[i] = Color.white;
				}
				return t;
			}
		}

		public static Texture2D blackTexture
		{
			get
			{
				Texture2D t = new Texture2D(4, 4);
				for (int i = 0; i < t.m_Pixels.Length; i++)
				{
					t.m_Pixels[i] = Color.black;
				}
				return t;
			}
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Width <= 0 || m_Height <= 0)
			{
				return Color.clear;
			}
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}

		/// <summary>
		/// This stub takes the nearest pixel, clamped to the edges, with no filtering, while Unity
		/// blends the four pixels around the point.
		/// </summary>
		public Color GetPixelBilinear(float u, float v)
		{
			return GetPixel((int)(u * m_Width), (int)(v * m_Height));
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
			{
				return;
			}
			m_Pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels()
		{
			return (Color[])m_Pixels.Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					result[j * blockWidth + i] = GetPixel(x + i, y + j);
				}
			}
			return result;
		}

		public Color32[] GetPixels32()
		{
			Color32[] result = new Color32[m_Pixels.Length];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = m_Pixels[i];
			}
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
				}
			}
		}

		public void SetPixels32(Color32[] colors)
		{
			for (int i = 0; i < Math.Min(colors.Length, m_Pixels.Length); i++)
			{
				m_Pixels[i] = colors[i];
			}
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[Math.Max(0, width * height)];
			return true;
		}

		public void Compress(bool highQuality)
		{
		}

		/// <summary>
		/// Only checks that the data is not empty: nothing is decoded and the size and pixels stay
		/// as they were, while Unity decodes the image and resizes the texture to it.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			return data != null && data.Length > 0;
		}

		/// <summary>
		/// Gives an empty array, while Unity returns the pixels encoded as PNG.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			return new byte[0];
		}

		public byte[] EncodeToJPG()
		{
			return new byte[0];
		}

		/// <summary>
		/// Has an empty body, so the pixels stay as they were, while Unity copies them from the
		/// active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
		}
	}

	public class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect;
		Vector2 m_Pivot;
		float m_PixelsPerUnit = 100f;
		Vector4 m_Border;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			Sprite s = new Sprite();
			s.m_Texture = texture;
			s.m_Rect = rect;
			s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.m_PixelsPerUnit = pixelsPerUnit;
			s.m_Border = border;
			s.name = (object)texture != null ? texture.name : "";
			return s;
		}

		public Texture2D texture
		{
			get { return m_Texture; }
		}

		public Rect rect
		{
			get { return m_Rect; }
		}

		public Rect textureRect
		{
			get { return m_Rect; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
		}

		public Vector4 border
		{
			get { return m_Border; }
		}

		public float pixelsPerUnit
		{
			get { return m_PixelsPerUnit; }
		}

		public Bounds bounds
		{
			get
			{
				Vector2 size = m_Rect.size / m_PixelsPerUnit;
				Vector2 center = (m_Rect.size / 2f - m_Pivot) / m_PixelsPerUnit;
				return new Bounds(center, size);
			}
		}

		/// <summary>
		/// Always empty, while Unity returns the texture coordinates of the sprite's mesh.
		/// </summary>
		public Vector2[] uv
		{
			get { return new Vector2[0]; }
		}
	}

	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2f; }
			set { m_Extents = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return m_Extents; }
			set { m_Extents = value; }
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
		}

		public bool Contains(Vector3 point)
		{
			Vector3 a = min;
			Vector3 b = max;
			return point.x >= a.x && point.y >= a.y && point.z >= a.z && point.x <= b.x && point.y <= b.y && point.z <= b.z;
		}

		public void Encapsulate(Vector3 point)
		{
			Vector3 a = Vector3.Min(min, point);
			Vector3 b = Vector3.Max(max, point);
			m_Center = (a + b) * 0.5f;
			m_Extents = (b - a) * 0.5f;
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Never gives null: any name, known or not, yields a new shader, while Unity returns null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}

		public static void WarmupAllShaders()
		{
		}

		public static int PropertyToID(string name)
		{
			return name.GetHashCode();
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Properties = new Dictionary<string, object>(source.m_Properties);
		}

		public Shader shader { get; set; }

		public int renderQueue { get; set; }

		public string[] shaderKeywords { get; set; } = new string[0];

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		T Get<T>(string key, T fallback)
		{
			object v;
			return m_Properties.TryGetValue(key, out v) && v is T ? (T)v : fallback;
		}

		public bool HasProperty(string propertyName)
		{
			return m_Properties.ContainsKey(propertyName);
		}

		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetColor(string propertyName, Color color) { m_Properties[propertyName] = color; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
		public int GetInt(string propertyName) { return Get(propertyName, 0); }
		public void SetInt(string propertyName, int value) { m_Properties[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetVector(string propertyName, Vector4 vector) { m_Properties[propertyName] = vector; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture texture) { m_Properties[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST_Offset", Vector2.zero); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Properties[propertyName + "_ST_Offset"] = offset; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST_Scale", Vector2.one); }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_Properties[propertyName + "_ST_Scale"] = scale; }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_Properties[propertyName] = matrix; }

		/// <summary>
		/// Has an empty body, so shaderKeywords stays as it was, while Unity adds the keyword to
		/// the material.
		/// </summary>
		public void EnableKeyword(string keyword)
		{
		}

		public void DisableKeyword(string keyword)
		{
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_Properties = new Dictionary<string, object>(mat.m_Properties);
		}
	}

	public class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}

		public Material material { get; set; } = new Material((Shader)null);

		public bool dynamic
		{
			get { return true; }
		}

		public int fontSize
		{
			get { return 14; }
		}

		public void RequestCharactersInTexture(string characters)
		{
		}

		public void RequestCharactersInTexture(string characters, int size)
		{
		}

		public void RequestCharactersInTexture(string characters, int size, FontStyle style)
		{
		}

		/// <summary>
		/// Always true, and GetCharacterInfo below always succeeds with an advance of half the size
		/// (size 14 gives 7), while Unity answers false for glyphs not in the font or not yet
		/// requested.
		/// </summary>
		public bool HasCharacter(char c)
		{
			return true;
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			return GetCharacterInfo(ch, out info, 14, FontStyle.Normal);
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
		{
			return GetCharacterInfo(ch, out info, size, FontStyle.Normal);
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			info = new CharacterInfo();
			info.index = ch;
			info.size = size;
			info.style = style;
			info.advance = (int)Math.Round(size * 0.5f);
			return true;
		}

		public static Font CreateDynamicFontFromOSFont(string fontname, int size)
		{
			return new Font(fontname);
		}
	}

	public struct CharacterInfo
	{
		public int index;
		public int size;
		public FontStyle style;
		public int advance;
		public float width;
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public bool overrideSorting { get; set; }
		public bool pixelPerfect { get; set; }
		public float planeDistance { get; set; } = 100f;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool isRootCanvas
		{
			get
			{
				Transform p = transform.parent;
				return (object)p == null || p.GetComponentInParent<Canvas>() == null;
			}
		}
		public Canvas rootCanvas
		{
			get
			{
				Canvas[] all = GetComponentsInParent<Canvas>(true);
				return all.Length > 0 ? all[all.Length - 1] : this;
			}
		}
		public Rect pixelRect
		{
			get { return new Rect(0f, 0f, Screen.width, Screen.height); }
		}
		public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

		public static void ForceUpdateCanvases()
		{
		}
	}

	[Flags]
	public enum AdditionalCanvasShaderChannels
	{
		None = 0,
		TexCoord1 = 1,
		TexCoord2 = 2,
		TexCoord3 = 4,
		Normal = 8,
		Tangent = 16
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public class CanvasRenderer : Component
	{
		Color m_Color = Color.white;
		float m_Alpha = 1f;
		Material m_Material;
		Texture m_Texture;

		public bool cull { get; set; }
		public int materialCount { get; set; }
		public int absoluteDepth { get { return 0; } }
		public bool hasMoved { get { return false; } }
		public bool cullTransparentMesh { get; set; }

		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float alpha) { m_Alpha = alpha; }
		public float GetAlpha() { return m_Alpha; }
		/// <summary>
		/// The index is ignored and the one slot is overwritten, and GetMaterial(int) returns it
		/// for every index, while Unity keeps a material per index.
		/// </summary>
		public void SetMaterial(Material material, int index) { m_Material = material; }
		public void SetMaterial(Material material, Texture texture) { m_Material = material; m_Texture = texture; }
		public Material GetMaterial() { return m_Material; }
		public Material GetMaterial(int index) { return m_Material; }
		public void SetTexture(Texture texture) { m_Texture = texture; }
		public void SetPopMaterial(Material material, int index) { }
		public void Clear() { }
		public void SetMesh(Mesh mesh) { }
		public void EnableRectClipping(Rect rect) { }
		public void DisableRectClipping() { }
	}
}

namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Shadowmap = 3,
		RGB565 = 4,
		ARGB4444 = 5,
		ARGB1555 = 6,
		Default = 7,
		DefaultHDR = 9,
		RFloat = 14,
		RHalf = 15
	}

	[Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2,
		MotionVectors = 4
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum LightType
	{
		Spot,
		Directional,
		Point,
		Area
	}

	public enum LightShadows
	{
		None,
		Hard,
		Soft
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
		{
			this.format = format;
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public static RenderTexture active { get; set; }

		public bool Create()
		{
			return true;
		}

		public void Release()
		{
		}

		public bool IsCreated()
		{
			return true;
		}

		/// <summary>
		/// Each call makes a new texture and ReleaseTemporary does nothing, while Unity reuses
		/// textures from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height)
		{
			return new RenderTexture(width, height, 0);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return new RenderTexture(width, height, depthBuffer);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}

	public class Camera : Behaviour
	{
		static List<Camera> s_All = new List<Camera>();

		public Camera()
		{
			s_All.Add(this);
		}

		public static Camera main
		{
			get
			{
				s_All.RemoveAll(c => !IsAlive(c));
				foreach (Camera c in s_All)
				{
					if ((object)c.m_GameObject != null && c.isActiveAndEnabled && !c.m_GameObject.IsAsset && c.m_GameObject.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		public static Camera current
		{
			get { return main; }
		}

		public static Camera[] allCameras
		{
			get
			{
				s_All.RemoveAll(c => !IsAlive(c));
				return s_All.FindAll(c => (object)c.m_GameObject != null && c.isActiveAndEnabled && !c.m_GameObject.IsAsset).ToArray();
			}
		}

		public static int allCamerasCount
		{
			get { return allCameras.Length; }
		}

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public DepthTextureMode depthTextureMode { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public bool useOcclusionCulling { get; set; } = true;
		public bool allowHDR { get; set; }
		public bool hdr { get; set; }
		public RenderingPath renderingPath { get; set; }

		/// <summary>
		/// The setter drops the value, so aspect always follows the screen size, while Unity keeps
		/// an assigned aspect until ResetAspect.
		/// </summary>
		public float aspect
		{
			get { return Screen.height > 0 ? (float)pixelWidth / pixelHeight : 1f; }
			set { }
		}

		public int pixelWidth
		{
			get { return (int)(Screen.width * rect.width); }
		}

		public int pixelHeight
		{
			get { return (int)(Screen.height * rect.height); }
		}

		/// <summary>
		/// The setter drops the value, so rect is unchanged, while Unity recomputes rect from the
		/// assigned pixels.
		/// </summary>
		public Rect pixelRect
		{
			get { return new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight); }
			set { }
		}

		/// <summary>
		/// Always zero, while Unity reports how fast the camera moved over the last frame.
		/// </summary>
		public Vector3 velocity
		{
			get { return Vector3.zero; }
		}

		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			float w = h * aspect;
			float x = (position.x - pixelRect.x) / pixelWidth * 2f - 1f;
			float y = (position.y - pixelRect.y) / pixelHeight * 2f - 1f;
			return transform.TransformPoint(new Vector3(x * w, y * h, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			float h = HalfHeight(local.z);
			float w = h * aspect;
			float x = h != 0f ? local.x / w : 0f;
			float y = h != 0f ? local.y / h : 0f;
			return new Vector3(pixelRect.x + (x + 1f) * 0.5f * pixelWidth, pixelRect.y + (y + 1f) * 0.5f * pixelHeight, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x - pixelRect.x) / pixelWidth, (position.y - pixelRect.y) / pixelHeight, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(pixelRect.x + position.x * pixelWidth, pixelRect.y + position.y * pixelHeight, position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(ViewportToScreenPoint(position));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			return ScreenToViewportPoint(WorldToScreenPoint(position));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(near, far - near);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			return ScreenPointToRay(ViewportToScreenPoint(position));
		}

		public void Render()
		{
		}

		public void ResetAspect()
		{
		}
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2,
		DeferredShading = 3
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
			set { m_Origin = value; }
		}

		public Vector3 direction
		{
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return m_Origin + m_Direction * distance;
		}
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightShadows shadows { get; set; }
		public float shadowStrength { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
	}
}
