/*
 * Shows a text mesh that rises 2 units, fades in and then out, and grows from character size 0.05
 * to 0.075 over animationTime seconds, then destroys its own object. SetColor picks the tint.
 */
using UnityEngine;

public class DamageDigits : MonoBehaviour {

	private Transform objectTransform;
	private Renderer objectRenderer;
	private TextMesh textMesh;
	private Vector3 startPosition = new Vector3(0f, 0f, 0f);
	private Vector3 currentPosition = new Vector3(0f, 0f, 0f);
	private Color currentColor = new Color(1f, 0f, 0f, 0f);
	public float timer;
	public static float animationTime = 1.5f;

	/// <summary>
	/// Start applies this colour at once. After that, Update sends it each frame but overwrites its
	/// alpha.
	/// </summary>
	public void SetColor(Color newColor) {
		currentColor = newColor;
	}

	void Start () {
		timer = 0f;
		objectTransform = transform;
		objectRenderer = GetComponent<Renderer>();
		startPosition = objectTransform.position;
		currentPosition = startPosition;
		objectRenderer.material.color = currentColor;
		textMesh = gameObject.GetComponent<TextMesh>();
	}

	// Update is called once per frame
	void Update () {
		if (timer < animationTime) {
			timer += Time.deltaTime;
			currentPosition.y = Mathf.Lerp(startPosition.y, startPosition.y + 2f, timer / animationTime);
			objectTransform.position = currentPosition;

			// Alpha rises over the first half and falls over the second. With 1.5 s, timer 0.375
			// gives alpha Lerp(0,1,0.5) = 0.5, and timer 1.125 gives (1.125 − 0.75) / 0.75 = 0.5.
			if (timer / animationTime <= 0.5f) {
				currentColor.a = Mathf.Lerp(0f, 1f, timer * 2.0f / animationTime);
			} else {
				currentColor.a = Mathf.Lerp(1f, 0f, (timer - animationTime / 2f) / (animationTime / 2f));
			}
			textMesh.characterSize = Mathf.Lerp(0.05f, 0.075f, timer / animationTime);
			objectRenderer.material.color = currentColor;
		} else {
			// Removal happens on the first frame after the timer passes animationTime. Lerp clamps
			// the last overshooting step.
			Destroy(gameObject);
		}
	}
}
