/*
 * Removes its own game object as soon as it first starts.
 */
using UnityEngine;

public class DestroyOnStart : MonoBehaviour {
	void Start () {
        Destroy(gameObject);
	}
}
