/*
 * Keeps one MetaMenu object, found or created on first access, shares its RectTransform as
 * canvasRect, and derives a scale factor from the screen aspect.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetaMenu : MonoBehaviour
  {
 
    public static float aspect_ratio_k = 1f;
   

    private static MetaMenu _instance;
    public static MetaMenu instance
    {
      get
      {
        if (_instance == null)
        {
          GameObject meta_menu = GameObject.Find("/MetaMenu");

          if (meta_menu == null)
          {
            meta_menu = new GameObject("MetaMenu");
          }

          _instance = meta_menu.GetComponent<MetaMenu>();
          if (_instance == null)
          {
            _instance = meta_menu.AddComponent<MetaMenu>();
          }
        }
        return _instance;
      }
    }

 

  public static RectTransform canvasRect;


    void Awake()
  {

    
    // Only the first instance clears its children; they are gathered into a list first so
    // destroying them does not disturb the transform enumeration.
    if (_instance == null)
    {
      _instance = this;

      List<GameObject> destroiable = new List<GameObject>();

      foreach (Transform child in transform)
      {
        destroiable.Add(child.gameObject);
      }

      for (int i = 0; i < destroiable.Count; i++)
      {
        DestroyImmediate(destroiable[i]);
      }
    }
    canvasRect = _instance.GetComponent<RectTransform>();
    RecalcAspectRatioK();
  }



    public void RecalcAspectRatioK()
    {
        float k1 = (4f / 3f);
        float k2 = (16f / 9f);
        float aspect = (float)Screen.width / (float)Screen.height;
        // Maps aspect from 4:3 to 16:9 onto 1.0 to 1.25. For 16:10, (1.6 - 1.333) / 0.444 = 0.6
        // gives 1.15; narrower screens clamp to 1 and wider ones to 1.25.
        float fixed_k = Mathf.Clamp01((aspect - k1) / (k2 - k1));

        aspect_ratio_k = 1f + 0.25f * fixed_k;
    }
}
