/*
 * Spins the object every frame about its local axis axe, at speed degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    Transform objectTransform;
    public float speed;
    public Vector3 axe = Vector3.right; //(1, 0, 0)

    void Awake()
    {
        objectTransform = transform;
    }

    void Update()
    {
        objectTransform.localRotation *= Quaternion.AngleAxis(speed * Time.deltaTime, axe);
    }
}
