/*
 * A loading-screen layer that only logs its name when shown.
 */
using UnityEngine;

public class ClanLoadingLayer : BaseLayer {

    protected override void OnShow()
    {
        Debug.Log("ClanLoadingLayer");
    }
}
