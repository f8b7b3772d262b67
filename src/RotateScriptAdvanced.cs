/*
 * Eases the object's local Euler angles from startAngle to endAngle over rotateSpeed seconds,
 * interpolating each axis separately. Initialize arms a run and is ignored while one is active.
 * Start applies the starting pose. Update then advances timer and, at the end, either stops (Once)
 * or swaps the two angles and restarts (PinPong).
 */
using UnityEngine;


public class RotateScriptAdvanced : MonoBehaviour
{
    public enum RotateType
    {
        Once, PinPong, Bounce
    }

    private RotateType rotateMode = RotateType.Once;

    Transform objectTransform;
    Vector3 objetRotate = new Vector3(1, 1, 1);    
    public Vector3 startAngle = new Vector3();
    public Vector3 endAngle = new Vector3();

    public float rotateSpeed;
   
    public float timer;

    private bool isNeedRotate;

    /// <summary>
    /// This only takes effect when no rotation is running. If it is called before Start, Start
    /// snaps the object to newStartAngle.
    /// </summary>
    public void Initialize(float newRotateSpeed, Vector3 newStartAngle, Vector3 newEndAngle, RotateType newRotateMode = RotateType.Once)
    {
        if (!isNeedRotate)
        {
            rotateMode = newRotateMode;

            rotateSpeed = newRotateSpeed;
            startAngle = newStartAngle;
            endAngle = newEndAngle;

            objetRotate = newStartAngle;

            isNeedRotate = true;
            timer = 0f;
        }
    }

    // Use this for initialization
    void Start()
    {
        objectTransform = transform;
        objectTransform.localEulerAngles = objetRotate;
    }

    // Update is called once per frame
    void Update()
    {
        if (objectTransform != null && isNeedRotate)
        {
            // rotateSpeed acts as a duration: timer is clamped to it, so the fraction below never
            // passes 1.
            if (timer < rotateSpeed)
            {
                timer += Time.deltaTime;
                if (timer > rotateSpeed)
                    timer = rotateSpeed;
            }
            else
            {
                if (rotateMode == RotateType.PinPong)
                {
                    // Swapping the ends and zeroing timer makes the next frame interpolate back
                    // the other way.
                    timer = 0f;
                    Vector3 v = endAngle;
                    endAngle = startAngle;
                    startAngle = v;
                    
                }
                else if (rotateMode == RotateType.Once)
                    isNeedRotate = false;
                else if (rotateMode == RotateType.Bounce)
                {
                }
            }

            // With rotateSpeed 2 and timer 1 the fraction is 0.5, so an x going from 0 to 90
            // becomes 45. Once still runs this step on its final frame with timer equal to
            // rotateSpeed, which lands exactly on endAngle.
            objetRotate.x = Mathf.Lerp(startAngle.x, endAngle.x, timer / rotateSpeed);
            objetRotate.y = Mathf.Lerp(startAngle.y, endAngle.y, timer / rotateSpeed);
            objetRotate.z = Mathf.Lerp(startAngle.z, endAngle.z, timer / rotateSpeed);
            objectTransform.localEulerAngles = objetRotate;
        }
    }
}
