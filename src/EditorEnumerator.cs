using System;
using UnityEngine;

/**
 * This class is used to call anonimus function every frame in Editor || Play mode.
 */
[ExecuteInEditMode]
public class EditorEnumerator : MonoBehaviour
{
    public static Texture2D editorLogo;
    private Action update_act;

    public static EditorEnumerator Create(Action _act)
    {
        GameObject ee_obj = new GameObject("EditorEnumerator");
        EditorEnumerator e = ee_obj.AddComponent<EditorEnumerator>();
        e.update_act = _act;

        return e;
    }

    /* used in some cases when you need to call Update before.
       for example when you are loading commune bundle that cotains shaders */
    public void ManualUpdate()
    {
        Update();
    }
    
    [ExecuteInEditMode]
    private void Update()
    {
        if (update_act != null)
        {
            // Runs before the play-mode check, so the action still fires on that final frame.
            update_act();
        }

        if (Application.isPlaying)
        {
            Debug.Log("!!! EditorEnumerator hits playmode, removed");
            GameObject.DestroyImmediate(gameObject);
        }
    }
}
