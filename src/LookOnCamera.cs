/*
 * Turns the object to match controlCamera's rotation every frame. More than 10 units from the
 * camera, its scale shrinks linearly: 0.4 at 12 units, and 0 from about 13.3 units on.
 */
using UnityEngine;

public class LookOnCamera : MonoBehaviour {

	private Transform selfTransform;
	private bool transformChanged;
	public Camera controlCamera;
	
	private void Awake () {
		selfTransform = transform;
	}
	
	private void Start () {
		Update();
	}
	
	private void Update () {
		CorrectRotation();
	}

	public void CorrectRotation() {
		if (controlCamera != null) {
			selfTransform.rotation = controlCamera.transform.rotation;
			Vector3 distance = (selfTransform.position - controlCamera.transform.position);

			// The squared distance avoids a square root when within 10 units. The flag makes the
			// scale reset to one happen only once after the object comes back within range.
			if (distance.sqrMagnitude > 100f) {
				float dist = distance.magnitude;

				transformChanged = false;
				selfTransform.localScale = Vector3.one * Mathf.Max(1f + (10f - dist) * 0.3f, 0f);
			} else {
				if(!transformChanged) {
					selfTransform.localScale = Vector3.one;
					transformChanged = true;
				}
			}
		}
	}
	
	private void OnEnable () {
		CorrectRotation();
	}
}
