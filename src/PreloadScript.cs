/*
 * Startup scene script that immediately loads the scene named in start_level. SetProgressK lays
 * out a horizontal loading bar from a back sprite, a progress sprite and an end-cap sprite.
 */
using UnityEngine;
using System.Collections;

public class PreloadScript : MonoBehaviour
{
    public Transform baner_appstore;
    public Transform baner_gplay;
    
    public Transform lbar_back;
    public Transform lbar_progress;
    public Transform lbar_progr_end;
    public Transform[] lbar_wpoints;

    string start_level = "LoaderScene";
    private float tm_wpoints = 0.0f;
    private int transparentOffset = 0;
    public Camera cam;

    WWW www_assets;
    
    WebStores webStore = WebStores.OK;

    private enum WebStores { FB, OK, VK }

    // Use this for initialization
    IEnumerator Start()
    {
        // Loads the next scene as soon as this object starts.
        Application.LoadLevel(start_level);
        yield return true;
    }

    void Update()
    {
    }

    /// <summary>
    /// Values above 1 are clamped; values below 0 are not. With pr_k 0.5, the progress x-scale is
    /// half the back's, and its centre sits a quarter of the back's width left of the back's
    /// centre. If both sprites share the same mesh, this keeps the left edges aligned. The end cap
    /// is centred half its own width left of the back's centre, so its right edge meets the
    /// progress front.
    /// </summary>
    void SetProgressK(float pr_k)
    {
        if (pr_k > 1.0f)
            pr_k = 1.0f;

        Vector3 v_pos = lbar_back.position;
        Vector2 v_scale = lbar_back.localScale;
        Vector2 v_bounds = lbar_back.GetComponent<Renderer>().bounds.size;
        
        Vector3 v_pos2 = lbar_progress.position;
        Vector3 v_scale2 = lbar_progress.localScale;

        Vector3 v_pos3 = lbar_progr_end.position;
        Vector2 v_bounds3 = lbar_progr_end.GetComponent<Renderer>().bounds.size;

        lbar_progress.localScale = new Vector3(v_scale.x * pr_k, v_scale2.y, v_scale2.z);
        lbar_progress.position = new Vector3(v_pos.x + v_bounds.x * (0.5f * pr_k - 0.5f), v_pos2.y, v_pos2.z);
        lbar_progr_end.position = new Vector3(v_pos.x + v_bounds.x * (pr_k - 0.5f) - v_bounds3.x * 0.5f, v_pos3.y, v_pos3.z);
    }
}
