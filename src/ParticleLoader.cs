/*
 * Instantiates one of two optional prefabs, one for the battle scene and one for the interface, as
 * a child of this object. Either method does nothing if its prefab is unset, and both end with
 * local scale one.
 */
using UnityEngine;

public class ParticleLoader : MonoBehaviour
{
    public GameObject particleForBattleScene = null;
    public GameObject particleForInterface = null;

    public void LoadBattleSceneParticle(bool isNeedKeepTransform = false)
    {
        if (particleForBattleScene != null)
        {
            GameObject newObject = Instantiate(particleForBattleScene) as GameObject;

            Vector3 oldPos, oldRotate;

            // By default the copy sits exactly on this object, with zero local position and
            // rotation.
            if (!isNeedKeepTransform)
            {
                newObject.transform.parent = transform;
                newObject.transform.localPosition = Vector3.zero;
                newObject.transform.localEulerAngles = Vector3.zero;
            }
            else
            {
                // Before parenting, the local values equal the prefab's own position and rotation.
                // Setting the parent keeps the world position and so changes the local values,
                // which is why they are written back afterwards.
                oldPos = newObject.transform.localPosition;
                oldRotate = newObject.transform.localEulerAngles;
                newObject.transform.parent = transform;
                newObject.transform.localPosition = oldPos;
                newObject.transform.localEulerAngles = oldRotate;
            }

            newObject.transform.localScale = Vector3.one;
        }
    }

    public void LoadInterfaceParticles(bool isNeedKeepTransform = false)
    {
        if (particleForInterface != null)
        {
            GameObject newObject = Instantiate(particleForInterface) as GameObject;

            Vector3 oldPos, oldRotate;

            if (!isNeedKeepTransform)
            {
                newObject.transform.parent = transform;
                newObject.transform.localPosition = Vector3.zero;
                newObject.transform.localEulerAngles = Vector3.zero;
            }
            else
            {
                oldPos = newObject.transform.localPosition;
                oldRotate = newObject.transform.localEulerAngles;
                newObject.transform.parent = transform;
                newObject.transform.localPosition = oldPos;
                newObject.transform.localEulerAngles = oldRotate;
            }

            newObject.transform.localScale = Vector3.one;
        }
    }
}
