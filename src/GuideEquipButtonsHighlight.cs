/*
 * Freezes the ScrollRect of ShopEntryLayer while this highlight is shown and unfreezes it once
 * hiding finishes. When no ShopEntryLayer instance exists, both steps are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideEquipButtonsHighlight : BaseLayer
{
    protected override void Init()
    {
        depth_level = 30;
    }

    protected override void OnShow()
    {
        if (ShopEntryLayer.instance != null)
        {
            ShopEntryLayer.instance.GetComponent<ScrollRect>().enabled = false;
        }
    }

    protected override void OnFinishHiding()
    {
        if (ShopEntryLayer.instance != null)
        {
            ShopEntryLayer.instance.GetComponent<ScrollRect>().enabled = true;
        }
    }
}
