/*
 * Blinking text cursor for a TextMesh. Awake creates a thin black sprite as a child. Update moves
 * it between the end of the text and a parked point every third of a second.
 */
using UnityEngine;

public class CursorBeahviour : MonoBehaviour {
	Transform inputCursor;

	float cursorTimer;

	TextMesh attachedMesh;

	bool isCursorCanWork = true;

	/// <summary>
	/// Write-only. It shows or hides the cursor sprite, and the flag stops Update from moving it.
	/// </summary>
	public bool IsCursorCanWork
	{
		set
		{
			if (value && inputCursor != null)
			{
				inputCursor.gameObject.SetActive(true);
			}
			else if (!value && inputCursor != null)
			{
				inputCursor.gameObject.SetActive(false);
			}

			isCursorCanWork = value;
		}
	}

	void Awake () {
		attachedMesh = GetComponent<TextMesh>();
		if (attachedMesh != null)
		{
			inputCursor = SpriteCreator.createTexturedSprite("Curseur", new Vector2(0.07f, 0.5f), Resources.Load("Interface/Materials/curseur") as Material).transform;
			inputCursor.parent = attachedMesh.transform;
			inputCursor.localPosition = new Vector3(0, 20, 0);
			inputCursor.GetComponent<Renderer>().material.color = Color.black;
			inputCursor.gameObject.layer = LayerMask.NameToLayer("Interface");
		}
	}
	
	void Update () {
		if (isCursorCanWork && attachedMesh != null)
		{
			// Parked position, assigned as a world position when the blink is off.
			Vector3 inputCursorPosition = new Vector3(0,20, 0);
			cursorTimer += Time.deltaTime;
			// For example, t = 0.4 gives 1, so the cursor shows. t = 0.7 gives 2, so it is parked.
			if ((int)(cursorTimer * 3) % 2 != 0)
			{
				// The cursor sits just past the right edge of the text's bounds, slightly in front
				// of it.
				inputCursorPosition = attachedMesh.transform.position + new Vector3(attachedMesh.GetComponent<Renderer>().bounds.size.x * 0.5f + 0.1f, 0.03f, -0.1f);
			}
			
			inputCursor.transform.position = inputCursorPosition;
		}
	}
}
