// Part of the plain stand-in for the Unity engine (UI): a text label that keeps its text and settings; its preferred size is estimated from the text length and font size.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string m_Text = string.Empty;
		private Font m_Font;
		private int m_FontSize = 14;
		private FontStyle m_FontStyle = FontStyle.Normal;
		private TextAnchor m_Alignment = TextAnchor.UpperLeft;
		private float m_LineSpacing = 1f;
		private bool m_BestFit;
		private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text == (value ?? string.Empty))
				{
					return;
				}
				m_Text = value ?? string.Empty;
				SetLayoutDirty();
			}
		}

		public Font font
		{
			get { return m_Font; }
			set
			{
				if (m_Font == value)
				{
					return;
				}
				m_Font = value;
				SetLayoutDirty();
			}
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set
			{
				if (m_FontSize == value)
				{
					return;
				}
				m_FontSize = value;
				SetLayoutDirty();
			}
		}

		public FontStyle fontStyle
		{
			get { return m_FontStyle; }
			set
			{
				if (m_FontStyle == value)
				{
					return;
				}
				m_FontStyle = value;
				SetLayoutDirty();
			}
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set
			{
				if (m_LineSpacing == value)
				{
					return;
				}
				m_LineSpacing = value;
				SetLayoutDirty();
			}
		}

		public bool resizeTextForBestFit
		{
			get { return m_BestFit; }
			set
			{
				if (m_BestFit == value)
				{
					return;
				}
				m_BestFit = value;
				SetLayoutDirty();
			}
		}

		public HorizontalWrapMode horizontalOverflow
		{
			get { return m_HorizontalOverflow; }
			set
			{
				if (m_HorizontalOverflow == value)
				{
					return;
				}
				m_HorizontalOverflow = value;
				SetLayoutDirty();
			}
		}

		/// <summary>
		/// Estimated here as longest line × fontSize × 0.5 ("ab\ncde" at 14 gives 21); Unity
		/// measures the font's glyphs instead.
		/// </summary>
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
				{
					if (line.Length > longest)
					{
						longest = line.Length;
					}
				}
				return longest * m_FontSize * 0.5f;
			}
		}

		/// <summary>
		/// Here line count × fontSize × lineSpacing, not Unity's font-based layout.
		/// </summary>
		public virtual float preferredHeight
		{
			get { return m_Text.Split('\n').Length * m_FontSize * m_LineSpacing; }
		}
	}
}
