/*
 * On Awake, creates the shared infrastructure prefab if UIBase has no instance, always creates the
 * map scene loader, and gives it this scene's light.
 */
using UnityEngine;

public class InfrastructureLoader : MonoBehaviour {

	public Light SceneLoaderLight;
	
	void Awake() {
		if (UIBase.instance == null) {
			Instantiate(Resources.Load("Prefabs/MainInfrastructure"));
		}
		Instantiate(Resources.Load("Prefabs/MapSceneLoader"));
		SceneLoader.instance.mainLight = SceneLoaderLight;
	}
}
