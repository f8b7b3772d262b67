/*
 * Tilts the object from the device accelerometer through a smoothing filter: each frame the angle
 * becomes 0.95 of its previous value plus 0.05 of a target. It also holds currentLoadedLevel, the
 * level name that other scripts branch on.
 */
using UnityEngine;

public class CameraTurnRotation : MonoBehaviour
{
	private static Transform cameraTransform;
	public static string currentLoadedLevel = string.Empty;

	private float lastAngleX;
	private float lastAngleY;

	private float currentYAcceleration;
	private float currentXAcceleration;

	private Vector3 currentEulerAngle = new Vector3(0,0,0);

	private float xAngleLimit = 10;
	private float yAngleLimit = 10;

	private void Start () {
		cameraTransform = transform;
	}

	void Update () {
		float offset = 0;
		if (CameraTurnRotation.currentLoadedLevel == "WoodScene")
			offset = -7;

		if (SystemInfo.supportsAccelerometer)
		{
			currentYAcceleration = Input.acceleration.y;
			currentXAcceleration = Input.acceleration.x;

			// Y is clamped to the range -1 to 0. At steady state the filter settles at 10 × (y +
			// 0.5), so the pitch ranges from -5 to 5 degrees.
			if (currentYAcceleration > 0)
				currentYAcceleration = 0;
			else if (currentYAcceleration < -1)
				currentYAcceleration = -1;

		} else
		{
			// Without an accelerometer, y = -0.5 makes the pitch target zero, so both angles decay
			// toward 0.
			currentYAcceleration = -0.5f;
			currentXAcceleration = 0;
		}
		
		// The level offset is added only to the output and not to lastAngleX, so it doesn't build
		// up through the filter.
		currentEulerAngle.x = offset + lastAngleX * 0.95f + ((currentYAcceleration + 0.5f) * 0.05f * xAngleLimit);
		currentEulerAngle.y = lastAngleY * 0.95f + (currentXAcceleration * 0.05f * yAngleLimit);
		
		cameraTransform.localEulerAngles = currentEulerAngle;

		lastAngleX = lastAngleX * 0.95f + ((currentYAcceleration + 0.5f) * 0.05f * xAngleLimit);
		lastAngleY = lastAngleY * 0.95f + (currentXAcceleration * 0.05f * yAngleLimit);
	}

}
