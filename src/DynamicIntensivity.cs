/*
 * Makes a light flicker around the intensity it had at Start, by at most 0.09, using the product
 * of two fast waves.
 */
using UnityEngine;

public class DynamicIntensivity : MonoBehaviour {
	
	private Light lightComponent;
	private float defaultIntensivity = 1f;

	public void Start() {
		lightComponent = GetComponent<Light>();
		if (lightComponent != null) {
			defaultIntensivity = lightComponent.intensity;
		}
	}

	void Update() {
		if (lightComponent != null) {
			lightComponent.intensity = defaultIntensivity + Mathf.Cos(Time.time * 11f) * 0.09f * Mathf.Sin(Time.time * 13f);
		}
	}
}
