/*
 * Animates a UI dialog open and closed, each direction in two timed phases. Opening first grows
 * the content panel's height, scales the borders vertically and darkens a black fader, then fades
 * the content's canvas renderers in. Closing runs the same phases in the reverse order. While a
 * phase runs, its timer sits in showing_timer or hiding_timer, and the completion callback runs
 * after the last phase. Child WhiteButtons have color management switched off for the whole
 * animation.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using JetBrains.Annotations;

public class DialogComponent : BaseComponent
{
    public Image image_fader;

    /// <summary>
    /// Full panel height at the end of opening; the height is lerped between 0 and this value.
    /// </summary>
    public float contentHeight = 400;
    public Image topBorder;
    public Image bottomBorder;
    public Image contentMainPart;

    public RectTransform topBorderRect;
    public RectTransform bottomBorderRect;

    public RectTransform contentPanelRect;
    public RectTransform contentRect;

    public UnityEvent onBackPressedEvent;

    public Button button_close;
  
    /// <summary>
    /// originalAlpha is shifted by one index, so originalAlpha[i - 1] holds the stored alpha of
    /// trackedRenderers[i].
    /// </summary>
    private CanvasRenderer[] trackedRenderers;
    public float[] originalAlpha;

    public bool is_showed = false;

    private TimerUnit hiding_timer;
    private TimerUnit showing_timer;

    public bool is_hiding
    {
        get
        {
            return hiding_timer != null;
        }
    }

    public bool is_showing
    {
        get { return showing_timer != null; }
    }

    /// <summary>
    /// While this is false, OnBackPressed does nothing.
    /// </summary>
    public bool is_bg_exit_enabled = false;
    

    public void OnBackPressed()
    {
        if (onBackPressedEvent != null && is_bg_exit_enabled)
        {
            onBackPressedEvent.Invoke();
        }
    }

    public void HideContent(Action onHideFinished = null)
    {
        // A close that is already running is left alone, so repeated calls don't stack timers or
        // callbacks.
        if (hiding_timer != null)
        {
            return;
        }

        WhiteButton[] buttonsScript = GetComponentsInChildren<WhiteButton>();
        for (int i = 0; i < buttonsScript.Length; ++i)
        {
            buttonsScript[i].isNeedManageColor = false;
        }

        if (button_close != null)
        {
            ColorBlock cb = button_close.colors;
            // A transparent normal color hides the close button for the whole close, and opening
            // sets it back to white only when it ends.
            cb.normalColor = new Color(1, 1, 1, 0);
            button_close.colors = cb;
        }
        {
            hiding_timer = Timer.Add(0.15f, (animationTime3) =>
            {
                SetAlphaForContent(Mathf.Lerp(1, 0, animationTime3));
            },
            () =>

            {
                // The second phase replaces hiding_timer, so is_hiding stays true across both
                // phases.
                hiding_timer = Timer.Add(0.25f, (animationTime) =>
               {
                   contentPanelRect.sizeDelta = new Vector2(0, Mathf.Lerp(contentHeight, 0, animationTime));

                   if (topBorderRect != null)
                   {
                       topBorderRect.localScale = new Vector3(1, Mathf.Lerp(1, 0, animationTime), 1);
                       bottomBorderRect.localScale = new Vector3(1, Mathf.Lerp(1, 0, animationTime), 1);
                   }
                   // Fader alpha runs from 120/255 (about 0.47) down to 0; at progress 0.5 it is
                   // 60/255, about 0.24.
                   image_fader.color = new Color(0, 0, 0, (1 - animationTime) * 120 / 255);
               },
                () =>
                {
                    //Set buttons is active 
                    for (int i = 0; i < buttonsScript.Length; ++i)
                    {
                        // Buttons may have been destroyed during the animation, so each one is
                        // null-checked.
                        if (buttonsScript[i] != null)
                        {
                            buttonsScript[i].isNeedManageColor = true;
                        }
                    }

                    hiding_timer = null;
                    is_showed = false;
                    if (onHideFinished != null)
                    {
                        onHideFinished.Invoke();
                    }
                });
            });
        }
    }

    public void ShowContent(Action onShowFinished = null)
    {
        // The start state is reset before any timer runs: panel tint at 0.85, fader clear, borders
        // flat and content invisible.
        SetDialogAlpha();
        image_fader.color = new Color(0,0,0,0);

        if (topBorderRect != null)
        {
            topBorderRect.localScale = new Vector3(1, 0, 1);
            bottomBorderRect.localScale = new Vector3(1, 0, 1);   
        }
        SetAlphaForContent(0);

        float time = .25f;
        float timer2 = .15f;
        // Opening during a close stops the close and cuts both phases to 0.01 s, so the dialog
        // snaps open almost at once.
        if (hiding_timer != null)
        {
            Timer.Stop(ref hiding_timer);
            time = .01f;
            timer2 = .01f;
        }
        WhiteButton[] buttonsScript = GetComponentsInChildren<WhiteButton>();
        for (int i = 0; i < buttonsScript.Length; ++i)
        {
            buttonsScript[i].isNeedManageColor = false;
        }

        showing_timer = Timer.Add(time, (animationTime) =>
        {
            {
                contentPanelRect.sizeDelta = new Vector2(0, Mathf.Lerp(0, contentHeight, animationTime));

                if (topBorderRect != null)
                {
                    topBorderRect.localScale = new Vector3(1, Mathf.Lerp(0, 1, animationTime), 1);
                    bottomBorderRect.localScale = new Vector3(1, Mathf.Lerp(0, 1, animationTime), 1);
                }
                image_fader.color = new Color(0, 0, 0, animationTime * 120 / 255);
            }
        },
        () =>
        {
            showing_timer = Timer.Add(timer2, (animationTime3) =>
            {
                SetAlphaForContent(Mathf.Lerp(0, 1, animationTime3));
            },
            () =>
            {
                if (button_close != null)
                {
                    ColorBlock cb = button_close.colors;
                    cb.normalColor = Color.white;
                    button_close.colors = cb;
                }

                //Set buttons is active 
                for (int i = 0; i < buttonsScript.Length; ++i)
                {
                    buttonsScript[i].isNeedManageColor = true;
                }

                showing_timer = null;
                is_showed = true;
                if (onShowFinished != null)
                {
                    onShowFinished.Invoke();
                }


            });
        });
    }

    /// <summary>
    /// Builds the cache if it is empty, and rebuilds it if any cached entry is null. Each renderer
    /// after the first is then set to alphaValue times its stored alpha, so 0.5 on a renderer
    /// stored at 0.8 gives 0.4.
    /// </summary>
    public void SetAlphaForContent(float alphaValue)
    {
     
      
        if (trackedRenderers == null || trackedRenderers.Length == 0)
        {
            GetTrackedRenderers();
        }
        else
        {
            for (int i = 0; i < trackedRenderers.Length; ++i)
            {
                if (trackedRenderers[i] == null)
                {
                    ResetTrackedRenderers();
                }
            }
        }

        if (trackedRenderers != null)
        {
            // The loop starts at 1, so the first renderer returned is skipped and keeps its alpha.
            for (int i = 1; i < trackedRenderers.Length; ++i)
            {
                trackedRenderers[i].SetAlpha(alphaValue * originalAlpha[i - 1]);
              
            }
        }
    


     
    }

    /// <summary>
    /// Caches contentRect's renderers, including inactive ones, and records each alpha as the full
    /// value for later fades. Does nothing if a cache already exists.
    /// </summary>
    public void GetTrackedRenderers()
    {
        if (trackedRenderers != null && trackedRenderers.Length>0)
        {
            return;
        }

        trackedRenderers = contentRect.GetComponentsInChildren<CanvasRenderer>(true);
        originalAlpha = new float[trackedRenderers.Length-1];
        for (int i = 1; i < trackedRenderers.Length; ++i)
        {
            originalAlpha[i-1] = trackedRenderers[i].GetAlpha();
        }
    }

    /// <summary>
    /// Puts each surviving renderer back at its stored alpha before dropping the cache, so the
    /// rebuilt cache reads full alphas instead of faded ones.
    /// </summary>
    public void ResetTrackedRenderers()
    {
        if (trackedRenderers != null)
        {
            for (int i = 1; i < trackedRenderers.Length; ++i)
            {
                if (trackedRenderers[i] != null)
                {
                    trackedRenderers[i].SetAlpha(originalAlpha[i - 1]);
                }
            }

            trackedRenderers = null;
        }
        GetTrackedRenderers();
    }

    public void SetDialogAlpha(float alpha = 0.85f)
    {
        if (contentMainPart != null)
        {
            Color tempColor = new Color(1, 1, 1, alpha);
            contentMainPart.color = tempColor;
            bottomBorder.color = tempColor;
            topBorder.color = tempColor;
        }
    }

    /// <summary>
    /// Hides the base class Awake. Starts with the panel collapsed and takes the Images from their
    /// RectTransforms, replacing any values set in the inspector.
    /// </summary>
    private new void Awake()
    {
        contentPanelRect.sizeDelta = new Vector2(0, 0);
        contentMainPart = contentRect.GetComponent<Image>();
        // topBorderRect alone decides whether both borders are used, and the animations check it
        // the same way.
        if (topBorderRect != null)
        {
            topBorder = topBorderRect.GetComponent<Image>();
            bottomBorder = bottomBorderRect.GetComponent<Image>();
        }
    }
}
