/*
 * Lets an animation event destroy the object. Can also keep it yawed to the camera animator's Y
 * angle plus 130 degrees.
 */
using UnityEngine;

public class DestroyAnimation : MonoBehaviour {
	
	public bool isNeedRotateAtCamera;

	public void CallDestroyEvent() {
		Destroy(gameObject);
	}

	void Update() {
		if (isNeedRotateAtCamera) {
			transform.eulerAngles = new Vector3(0f, CameraAnimator.animatorscript.gameObject.transform.localEulerAngles.y + 130f, 0f);
		}
	}
}
