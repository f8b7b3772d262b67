/*
 * Fits a button's highlight effects to its parent's scale and switches them on and off. Start
 * stores the base local scales of the two shield renderers or, if those are not both assigned, of
 * the resources circle and flare. It multiplies them by the parent's local scale, and Update
 * repeats that whenever the parent scale changes. ShowButtonEffect keeps the green and red shields
 * mutually exclusive, runs the tint fade for resources and records the requested visibility for
 * IsVisibe. Awake stores the latest instance statically.
 */
using UnityEngine;

public class ButtonEffects : MonoBehaviour {

    public enum EffectType
    {
        GreenShield,
        RedShield,
        Resources
    }

    public static ButtonEffects instance;

    public Renderer green_effect_object;
    public Renderer red_effect_object;

    public Renderer resources_circle;
    public Renderer resources_flire;

    /// <summary>
    /// Holds this object's own Transform, since GetComponentInParent checks the object itself
    /// first; its parent supplies the scale.
    /// </summary>
    Transform parent_transform;

    /// <summary>
    /// Last parent scale applied, so Update rescales only when it changes.
    /// </summary>
    Vector3 parental_scale;

    Vector3 parental_position;

    Vector3 base_position;

    /// <summary>
    /// Scales captured in Start; effects are set to base times parent scale, so repeated parent
    /// changes do not compound.
    /// </summary>
    Vector3 base_red_effect_scale;

    Vector3 base_green_effect_scale;

    Vector3 base_circle_scale;

    Vector3 base_flire_scale;

    float start_time, distance_length, distance_covered;

    bool isVisibile;

    void Awake()
    {
        instance = this;
    }

    void Start () {
        parent_transform = GetComponentInParent<Transform>();
        // Throws if this object has no parent, since every scale lookup goes through
        // parent_transform.parent.
        parental_scale = parent_transform.parent.localScale;

        Vector3 base_scale = new Vector3(1, 1, 1);

        // Shields take precedence: when both are assigned, the resources renderers are never
        // scaled, here or in Update.
        if (red_effect_object != null && green_effect_object != null)
        {
            base_red_effect_scale = red_effect_object.transform.localScale;
            base_green_effect_scale = green_effect_object.transform.localScale;

            // A parent scale of (1,1,1) leaves effects unchanged; otherwise each axis multiplies,
            // e.g. base (2,2,2) under parent (0.5,1,1) becomes (1,2,2).
            if (parent_transform.parent.localScale != base_scale)
            {
                red_effect_object.transform.localScale =  Vector3.Scale(base_red_effect_scale, parent_transform.parent.localScale);
                green_effect_object.transform.localScale = Vector3.Scale(base_green_effect_scale, parent_transform.parent.localScale);
            }
        }
        else if(resources_circle!=null && resources_flire!=null)
        {
            base_circle_scale = resources_circle.transform.localScale;
            base_flire_scale = resources_flire.transform.localScale;
            if (parent_transform.parent.localScale != base_scale)
            {
                resources_circle.transform.localScale = Vector3.Scale(resources_circle.transform.localScale, parent_transform.parent.localScale);
                resources_flire.transform.localScale = Vector3.Scale(resources_flire.transform.localScale, parent_transform.parent.localScale);
            }
        }

    }

    /// <summary>
    /// Smoothes the show hide effect.
    /// </summary>
    /// <param name="visibility"> if set to <c>true</c> visibility.</param>
    private void SmoothShowHideEffect(bool visibility)
    {

            // Both loops finish inside this one call, so the alpha reaches its end value within a
            // single frame; writes go to shared materials and so reach every renderer using them.
            if (resources_circle != null && resources_flire != null)
            {
                float step = 0.05f;

                if (visibility)
                {
                    // Showing restarts from alpha 0 and adds 0.05 per pass, reading back the
                    // circle's alpha each time, so it stops near 0.5 after about ten passes, and
                    // the flare gets the same value.
                    resources_circle.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0));
                    resources_flire.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0));
                    float alpha_full = 0.0f;
                    while (alpha_full < 0.5f)
                    {
                        alpha_full = resources_circle.sharedMaterial.GetColor("_TintColor").a + step;
                        Color color = new Color(0.5f, 0.5f, 0.5f, alpha_full);
                        resources_circle.sharedMaterial.SetColor("_TintColor", color);
                        resources_flire.sharedMaterial.SetColor("_TintColor", color);
                    }
                }
                else {
                    // Hiding steps down 0.05 from the current alpha until it reaches zero or just
                    // below, e.g. 0.5 ends near 0 after about ten passes.
                    float alpha_zero = resources_circle.sharedMaterial.GetColor("_TintColor").a;
                    while (alpha_zero > 0.0f)
                    {
                         alpha_zero = resources_circle.sharedMaterial.GetColor("_TintColor").a - step;
                        Color color = new Color(0.5f, 0.5f, 0.5f, alpha_zero);
                        resources_circle.sharedMaterial.SetColor("_TintColor", color);
                        resources_flire.sharedMaterial.SetColor("_TintColor", color);
                    }
                        
                }
            }
    }
    /// <summary>
    /// Needs Start to have set parent_transform; comparing with the last applied parent scale
    /// limits rescaling to once per change.
    /// </summary>
    void Update () {
        if (parental_scale != parent_transform.parent.localScale) {

            if (red_effect_object != null && green_effect_object != null)
            {
                red_effect_object.transform.localScale = Vector3.Scale(base_red_effect_scale, parent_transform.parent.localScale);
                green_effect_object.transform.localScale = Vector3.Scale(base_green_effect_scale, parent_transform.parent.localScale);
            }
            else if (resources_circle != null && resources_flire != null)
            {
                resources_circle.transform.localScale = Vector3.Scale(base_circle_scale, parent_transform.parent.localScale);
                resources_flire.transform.localScale = Vector3.Scale(base_flire_scale, parent_transform.parent.localScale);
            }

            parental_scale = parent_transform.parent.localScale;
        }
    }

    /// <summary>
    /// Showing one shield always hides the other, and passing false hides both shields. For
    /// Resources the fade runs before the whole object is toggled, so hiding also deactivates this
    /// component and stops its Update.
    /// </summary>
    public void ShowButtonEffect (EffectType effect_type, bool visibility = true)
    {
        switch (effect_type)
        {
            case EffectType.GreenShield:
                green_effect_object.gameObject.SetActive(visibility);
                red_effect_object.gameObject.SetActive(false);
                break;
            case EffectType.RedShield:
                red_effect_object.gameObject.SetActive(visibility);
                green_effect_object.gameObject.SetActive(false);
                break;
            case EffectType.Resources:
                SmoothShowHideEffect(visibility);
                gameObject.SetActive(visibility);

                break;
            default:
                break;
        }

        // Records the last requested visibility for any type, which IsVisibe reports.
        isVisibile = visibility;

    }

    public bool IsVisibe
    {
        get
        {
            return isVisibile;
        }
    }

}
