/*
 * Lays text along a curve by creating one child object per character and measuring each
 * character's width to place it. Each character is then shifted vertically by a cosine and tilted
 * by a sine of its distance from the text's center. One overload builds world-space TextMesh
 * letters under a given parent and handles a line break. The other builds UI Text letters under a
 * new unparented RectTransform root. Both load a shared default font on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadialText
{
	public static Font defaultFont = null;

	/// <summary>
	/// Text that contains a newline is split, and only its first two lines are laid out: the first
	/// is raised by 60/43 × textSize and the second lowered by 70/43 × textSize, and their letters
	/// are returned in one array.
	/// </summary>
	public static TextMesh[] CreateRadialText(Transform parent, Vector3 position, string text, float textSize, Color textColor, float rotateFactor = 1f, Font font = null, bool verticalInverse = false)
	{
		if(defaultFont == null)
			defaultFont = Resources.Load("Fonts/LT_53664") as Font;

		if(font == null)
			font = defaultFont;

		if(text.Contains("\n"))
		{
			string[] lines = text.Split(new char[]{'\n'});
			TextMesh[] left = CreateRadialText(parent, position + new Vector3(0f, 60/43f * textSize, 0f),  lines[0], textSize, textColor, rotateFactor, font, verticalInverse);
			TextMesh[] right = CreateRadialText(parent, position + new Vector3(0f, -70/43f * textSize, 0f),  lines[1], textSize, textColor, rotateFactor, font, verticalInverse);

			TextMesh[] combine = new TextMesh[left.Length + right.Length];
			left.CopyTo(combine, 0);
			right.CopyTo(combine, left.Length);
			return combine;
		}


		var letters = text.ToCharArray();

		var gobjs = new GameObject[letters.Length];
		var texts = new TextMesh[letters.Length];		

		for (int i = 0; i < gobjs.Length; i++)
		{			
			gobjs[i] = new GameObject("letter_" + i + "_" + letters[i]);
			gobjs[i].transform.parent = parent;
			texts[i] = gobjs[i].gameObject.AddComponent<TextMesh>();
			texts[i].text = "" + letters[i];
			texts[i].font = font;
			texts[i].characterSize = textSize * 0.4f;
			texts[i].anchor = TextAnchor.MiddleCenter;
			texts[i].alignment = TextAlignment.Center;
			texts[i].color = textColor;
			gobjs[i].GetComponent<Renderer>().material = font.material;
			gobjs[i].layer = LayerMask.NameToLayer("Interface");
		}


		// Each letter's center is the running width so far plus half its own width, and spaces use
		// textSize × 50/43. Widths of 2, 1 and 3 give centers 1, 2.5 and 4 and a total of 6, so
		// the centered offsets are -2, -0.5 and 1.
		float wholeTextSize = 0f;
		float[] beginningPos = new float[gobjs.Length];
		for (int i = 0; i < gobjs.Length; i++)
		{
			float currentSize = gobjs[i].GetComponent<Renderer>().bounds.size.x;
			if(letters[i] == ' ')
				currentSize = textSize*50/43f;
			beginningPos[i] = wholeTextSize + currentSize * 0.5f;
			wholeTextSize +=  currentSize;
		}

		for (int i = 0; i < gobjs.Length; i++)
		{	
			// Cosine minus 1 is 0 at the center and negative elsewhere, so the letters drop away
			// from the middle in an arc; verticalInverse flips both the arc and the tilt.
			float zPos =  (Mathf.Cos((beginningPos[i] - wholeTextSize * 0.5f) * 0.32f * rotateFactor) - 1f);
			float zRot = Mathf.Sin((beginningPos[i] - wholeTextSize * 0.5f) * 0.4f * rotateFactor);

			gobjs[i].transform.localPosition = new Vector3(beginningPos[i] - wholeTextSize * 0.5f, zPos * 1.7f * (verticalInverse ? -1 : 1), 0f) + position;
			gobjs[i].transform.localEulerAngles = new Vector3(0f, 0f, zRot * -26f * (verticalInverse ? -1 : 1));
		}

		return texts;
	}

	public static GameObject CreateRadialText(string text, int textSize, Color textColor, float rotateFactor = 1f, Font font = null, bool verticalInverse = false)
	{
		if(defaultFont == null)
			defaultFont = Resources.Load("Fonts/LT_53664") as Font;

		if(font == null)
			font = defaultFont;

		GameObject textMainObject = new GameObject("RadialText");
		RectTransform rT = textMainObject.AddComponent<RectTransform>();

		var letters = text.ToCharArray();

		var gobjs = new GameObject[letters.Length];
		var texts = new Text[letters.Length];		

		for (int i = 0; i < gobjs.Length; i++)
		{			
			gobjs[i] = new GameObject("letter_" + i + "_" + letters[i]);
			gobjs[i].transform.SetParent(textMainObject.transform, false);
			texts[i] = gobjs[i].gameObject.AddComponent<Text>();
			texts[i].text = "" + letters[i];
			texts[i].font = font;
			texts[i].fontSize = textSize;
			texts[i].alignment = TextAnchor.MiddleCenter;
			texts[i].color = textColor;
			texts[i].horizontalOverflow = HorizontalWrapMode.Overflow;
		}

		float wholeTextSize = 0f;
		float[] beginningPos = new float[gobjs.Length];

		// For non-dynamic fonts the measured width is scaled by textSize over the font's own size;
		// dynamic fonts use the measured width unchanged.
		float sizeRatio = (float)textSize / (float)font.fontSize;
		if(font.dynamic)
			sizeRatio = 1f;

		for(int i = 0; i < gobjs.Length; i++)
		{
			bool spaceCondition = false;
			if(letters[i] == ' ')
            {
				spaceCondition = true;
				texts[i].text = "_";
			}

			float currentSize =  texts[i].preferredWidth * sizeRatio;

			if(spaceCondition == true)
				texts[i].text = " ";
			
			beginningPos[i] = wholeTextSize + currentSize * 0.5f;
			wholeTextSize +=  currentSize;
		}

		for (int i = 0; i < gobjs.Length; i++)
		{	
			float zPos =  (Mathf.Cos((beginningPos[i] - wholeTextSize * 0.5f) * 1f * rotateFactor) - 1f);
			float zRot = Mathf.Sin((beginningPos[i] - wholeTextSize * 0.5f) * 0.3f * rotateFactor);

			RectTransform rt = gobjs[i].GetComponent<RectTransform>();

			rt.anchoredPosition = new Vector2(beginningPos[i] - wholeTextSize * 0.5f, zPos * 10 * (verticalInverse ? -1 : 1));
			rt.Rotate(new Vector3(0f, 0f, zRot * -26f * (verticalInverse ? -1 : 1)));
		}

		return textMainObject;
	}
}
