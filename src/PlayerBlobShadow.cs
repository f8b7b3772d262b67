/*
 * Draws a flat blob-shadow sprite under a character, but only at Low or Middle quality or in the
 * "OrcArena" level; otherwise no shadow is made and Update does nothing.
 */
using UnityEngine;

//Script to draw blob shadow near player character
public class PlayerBlobShadow : MonoBehaviour
{
    public int playerindex;
    private GameObject shadow = null;
    private Transform shadowTransform = null;
    private Transform boneTransform;
	
	void Start()
    {
        boneTransform = transform;

        if (QualityManager.currentQualityLevel == QualityManager.QualityLevels.Low ||
            QualityManager.currentQualityLevel == QualityManager.QualityLevels.Middle ||
            Application.loadedLevelName == "OrcArena")
        {
            shadow = SpriteCreator.createTexturedSprite("Shadow2",
                new Vector2(2f, 1.5f),
                Resources.Load("Character_new/Materials/Shadow2")  as Material);
            shadowTransform = shadow.transform;
            // The shadow is parented to this object so it is destroyed along with it, though
            // Update sets its world pose every frame.
            shadow.transform.parent = boneTransform;
            shadowTransform.localPosition  =  new Vector3(0.0f, 0.0f, 0.0f);
        }
	}

    void Update()
    {
        if (shadow != null)
        {
            shadowTransform.eulerAngles  =  new Vector3(90.0f, 340.0f, 0.0f);
            // The fixed world rotation keeps the sprite lying on the ground whatever the bone
            // does. Height goes up by 0.01 per player (index 0 at 0.03, index 2 at 0.05), so
            // overlapping shadows do not share one height.
            shadowTransform.position  =  new Vector3(boneTransform.position.x, 0.03f + 0.01f * playerindex, boneTransform.position.z);
        }
    }
}
