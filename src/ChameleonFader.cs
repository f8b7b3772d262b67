/*
 * Overlays two raw images on a source Image so they show the same texture, color and
 * screen-aligned part of it, one as a solid strip and one as an adjoining strip drawn with a
 * faded-alpha material. FadeTo copies the source's sprite texture and color, SetSize resizes both
 * strips, and both end in UpdateUV. UpdateUV turns the strips' rects into uvRects relative to the
 * source's scaled rect, then passes the fade strip's vertical UV range to the material. Setup runs
 * once, from Awake or lazily from FadeTo, and is guarded by fadeout_material being null.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChameleonFader : MonoBehaviour
{
    public RawImage fill_img;
    RectTransform fill_transform;
    public RawImage fadeout_img;
    RectTransform fadeout_transform;
    Material fadeout_material;

    Image img_replica;

    void Awake()
    {
        // A null material means setup has not run yet, so FadeTo can call Awake again without
        // creating a second material.
        if (fadeout_material == null)
        {
            fill_transform = fill_img.gameObject.GetComponent<RectTransform>();
            fadeout_transform = fadeout_img.gameObject.GetComponent<RectTransform>();

            // Each fader gets its own material instance, so setting its color and UV range does
            // not affect other faders.
            fadeout_material = new Material(Shader.Find("Added/UIAlphaFaded"));
            fadeout_img.material = fadeout_material;

            Blacken();
        }
    }

    public void Blacken()
    {
        fill_img.color = Color.black;
        fadeout_img.color = Color.black;
        fadeout_material.color = Color.black;
    }

    public void Unvisible()
    {
        fill_img.color = new Color(0, 0, 0, 0);
        fadeout_img.color = new Color(0, 0, 0, 0);
        fadeout_material.color = new Color(0, 0, 0, 0);
    }

    public void FadeTo(Image source)
    {
        img_replica = source;
        // FadeTo may run before Awake on an inactive object, so setup is forced here.
        if (fadeout_material == null)
        {
            Awake();
        }

        fill_img.color = img_replica.color;
        fill_img.texture = img_replica.sprite.texture;
        fadeout_img.color = img_replica.color;
        fadeout_img.texture = img_replica.sprite.texture;
        fadeout_material.color = img_replica.color;
        
        UpdateUV();
    }

    public void SetSize(float fill_height, float fade_height)
    {
        // Skips the UV recalculation when both heights are unchanged.
        if (fill_transform.sizeDelta.y != fill_height || fadeout_transform.sizeDelta.y != fade_height)
        {
            fill_transform.sizeDelta = new Vector2(0, fill_height);
            fadeout_transform.sizeDelta = new Vector2(0, fade_height);
            UpdateUV();
        }
    }

    public void UpdateUV()
    {
        if (img_replica == null)
        {
            return;
        }
        
        RectTransform r_tr = img_replica.rectTransform;
        float cs_height = MetaMenu.canvasRect.sizeDelta.y;
        // Gives -1 when the fill strip is anchored in the lower half of its parent, which flips
        // the vertical offsets below.
        float cs_mul = fill_transform.anchorMin.y < 0.5f ? -1 : 1;
        float cs_height_half = cs_height * 0.5f * cs_mul;
        float anchor_shift_x = r_tr.rect.x * r_tr.localScale.x;
        // Example: rect.y -50, scale 1, pivot.y 1 and canvas height 1000 give -50 + 0.5 * 1000 =
        // 450.
        float anchor_shift_y = r_tr.rect.y * r_tr.localScale.y + (r_tr.pivot.y * 1.0f - 0.5f) * cs_height;
        float img_width = r_tr.rect.width * r_tr.localScale.x;
        float img_height = r_tr.rect.height * r_tr.localScale.y;

        // Example: fill rect.x -50, anchor_shift_x -100 and img_width 200 give a UV x of (-50 +
        // 100) / 200 = 0.25.
        float fill_uv_x =     (fill_transform.rect.x      - anchor_shift_x) / img_width;
        float fill_uv_width = (fill_transform.rect.width) / img_width;
        float fill_uv_y =     (cs_height_half + fill_transform.rect.y      - anchor_shift_y) / img_height;
        float fill_uv_height = (fill_transform.rect.height) / img_height;

        fill_img.uvRect = new Rect(fill_uv_x, fill_uv_y, fill_uv_width, fill_uv_height);

        float fadeout_uv_x =     (fadeout_transform.rect.x      - anchor_shift_x) / img_width;
        float fadeout_uv_width = (fadeout_transform.rect.width) / img_width;
        // Moves the fade strip one fill height further along the flip direction, so it starts
        // where the fill strip ends.
        float fadeout_uv_y =     (cs_height_half - fill_transform.rect.height * cs_mul + fadeout_transform.rect.y      - anchor_shift_y) / img_height;
        float fadeout_uv_height = (fadeout_transform.rect.height) / img_height;
        fadeout_img.uvRect = new Rect(fadeout_uv_x, fadeout_uv_y, fadeout_uv_width, fadeout_uv_height);

        // The start edge is the fade strip's top UV when cs_mul is positive and its bottom UV
        // otherwise. Example: UV y 0.6 and height 0.1 give start 0.7 and finish 0.6 when cs_mul is
        // positive.
        if (cs_mul > 0)
        {
            fadeout_material.SetFloat("_StartUVy", fadeout_uv_y + fadeout_uv_height);
            fadeout_material.SetFloat("_FinishUVy", fadeout_uv_y);
        }
        else {
            fadeout_material.SetFloat("_StartUVy", fadeout_uv_y);
            fadeout_material.SetFloat("_FinishUVy", fadeout_uv_y + fadeout_uv_height);
        }
    }
}
