/*
 * On Low or Middle quality, or in OrcArena, adds a textured shadow sprite under the chest, turned
 * 90 degrees on x so it lies flat and yawed 340.
 */
using UnityEngine;

public class ChestBlobShadow : MonoBehaviour {

	void Start () {
		if (QualityManager.currentQualityLevel == QualityManager.QualityLevels.Low || QualityManager.currentQualityLevel == QualityManager.QualityLevels.Middle || Application.loadedLevelName == "OrcArena")
		{
			GameObject shadow = SpriteCreator.createTexturedSprite("Shadow", new Vector2(1.8f, 1.3f), Resources.Load("Character_new/Materials/Shadow2") as Material);
			shadow.transform.parent = this.transform;
			shadow.transform.localPosition = new Vector3(0, 0, 0);
			shadow.transform.eulerAngles = new Vector3(90, 340, 0);
		}
	}
}
