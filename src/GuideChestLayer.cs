/*
 * Overlay for the chest guide. After a one-second delay it reveals a hand that taps at three chest
 * positions in turn and fades in the hint text. When a chest is picked, it passes the pick to
 * ChestLayer, fades the hint, hides the hand and then hides itself. The static isChestOpened flag
 * is shared by the tap loop and the click handler, and every step of the loop checks it, so
 * setting it in OnChestClicked stops the loop at its next step.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideChestLayer : BaseLayer
{
		[SerializeField]
		private GuideHandComponent helpHand;

		[SerializeField]
		private Text guideText;

    /// <summary>
    /// Static, so it is shared by every instance; OnShow resets it to false each time the layer
    /// appears.
    /// </summary>
    public static bool isChestOpened = false;

    protected override void Init()
    {
        depth_level = 50;
    }

    protected override void OnShow()
    {
        isChestOpened = false;
        helpHand.gameObject.SetActive(false);
        Timer.Add(1f, delegate
        {
            helpHand.gameObject.SetActive(true);
            helpHand.HideHand(1f);
            StartClickSequence();
            // The hint starts fully transparent and its alpha follows the 0.5-second animation
            // value up to opaque.
            guideText.color = new Color(1f, 1f, 1f, 0f);
            Timer.Add(0.5f, delegate (float anim) 
            {
                guideText.color = new Color(1f, 1f, 1f, anim);
            });
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G908ChestScreen);
        });

    }

    /// <summary>
    /// Moves the hand through x = 0, 380 and -380 at y = -220, 2.6 seconds per position, then calls
    /// itself to start over. For example, a click 3 seconds after the start lands during the 380
    /// step, so the -380 step never runs.
    /// </summary>
    public void StartClickSequence()
    {
        if (!isChestOpened)
        {
            helpHand.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -220f);
            helpHand.StartHideClickAnimation();
            Timer.Add(2.6f, delegate
            {
                if (!isChestOpened)
                {
                    helpHand.GetComponent<RectTransform>().anchoredPosition = new Vector2(380f, -220f);
                    helpHand.StartHideClickAnimation();
                    Timer.Add(2.6f, delegate
                    {
                        if (!isChestOpened)
                        {
                            helpHand.GetComponent<RectTransform>().anchoredPosition = new Vector2(-380f, -220f);
                            helpHand.StartHideClickAnimation();
                            Timer.Add(2.6f, delegate
                            {
                                if (!isChestOpened)
                                {
                                    StartClickSequence();
                                }
                            });
                        }
                    });
                }
            });
        }
    }
    public void OnChestClicked(int num)
    {
        if (isChestOpened)
        {
            return;
        }
        // Set before the ChestLayer check, so later clicks are ignored even when ChestLayer was
        // not displayed and nothing was opened.
        isChestOpened = true;

        if (IsDisplayed<ChestLayer>())
        {
            ChestLayer chestLayer = (ChestLayer)BaseLayer.registered_layers[typeof(ChestLayer)];
            chestLayer.OnChestClick(num, true);
            // The hint is forced opaque, then faded to 0 over 0.5 seconds, and pinned at 0 when
            // the fade completes.
            guideText.color = new Color(1f, 1f, 1f, 1f);
            Timer.Add(0.5f, delegate (float anim)
            {
                guideText.color = new Color(1f, 1f, 1f, 1f-anim);
            }, delegate
            {
               guideText.color = new Color(1f, 1f, 1f, 0f); 
            });

            helpHand.StartHidingAnimation(new ResultAction(() => {
                this.Hide();                
            }));
            // The guide is recorded as done only on this path, where ChestLayer received the
            // click.
            PlayerData.Guides["chest_guide"] = 1;
            
        }
        // Sent only for the first click of a showing, because repeat clicks return early above.
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G909SelectChest, num);
    }

}
