/*
 * Groups the renderers under this object by shared material and merges each group of two or more
 * into a static batch, parented under one shared root. Setting isNeedCombine triggers a single
 * combine on the next Update.
 */
using UnityEngine;
using System.Collections.Generic;


public class BatchStatic : MonoBehaviour
{
    public static GameObject mainBatchObject;
    public bool isNeedCombine;

    public Dictionary<Material, List<GameObject>> objectsForBatch4 = new Dictionary<Material, List<GameObject>>();

    void Start()
    {

    }

    public void CombineAllMeshes()
    {
        if (mainBatchObject == null)
        {
            mainBatchObject = new GameObject("MainBacthObject");
        }
        Renderer[] allChildRenderers = GetComponentsInChildren<Renderer>();
        objectsForBatch4.Clear();
        for (int i = 0; i < allChildRenderers.Length; i++)
        {
            // The dictionary is rebuilt on each call, so each object appears once in its list.
            if (!objectsForBatch4.ContainsKey(allChildRenderers[i].sharedMaterial))
            {
                objectsForBatch4[allChildRenderers[i].sharedMaterial] = new List<GameObject>();
            }
            objectsForBatch4[allChildRenderers[i].sharedMaterial].Add(allChildRenderers[i].gameObject);

        }
        int count = 0;
        foreach (KeyValuePair<Material, List<GameObject>> kvp in objectsForBatch4)
        {
            // Materials used by a single object are left uncombined.
            if (kvp.Value.Count > 1)
            {
                Debug.Log("Count " + kvp.Value.Count);
                GameObject newParent = new GameObject("ParentObjectForBatch" + count);
                newParent.transform.parent = mainBatchObject.transform;
                StaticBatchingUtility.Combine(kvp.Value.ToArray(), newParent);
                count++;
            }
        }
    }

    void Update()
    {
        if (isNeedCombine)
        {
            CombineAllMeshes();
            // The flag is cleared after the combine so it runs once per request.
            isNeedCombine = false;
        }
    }
}
