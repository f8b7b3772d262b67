using UnityEngine;

/// <summary>
/// Battle camera on the scene's camera object: plays the idle sway, the shakes on a hit or a block
/// and the turn back to the centre after a turn. animatorscript is the camera in the loaded scene.
/// </summary>
public class CameraAnimator : MonoBehaviour
{
	public static CameraAnimator animatorscript;

	public const float turnCenterTime = 0.5f;

	public Animator cameraAnimator;
	public bool isRotating;

	void Awake()
	{
		animatorscript = this;
		cameraAnimator = GetComponent<Animator>();
	}

	void OnDestroy()
	{
		if (animatorscript == this)
		{
			animatorscript = null;
		}
	}

	public static bool IsCameraRotating()
	{
		return animatorscript != null && animatorscript.isRotating;
	}

	public static void StartIdleRotation()
	{
		SetTrigger("Idle");
	}

	/// <summary>
	/// Stops any running turn at once and puts the camera back in its idle pose.
	/// </summary>
	public static void ForceResetCameraAnimation()
	{
		if (animatorscript != null)
		{
			animatorscript.isRotating = false;
			animatorscript.transform.localPosition = Vector3.zero;
			animatorscript.transform.localEulerAngles = Vector3.zero;
		}
		SetTrigger("Idle");
	}

	/// <summary>
	/// Turns the camera back to the centre; IsCameraRotating stays true until it is there, unless
	/// the turn is instant.
	/// </summary>
	public static void TurnCenter(bool isInstant)
	{
		if (animatorscript == null)
		{
			return;
		}
		SetTrigger("TurnCenter");
		if (isInstant)
		{
			animatorscript.isRotating = false;
			return;
		}
		animatorscript.isRotating = true;
		CameraAnimator turningCamera = animatorscript;
		Timer.Add(turnCenterTime, delegate
		{
			turningCamera.isRotating = false;
		});
	}

	public static void PlayBlock()
	{
		SetTrigger("Block");
	}

	public static void PlayDamage()
	{
		SetTrigger("Damage");
	}

	static void SetTrigger(string triggerName)
	{
		if (animatorscript != null && animatorscript.cameraAnimator != null)
		{
			animatorscript.cameraAnimator.SetTrigger(triggerName);
		}
	}
}
