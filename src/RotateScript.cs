/*
 * Spins this object about its own axes each frame at the speeds set per axis.
 */
using UnityEngine;

public class RotateScript : MonoBehaviour
{
	private Transform objectTransform = null;
	public float rotateSpeedX;
	public float rotateSpeedY;
	public float rotateSpeedZ;

    private void Awake()
    {
        objectTransform = transform;
    }

	private void Start ()
    {
	}
	
	// Update is called once per frame
	private void Update ()
	{
        // Speeds are degrees per second, frame-rate independent; rotateSpeedY 90 turns a quarter
        // turn per second.
        objectTransform.Rotate(rotateSpeedX * Time.deltaTime, rotateSpeedY * Time.deltaTime, rotateSpeedZ * Time.deltaTime, Space.Self);
	}
}
