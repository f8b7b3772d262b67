/*
 * Eases a uniform local scale from startScale to endScale over scaleSpeed seconds. Initialize arms
 * a run and is ignored while one is running, and Start applies the current scale. Update then
 * advances timer and, at the end, stops (Once), swaps the ends and repeats (PinPong), or swaps
 * once and then finishes as Once (Bounce).
 */
using UnityEngine;


public class ScaleScript : MonoBehaviour
{
    public enum ScaleType
    {
        Once, PinPong, Bounce
    }
    
    Transform objectTransform;
    Vector3 objetScale = new Vector3(1,1,1);

    public float scaleSpeed = 1f;
    public float startScale = 1f;
    public float endScale = 1f;
    public float timer;

    ScaleType scaleMode = ScaleType.Once;

    bool isNeedScale;

    /// <summary>
    /// The default mode here is PinPong, unlike the field's Once. If this is called before Start,
    /// the start scale is what Start applies to the object.
    /// </summary>
    public void Initialize(float newScaleSpeed, float newStartscale, float newEndScale, ScaleType newScaleMode = ScaleType.PinPong)
    {
        if (!isNeedScale)
        {
            scaleMode = newScaleMode;

            scaleSpeed = newScaleSpeed;
            startScale = newStartscale;
            endScale = newEndScale;

            objetScale.x = startScale;
            objetScale.y = startScale;
            objetScale.z = startScale;

            isNeedScale = true;
            timer = 0f;
        }
    }
    
    void Start()
    {
        objectTransform = transform;
        objectTransform.localScale = objetScale;
    }

    void Update()
    {
        if (objectTransform != null && isNeedScale)
        {
            if (timer < scaleSpeed)
            {
                timer += Time.deltaTime;
                if (timer > scaleSpeed)
                    timer = scaleSpeed;
            }
            else
            {
                if (scaleMode == ScaleType.PinPong)
                {
                    timer = 0f;                    
                    float v = endScale;
                    endScale = startScale;
                    startScale = v;
                }
                else if (scaleMode == ScaleType.Once)
                    isNeedScale = false;
                else if (scaleMode == ScaleType.Bounce)
                {
                    // Bounce plays forward and back once: after this swap the mode becomes Once,
                    // so the next end stops it. For example, 1 to 2 runs 1, then 2, then back to
                    // 1.
                    timer = 0f;                    
                    float v = endScale;
                    endScale = startScale;
                    startScale = v;
                    scaleMode = ScaleType.Once;
                }
            }


            // The fraction is timer / scaleSpeed: with scaleSpeed 0.5 and timer 0.25, scaling from
            // 1 to 3 gives 2 on every axis.
            objetScale.x = Mathf.Lerp(startScale, endScale, timer / scaleSpeed);
            objetScale.y = Mathf.Lerp(startScale, endScale, timer / scaleSpeed);
            objetScale.z = Mathf.Lerp(startScale, endScale, timer / scaleSpeed);
            
            objectTransform.localScale = objetScale;
        }
    }
}
