/*
 * Spins the object about the world Y axis at Rotation_Speed degrees per second. The speed is read
 * only once, at Start.
 */
using UnityEngine;

public class MagmaCloudsRotation : MonoBehaviour {

	public float Rotation_Speed;
	private Vector3 Rotation_Vector;

	void Start () {
		Rotation_Vector = new Vector3(0f, Rotation_Speed, 0f);
	}

	void Update () {
		gameObject.transform.eulerAngles += Rotation_Vector * Time.deltaTime;
	}
}
