/*
 * Dialog presenting the guardian mode. A tap-to-continue label fades in, and closing is allowed
 * only once that fade ends. The first allowed back or close fades the girl and hides the dialog.
 * It then rotates the map to the first existing guardian point, sets the guardian guide state to
 * 2, pops the marker in and hides the layer; when hiding finishes, the guide sequence resumes.
 * isCanBeClosed and state together make the close sequence run once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideGuardianModePresentLayer : BaseLayer
{
    /// <summary>
    /// Set only by the completion of the label fade, so earlier clicks do nothing.
    /// </summary>
    private bool isCanBeClosed;
    public Text helpText;
    public Text tapToContinueText;
    public DialogComponent dialog;
    public Image girl;
    /// <summary>
    /// 0 until the close sequence starts, then 1. Init sets it to 0, and nothing in this class sets
    /// it back after the close.
    /// </summary>
    private int state;

    protected override void Init()
    {
        base.depth_level = 30;
        state = 0;
    }

    protected override void OnShow()
    {
        this.OnResize();
        this.HandleBackAction();
        this.dialog.ShowContent();
        tapToContinueText.color = new Color(1f, 1f, 1f, 0f);
        Timer.Add(-3f, 0.6f,
            delegate (float anim)
            {
                tapToContinueText.color = new Color(1f, 1f, 1f, anim);
            },
            delegate()
            {
                tapToContinueText.color = new Color(1f, 1f, 1f, 1f);
                this.isCanBeClosed = true;
            }
            );
    }

    protected override void OnFinishHiding()
    {
        GuideManager.GuidesSequenceLoop();
    }

    public override bool OnBackActionApply()
    {
        if (isCanBeClosed && state == 0)
        {
            // Set at once, before the animations, so repeat clicks during the fade do nothing.
            state = 1;
            Timer.Add(0.3f, delegate (float anim)
            {
                girl.color = new Color(1f, 1f, 1f, 1f-anim);
            });
            dialog.HideContent(delegate ()
            {
                state = 1;
                int guardianMarkerIndex = 1;
                // Takes the first of Guardian_0 to Guardian_9 that exists; when none exists, the
                // name falls back to Guardian_1.
                for (int i = 0; i < 10; ++ i)
                {
                    if (MapCatalog.IsMapPointExist("Guardian_" + i))
                    {
                        guardianMarkerIndex = i;
                        break;
                    }
                }
                string guardianMarkerName = "Guardian_" + (guardianMarkerIndex);                
                MapController.RotateMap(MapController.angle, MapCatalog.GetPoint(guardianMarkerName).position.y, delegate ()
                    {
                        PlayerData.preferences.guides.SetGuideState("GuardianPresentation", 2);
                        MapController.instance.UpdateVisibleObjects();
                        MapController.SetMarkerUnlockedAnimation(guardianMarkerName);
                        GameObject guardianMarker = MapController.GetMarkerObject(guardianMarkerName);
                        // The marker starts at zero scale so the pop below grows it from nothing.
                        guardianMarker.transform.localScale = Vector3.zero;
                        Timer.Add(0.5f, delegate (float animationTime)
                        {
                            // With t running from 0 to 1, scale = sin(0.7πt)/sin(0.7π). That gives
                            // 0 at the start, about 1/0.81 ≈ 1.24 near t ≈ 0.71 and exactly 1 at
                            // the end, so the marker overshoots and settles.
                            guardianMarker.transform.localScale = Vector3.one * Mathf.Sin(animationTime * 0.7f * Mathf.PI) / Mathf.Sin(0.7f * Mathf.PI);
                        },
                        delegate ()
                        {
                            MapController.AnimatePointChanges();                            
                        });                        
                        // Called right after the pop starts, inside the map rotation callback, so
                        // the layer hides while the marker is still animating.
                        Hide();
                        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideGuardianBattle);
                });
            });
        }
        return true;
    }

    /// <summary>
    /// The close button shares the back path and its guards.
    /// </summary>
    public void OnCloseButtonClick()
    {
        OnBackActionApply();
    }

    protected override void OnResize()
    {
        helpText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);
    }
}
