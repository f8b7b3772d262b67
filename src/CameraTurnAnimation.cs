/*
 * Moves the camera between preset view points by animating its local rotation and field of view
 * toward a base pose plus a per-point offset. ResetRotationArray rebuilds the static tables of
 * rotation offsets and FoV offsets from the level name in CameraTurnRotation.currentLoadedLevel.
 * TurnCameraToPoint then tweens from the camera's current pose to the chosen entry through one
 * Timer run. Both static methods reach the component through the single instance set in Awake.
 * cameraComponent is only assigned in Start, so neither method can run before Start has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CameraTurnAnimation : MonoBehaviour
{
	public static CameraTurnAnimation instance;
	public Vector3 originalRotation;
	private float originalFoV;
	private Camera cameraComponent;
	[SerializeField]
	public AnimationCurve curve;
	/// <summary>
	/// Nine Euler offsets in degrees, added to originalRotation. ResetRotationArray replaces the
	/// whole array with a table of a different length.
	/// </summary>
	public static Vector3[] rotationArray = new Vector3[] {
		new Vector3(0, 0, 0),
		new Vector3(-10, 30, 0),
		new Vector3(0, 30, 0),
		new Vector3(10, 30, 0),
		new Vector3(10, 0, 0),
		new Vector3(10, -30, 0),
		new Vector3(0, -30, 0),
		new Vector3(-10, -30, 0),
		new Vector3(-10, 0, 0)
	};

	/// <summary>
	/// FoV offsets per point, added to originalFoV. It starts as nine zeros, and its length can
	/// differ from rotationArray's, so every lookup checks bounds.
	/// </summary>
	public static float[] FoV = new float[9];

	/// <summary>
	/// Updated even when the camera is fixed, so the last requested point is still recorded.
	/// </summary>
	public static int currentPoint = 0;

	public static void TurnCameraToPoint(int pointIndex)
	{	
		currentPoint = pointIndex;
		if (TestMode.isCameraFixed)
		{
			return;
		}
		if (TestMode.isInTestMode)
		{
			TestMode.instance.CameraPos.value = currentPoint;
		}
		// An index at or past the end of the table starts no animation.
		if (pointIndex < rotationArray.Length)
		{
			// The start pose is captured once at call time. A new turn therefore begins wherever
			// the camera is, even part way through an earlier turn.
			Vector3 startRotation = instance.transform.localEulerAngles;
			float startFoV = instance.cameraComponent.fieldOfView;
			// The callback gets a progress value, which curve reshapes before every lerp below.
			Timer.Add(1, delegate (float animaionTime)
			{
				// Checked again on each tick because the camera may be destroyed, or the table
				// rebuilt shorter by ResetRotationArray, while the tween runs.
				if (instance != null && pointIndex < rotationArray.Length)
				{
					Vector3 newRotation = new Vector3();
					// LerpAngle takes the short way round, so going from 350 to 10 turns 20
					// degrees, not 340.
					newRotation.x = Mathf.LerpAngle(startRotation.x, instance.originalRotation.x + rotationArray[pointIndex].x, instance.curve.Evaluate(animaionTime));
					newRotation.y = Mathf.LerpAngle(startRotation.y, instance.originalRotation.y + rotationArray[pointIndex].y, instance.curve.Evaluate(animaionTime));
					newRotation.z = Mathf.LerpAngle(startRotation.z, instance.originalRotation.z + rotationArray[pointIndex].z, instance.curve.Evaluate(animaionTime));
					instance.transform.localEulerAngles = newRotation;

					float fieldOfViewOffset = 0;
					// Points with no FoV entry keep the base FoV, because the offset stays 0.
					if (pointIndex < FoV.Length)
					{
						fieldOfViewOffset = FoV[pointIndex];
					}
					// The target is the base plus the offset. For example, base 60 with offset -5
					// tweens toward 55.
					instance.cameraComponent.fieldOfView = Mathf.Lerp(startFoV, instance.originalFoV + fieldOfViewOffset, instance.curve.Evaluate(animaionTime));
				}
			});
		}
	}

	public static void ResetRotationArray()
	{
		// The current FoV becomes the new base. If a turn has already shifted it, the shifted
		// value is the one kept.
		instance.originalFoV = instance.cameraComponent.fieldOfView;

		// X offset used by the three left-hand default points. It is -5 on devices with an
		// accelerometer, except in the three listed arenas, and -10 otherwise.
		float leftRightOffset = -10;
		if (SystemInfo.supportsAccelerometer && CameraTurnRotation.currentLoadedLevel != "Swamp_arena" && CameraTurnRotation.currentLoadedLevel != "Bull_arena" && CameraTurnRotation.currentLoadedLevel != "Lich_arena")
			leftRightOffset = -5;

		// Nine default points in the same layout as the initial table, except that the left column
		// uses leftRightOffset.
		List<Vector3> rotations = new List<Vector3>();
		rotations.Add(new Vector3(0, 0, 0));
		rotations.Add(new Vector3(leftRightOffset, 30, 0));
		rotations.Add(new Vector3(0, 30, 0));
		rotations.Add(new Vector3(10, 30, 0));
		rotations.Add(new Vector3(10, 0, 0));
		rotations.Add(new Vector3(10, -30, 0));
		rotations.Add(new Vector3(0, -30, 0));
		rotations.Add(new Vector3(leftRightOffset, -30, 0));
		rotations.Add(new Vector3(leftRightOffset, 0, 0));

		List<float> fovValues = new List<float>();
		// Nine zero FoV offsets, kept only for MainScene because every other level replaces them
		// below.
		fovValues.AddRange(new float[9]);
	
		// WoodScene ends with these six points, since none of the later rotation branches match
		// it.
		if (CameraTurnRotation.currentLoadedLevel == "WoodScene") {
			rotations.Clear();
			rotations.Add(new Vector3(0, 0, 0));
			rotations.Add(new Vector3(0, 20, 0));
			rotations.Add(new Vector3(0, -25, 0));
			rotations.Add(new Vector3(10, 20, 0));
			rotations.Add(new Vector3(10, 0, 0));
			rotations.Add(new Vector3(10, -25, 0));
		}

		// These arenas append wide ±50 yaw points to the nine defaults, giving 15. BoneScene skips
		// two and ends with 13. Bull_arena then drops indices 8 and 9, which are the left-centre
		// default and the first added point, and also ends with 13.
		if (CameraTurnRotation.currentLoadedLevel == "OrcArena" || CameraTurnRotation.currentLoadedLevel == "BoneScene" || CameraTurnRotation.currentLoadedLevel == "Egipt_Arena" || CameraTurnRotation.currentLoadedLevel == "Swamp_arena" || CameraTurnRotation.currentLoadedLevel == "Lich_arena" || CameraTurnRotation.currentLoadedLevel == "Bull_arena" || CameraTurnRotation.currentLoadedLevel == "EagleArena" || CameraTurnRotation.currentLoadedLevel == "MagmaScene") {
			rotations.Add(new Vector3(leftRightOffset, 50, 0));
			rotations.Add(new Vector3(0, 50, 0));
			rotations.Add(new Vector3(10, 50, 0));

			if (CameraTurnRotation.currentLoadedLevel != "BoneScene") {
				rotations.Add(new Vector3(10, -50, 0));
				rotations.Add(new Vector3(0, -50, 0));
			}

			rotations.Add(new Vector3(leftRightOffset, -50, 0));

			if (CameraTurnRotation.currentLoadedLevel == "Bull_arena")
				rotations.RemoveRange(8 ,2);
		} else if (CameraTurnRotation.currentLoadedLevel =="Stone_arena") {
			// Indices are removed from highest to lowest so the earlier indices don't shift. Nine
			// minus three plus four leaves 10 points.
			rotations.RemoveAt(8);
			rotations.RemoveAt(7);
			rotations.RemoveAt(1);
			rotations.Add(new Vector3(0, 50, 0));
			rotations.Add(new Vector3(10, 50, 0));
			rotations.Add(new Vector3(10, -50, 0));
			rotations.Add(new Vector3(0, -50, 0));
		} else if (CameraTurnRotation.currentLoadedLevel == "MainScene") {
			// MainScene gets only the centre and ±30 yaw. It keeps the nine zero FoV offsets
			// because the FoV block below skips MainScene.
			rotations.Clear();
			rotations.Add(new Vector3(0, 0, 0));
			rotations.Add(new Vector3(0, 30, 0));
			rotations.Add(new Vector3(0, -30, 0));
		} else if (CameraTurnRotation.currentLoadedLevel == "Tournament_0" || CameraTurnRotation.currentLoadedLevel == "Tournament_1") {
			// Index 7 goes before index 1 so that index 1 still names the same point. Nine minus
			// two plus four gives 11 points.
			rotations.RemoveAt(7);
			rotations.RemoveAt(1);
			rotations.Add(new Vector3(2, 50, 0));
			rotations.Add(new Vector3(10, 50, 0));
			rotations.Add(new Vector3(10, -50, 0));
			rotations.Add(new Vector3(2, -50, 0));
		}

		if (CameraTurnRotation.currentLoadedLevel == "EagleArena") {
			fovValues.Clear();
			// Fifteen FoV offsets, one per EagleArena point.
			fovValues.AddRange(new float[] {-5, 0, 5, 10, 0, 5, -5, 5, 10, 5, -5, 15, 0, -10, 5});
		} else if (CameraTurnRotation.currentLoadedLevel != "MainScene") {
			// zOffset is added to every entry of the chosen FoV table. It is -3 for the
			// tournaments, Lich_arena and Stone_arena, and +2 for BoneScene.
			float zOffset = 0;
			if (CameraTurnRotation.currentLoadedLevel == "Tournament_0" || CameraTurnRotation.currentLoadedLevel == "Tournament_1")
				zOffset = -3;
			else if (CameraTurnRotation.currentLoadedLevel == "Lich_arena")
				zOffset = -3;

			if (CameraTurnRotation.currentLoadedLevel == "Stone_arena") {
				zOffset = -3;
				fovValues.Clear();
				// For example, the first entry is -5 + -3 = -8. The table has 15 entries for
				// Stone_arena's 10 points, so the last five are never read.
				fovValues.AddRange(new float[] { -5 + zOffset, 0 + zOffset, 5 + zOffset, 0 + zOffset,
				-5 + zOffset, 0 + zOffset, 2 + zOffset, 0 + zOffset,
				-5 + zOffset, 0 + zOffset, 5 + zOffset, 0 + zOffset,
				-5 + zOffset, 0 + zOffset, 5 + zOffset });
			} else if (CameraTurnRotation.currentLoadedLevel == "WoodScene") {
				fovValues.Clear();
				// Sixteen entries for WoodScene's six points, with no zOffset applied.
				fovValues.AddRange( new float[] { -0.5f, -3, -0.5f, 2,
					-0.5f, -3, -0.5f, 2,
					-0.5f, -3, -0.5f, 2,
					-0.5f, -3, -0.5f, 2});
			} else if (CameraTurnRotation.currentLoadedLevel == "BoneScene") {
				zOffset = 2;
				fovValues.Clear();
				// With +2, the entries alternate 2 and -3, with 7 in two places. The table has 15
				// entries for BoneScene's 13 points.
				fovValues.AddRange(new float[] { 0 + zOffset, -5 + zOffset,  0 + zOffset, 5 + zOffset, 
					0 + zOffset, -5 + zOffset,
					0 + zOffset, -5 + zOffset,
					0 + zOffset, -5 + zOffset,
					0 + zOffset, 5 + zOffset,
					0 + zOffset, -5 + zOffset, 0 + zOffset});
			} 
				else if (CameraTurnRotation.currentLoadedLevel == "Bull_arena") {
				fovValues.Clear();
				// Fourteen entries. zOffset is 0 here because Bull_arena matches none of the
				// branches that set it.
				fovValues.AddRange(new float[] { 0 + zOffset, -5 + zOffset,  0 + zOffset, 5 + zOffset,
					0 + zOffset, -5 + zOffset, 0 + zOffset, 5 + zOffset,
					-5 + zOffset, 0 + zOffset, 0 + zOffset, 0 + zOffset,
					-5 + zOffset, 0 + zOffset});
			} else {
				fovValues.Clear();
				// Fallback table of 15 entries, used by the tournaments, Lich_arena and the other
				// wide arenas, among other levels.
				fovValues.AddRange(new float[] { 0 + zOffset, -5 + zOffset, 0 + zOffset, 5 + zOffset, 
					0 + zOffset, -5 + zOffset, 
					0 + zOffset, 2.5f + zOffset, 
					0 + zOffset, -5 + zOffset,
 					0 + zOffset, 5 + zOffset,
					0 + zOffset, -5 + zOffset, 0 + zOffset});
			}
		}

		// Fresh arrays replace the statics. A tween that is still running reads them through the
		// static fields, so it picks up the new table part way through.
		rotationArray = new Vector3[rotations.Count];
		rotations.CopyTo(rotationArray);

		FoV = new float[fovValues.Count];
		fovValues.CopyTo(FoV);

		TestMode.SetCameraPosDropdown();
	}
	
	void Awake()
	{
		instance = this;
		// The base rotation is captured only once. Every point is an offset from it.
		originalRotation = transform.localEulerAngles;
	}
	
	void Start () {
		// The camera comes from CameraPosition's static field, which must already be set when this
		// Start runs.
		cameraComponent = CameraPosition.cameraComponent;
		originalFoV = cameraComponent.fieldOfView;
	}
	
}
