/*
 * Sets up the damage-zone glow in Awake. The glow gets a rotation and a ping-pong scale component,
 * 0.8 alpha, and a timer callback that drives its scale with a sine curve.
 */
using UnityEngine;

public class DamageZoneElement : MonoBehaviour
{
    public GameObject glow;
    public GameObject dmg_icon;

    void Awake()
    {
        this.glow.AddComponent<RotateScript>().rotateSpeedZ = -15;
        this.glow.AddComponent<ScaleScript>().Initialize
        (0.5f, 1.0f, 1.3f, ScaleScript.ScaleType.PinPong);

        this.glow.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0.8f);

        Timer.Add(-1, 0.25f, delegate(float animationTime) 
        {
            // Guards against the glow being destroyed while the timer still fires. Scale is
            // sin(0.7πt)/sin(0.7π): 0 at t=0, exactly 1 at t=1, with a peak near 1.24 around
            // t≈0.71.
            if(this.glow != null)
                this.glow.transform.localScale = Vector3.one * (Mathf.Sin(animationTime * 3.1416f * 0.7f) / Mathf.Sin(3.1416f * 0.7f));
        });
    }
}
