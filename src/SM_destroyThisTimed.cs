/*
 * Destroys this game object five seconds after the component starts.
 */
using UnityEngine;

public class SM_destroyThisTimed : MonoBehaviour {
	
	private float destroyTime = 5.0f;

    void Start() {
		Destroy (gameObject, destroyTime);
	}
}
