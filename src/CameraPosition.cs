/*
 * Gives static methods access to the scene camera and positions it per arena. Awake stores this
 * object's transform and Camera in static fields, and the static SetPositionForScene then uses
 * them. Each call writes default values first and then applies the overrides for the matching
 * arena. For MagmaScene it also moves the character and the camera rig, and turns every light by
 * the rig's yaw offset. The final rig rotation is then handed to CameraTurnAnimation, so that step
 * must stay last.
 */
using UnityEngine;

public class CameraPosition : MonoBehaviour {
	/// <summary>
	/// Filled only in Awake; SetPositionForScene dereferences both, so it must not run before Awake
	/// has run on the camera object.
	/// </summary>
	public static Transform cameraTransform;
	public static Camera cameraComponent;

	public CameraPosition(){}

	/// <summary>
	/// Scene names are matched exactly and case-sensitively; an unknown name keeps the defaults,
	/// such as a field of view of 16.
	/// </summary>
	public static void SetPositionForScene(string sceneName){
		CameraTurnRotation.currentLoadedLevel = sceneName;

		cameraTransform.localPosition = new Vector3(0f,2.28f,-7.75f);
		cameraTransform.localEulerAngles = new Vector3(11.7f,0f,0f);
		cameraComponent.fieldOfView = 16f;

		// The rig and the character are reset on every call, so offsets from a MagmaScene
		// viewpoint are cleared before the new scene's values are applied.
		CameraAnimator.animatorscript.gameObject.transform.localPosition = Vector3.zero;
		CameraAnimator.animatorscript.gameObject.transform.eulerAngles = Vector3.zero;

		CharacterAnimation.instance.gameObject.transform.localPosition = new Vector3(0f,0f,0f);
		CharacterAnimation.instance.gameObject.transform.eulerAngles = new Vector3(0f,90f,0f);

		// Only height and pitch change here; the field of view stays at the default of 16.
		if(sceneName == "BoneScene"){
			cameraTransform.localPosition = new Vector3(0f,1.9f,-7.75f);
			cameraTransform.localEulerAngles = new Vector3(8f,0f,0f);
		}
		else if(sceneName == "Bull_arena"){
			cameraTransform.localPosition = new Vector3(0f,1.9f,-7.75f);
			cameraTransform.localEulerAngles = new Vector3(8f,0f,0f);
			cameraComponent.fieldOfView = 18f;
		}
		else if(sceneName == "Egipt_Arena"){
			cameraTransform.localPosition = new Vector3(0f,1.9f,-7.75f);
			cameraTransform.localEulerAngles = new Vector3(8f,0f,0f);
			cameraComponent.fieldOfView = 18f;
		}
		else if(sceneName == "OrcArena"){
			cameraTransform.localPosition = new Vector3(0f,1.5f,-5.39f);
			cameraTransform.localEulerAngles = new Vector3(7.45f,0f,0f);
			cameraComponent.fieldOfView = 30f;
		}
		else if(sceneName == "Stone_arena"){
			cameraTransform.localPosition = new Vector3(0f,1.5f,-3.8f);
			cameraTransform.localEulerAngles = new Vector3(14f,0f,0f);
			cameraComponent.fieldOfView = 40f;
		}
		else if(sceneName == "Lich_arena"){
			cameraTransform.localPosition = new Vector3(0f,1.25f,-3.5f);
			cameraTransform.localEulerAngles = new Vector3(11.7f,0f,0f);
			cameraComponent.fieldOfView = 46f;
		}
		else if(sceneName == "Swamp_Arena"){
			cameraTransform.localPosition = new Vector3(0f,1.56f,-4.2f);
			cameraTransform.localEulerAngles = new Vector3(10.97f,0f,0f);
			cameraComponent.fieldOfView = 40f;
		}
		else if(sceneName == "Tournament_0" || sceneName == "Tournament_1"){
			cameraTransform.localPosition = new Vector3(0f,1.2f,-3f);
			cameraTransform.localEulerAngles = new Vector3(7.5f,0f,0f);
			cameraComponent.fieldOfView = 50f;
		}
		else if(sceneName == "EagleArena"){
			cameraTransform.localPosition = new Vector3(0f,2.1f,-4.41f);
			cameraTransform.localEulerAngles = new Vector3(15f,0f,0f);
			cameraComponent.fieldOfView = 35f;
		}
		else if(sceneName == "MagmaScene"){
			// With int arguments the upper bound is excluded, so the result is 0, 1 or 2, each
			// equally likely.
			int random = Random.Range(0,3);
			if(random == 0){
				cameraTransform.localPosition = new Vector3(0f,1.78f,-3.5f);
				cameraTransform.localEulerAngles = new Vector3(13.46f,0f,0f);
				cameraComponent.fieldOfView = 45f;

				CharacterAnimation.instance.gameObject.transform.localPosition = new Vector3(-0.21f,1.49f,1.54f);
				CharacterAnimation.instance.gameObject.transform.eulerAngles = new Vector3(0f,20f,0f);
				CameraAnimator.animatorscript.gameObject.transform.localPosition = new Vector3(-0.21f,1.49f,1.54f);
				// A yaw of 0+360-70 gives 290 degrees, which is the same heading as -70; the
				// lights below turn by the same -70 so the lighting matches the rig.
				CameraAnimator.animatorscript.gameObject.transform.eulerAngles = new Vector3(3.1f,0+360+(-70f),0f);
				// Vector3 is a struct, so the angles are copied, changed and written back; the
				// offset is added to the light's current angle rather than set to a fixed value.
				Vector3 temp = SceneLoader.instance.mainLight.transform.localEulerAngles;
				temp.y -= 70f;
				SceneLoader.instance.mainLight.transform.localEulerAngles = temp;
				for(int i = 0; i < SceneLoader.instance.secondaryLights.Length; i++){
					temp = SceneLoader.instance.secondaryLights[i].transform.localEulerAngles;
					temp.y -= 70f;
					SceneLoader.instance.secondaryLights[i].transform.localEulerAngles = temp;
				}
			}
			else if(random == 1){
				cameraTransform.localPosition = new Vector3(0f,2f,-3.2f);
				cameraTransform.localEulerAngles = new Vector3(15f,0f,0f);
				cameraComponent.fieldOfView = 45f;

				CharacterAnimation.instance.gameObject.transform.localPosition = new Vector3(8.37f,0.85f,-2.36f);
				CharacterAnimation.instance.gameObject.transform.eulerAngles = new Vector3(0f,70f,0f);
				CameraAnimator.animatorscript.gameObject.transform.localPosition = new Vector3(8.37f,0.85f,-2.36f);
				// A pitch of 360-8.8 gives 351.2 degrees and the yaw is 340; the lights turn by
				// -20 to match that yaw.
				CameraAnimator.animatorscript.gameObject.transform.eulerAngles = new Vector3(0+360+(-8.8f),0+360+(-20f),0f);
				Vector3 temp = SceneLoader.instance.mainLight.transform.localEulerAngles;
				temp.y -= 20f;
				SceneLoader.instance.mainLight.transform.localEulerAngles = temp;
				for(int i = 0; i < SceneLoader.instance.secondaryLights.Length; i++){
					temp = SceneLoader.instance.secondaryLights[i].transform.localEulerAngles;
					temp.y -= 20f;
					SceneLoader.instance.secondaryLights[i].transform.localEulerAngles = temp;
				}
			}
			else if(random == 2){
				cameraTransform.localPosition = new Vector3((0f+0.05f),1.11f,-4.04f);
				cameraTransform.localEulerAngles = new Vector3(9.77f,0f,0f);
				cameraComponent.fieldOfView = 45f;

				CharacterAnimation.instance.gameObject.transform.localPosition = new Vector3(-4.85f,5.6f,-14.57f);
				CharacterAnimation.instance.gameObject.transform.eulerAngles = new Vector3(0f,130f,0f);
				CameraAnimator.animatorscript.gameObject.transform.localPosition = new Vector3(-4.85f,5.6f,-14.57f);
				// Here the rig's yaw is +40, so the lights are turned by +40 to match.
				CameraAnimator.animatorscript.gameObject.transform.eulerAngles = new Vector3(13.3f,0+40f,0f);
				Vector3 temp = SceneLoader.instance.mainLight.transform.localEulerAngles;
				temp.y += 40f;
				SceneLoader.instance.mainLight.transform.localEulerAngles = temp;
				for(int i = 0; i < SceneLoader.instance.secondaryLights.Length; i++){
					temp = SceneLoader.instance.secondaryLights[i].transform.localEulerAngles;
					temp.y += 40f;
					SceneLoader.instance.secondaryLights[i].transform.localEulerAngles = temp;
				}
			}
		}

		// Runs after every branch, so it captures the rig's final rotation, including any
		// MagmaScene turn, before ResetRotationArray is called.
		CameraTurnAnimation.instance.originalRotation = CameraAnimator.animatorscript.gameObject.transform.eulerAngles;
		CameraTurnAnimation.ResetRotationArray();
	}

	void Awake () {
		// If several instances exist, the static fields point at whichever one ran Awake last.
		cameraTransform = transform;
		cameraComponent = GetComponent<Camera>();
	}
	
	void Update () {

	}
}
