/*
 * Clan guide dialog with a character image. Showing it marks the clan guide as seen. The back
 * action and the close button both fade the image while the dialog hides, and the layer closes
 * when the dialog hide finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuideClanLayer : BaseLayer
{
    public ImageLoader karl;
    public DialogComponent dialog;
    public Text tapToContinueText;
    /// <summary>
    /// True only while clanId equals -1 and the "clan_guide" entry is 0. OnShow sets that entry to
    /// 1, so this turns false after the first showing.
    /// </summary>
    public static bool IsNeedShowClanGuide()
    {
        return PlayerData.preferences.clanId == -1 && PlayerData.preferences.guides["clan_guide"] == 0;
    }
    
    protected override void Init()
    {
        depth_level = 30;
    }

    protected override void OnShow()
    {
        // Marked at show time, so closing the guide early still counts as seen.
        PlayerData.preferences.guides["clan_guide"] = 1;
        dialog.gameObject.SetActive(false);
        Timer.Add(0.5f, delegate ()
        {
            dialog.gameObject.SetActive(true);
            dialog.ShowContent(null);
            karl.ShowImage(null);
        });
        tapToContinueText.color = new Color(1f, 1f, 1f, 0f);
        Timer.Add(-3f, 0.6f,
            delegate (float anim)
            {
                tapToContinueText.color = new Color(1f, 1f, 1f, anim);
            },
            delegate ()
            {
                tapToContinueText.color = new Color(1f, 1f, 1f, 1f);
            }
            );
        HandleBackAction();
    }

    private void HideAll()
    {
        Timer.Add(0.3f, delegate (float anim)
        {
            karl.SetImgeColorAlpha(1 - anim);
        },
        delegate
        {
            karl.SetImgeColorAlpha(0);            
        });
        // The layer hides only when the dialog's hide completes, which runs alongside the
        // 0.3-second image fade above.
        this.dialog.HideContent(new Action(() =>
        {
            this.Hide();
        }));
    }

    public override bool OnBackActionApply()
    {
        HideAll();
        return true;
    }

    public void OnCloseGuideClick()
    {
        HideAll();
    }
}
