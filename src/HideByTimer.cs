/*
 * Fades a renderer's material to transparent. Once the lifeTime from InitializeTimer runs out,
 * alpha drops linearly from its starting value to zero over hideTime, after which the component
 * does nothing more.
 */
using UnityEngine;

public class HideByTimer : MonoBehaviour {

	private Renderer objectRenderer;
	private float lifeTime;
	private float hideTime;
	private float hideTimer;
	private Color startColor;
	private Color newColor;
	private float startAlpha;
	private bool isHidingComplete;
	private string colorPropertyName = "None";
	
	public void InitializeTimer(float objectLifeTime, float newHideTime) {
		lifeTime = objectLifeTime;
		hideTime = newHideTime;
		hideTimer = 0f;
	}

	// Use this for initialization
	void Start () {
		objectRenderer = gameObject.GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!isHidingComplete) {
			// While waiting, it looks for a colour property, checking _Color before _TintColor,
			// and keeps capturing the current colour as the fade's start. The search continues
			// past the end of lifeTime until a property is found. With neither property present,
			// no fade ever happens.
			if (lifeTime > 0f || colorPropertyName == "None") {
				lifeTime -= Time.deltaTime;
				if (objectRenderer.material.HasProperty("_Color")) {
					colorPropertyName = "_Color";
				} else if (objectRenderer.material.HasProperty("_TintColor")) {
					colorPropertyName = "_TintColor";
				}
				if (colorPropertyName != "None") {
					startColor = objectRenderer.material.GetColor(colorPropertyName);
				}
			} else {
				if (colorPropertyName != "None") {
					if (hideTimer < hideTime) {
						newColor = startColor;
						// For example, with a start alpha of 0.8 and a hideTime of 2, a hideTimer
						// of 1 gives alpha 0.4.
						newColor.a = startColor.a - (startColor.a * hideTimer / hideTime);
						objectRenderer.material.SetColor(colorPropertyName, newColor);
						hideTimer += Time.deltaTime;
					} else {
						// The final write forces alpha to exactly 0, since the fade steps stop
						// short of the full hideTime.
						isHidingComplete = true;
						newColor = startColor;
						newColor.a = 0f;
						objectRenderer.material.SetColor(colorPropertyName, newColor);
					}
				}
			}
		}
	}
}
