/*
 * Shows the gold reward of a map point, either with a countdown until it is available again or
 * with a notice that the player's rank is too low. The static SetMapPoint reaches the layer
 * through the instance that Awake stores. It sets the point and state, fills the count and
 * mismatch texts, chooses what is visible, plays the show animation and only then positions the
 * row, since the row layout depends on the new text widths. Update drives the countdown from
 * PlayerData map timers and closes the dialog when it expires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class MapGoldDialoglayer : BaseLayer
{
    public static MapGoldDialoglayer instance;
    public DialogComponent contentScript;
    public Image smallGoldIcon;
    public Text goldCountText;
    public Text timeText;
    public Text titleMismatchText;
    public Text availableLabelText;

    private MapCatalog.MapPoint currentPoint;
    private BaseMapDialog.DialogState dialogState;
    private int updateSeconds;

    protected override void Init()
    {
        depth_level = 30;
    }

    /// <summary>
    /// Ignored when no layer has run Awake yet.
    /// </summary>
    public static void SetMapPoint(MapCatalog.MapPoint point, BaseMapDialog.DialogState newState)
    {
        if (instance != null)
        {
            instance.currentPoint = point;
            instance.dialogState = newState;

            instance.SetContentValues();
            instance.SetContentVisibleState();

            instance.contentScript.ShowContent(null);
            instance.SetContentPositions();
        }
    }

    public void SetContentValues()
    {
        goldCountText.text = MapCatalog.GetPoint(currentPoint.id).awardCount.ToString();
        // Passes titleNeeded minus 2 to the localized text, so titleNeeded 4 passes 2.
        titleMismatchText.text = Localizations.GetString(LocalizationEnum.MAP_GOLD_TITLE_MISATCH, currentPoint.titleNeeded - 2);
    }

    public void SetContentVisibleState()
    {
        // Resets both optional texts and background-tap exit first. Only the cooldown and mismatch
        // branches turn them back on, and they also set the reward colours to white or red.
        timeText.gameObject.SetActive(false);
        titleMismatchText.gameObject.SetActive(false);
        contentScript.is_bg_exit_enabled = false;
        if (dialogState == BaseMapDialog.DialogState.AwardInCooldown)
        {
            goldCountText.color = Color.white;
            availableLabelText.color = Color.white;

            timeText.gameObject.SetActive(true);
            contentScript.is_bg_exit_enabled = true;
        }
        else if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
        {
            goldCountText.color = Color.red;
            availableLabelText.color = Color.red;

            titleMismatchText.gameObject.SetActive(true);
            contentScript.is_bg_exit_enabled = true;
        }
    }

    public void OnBackPressed()
    {
        // Only the cooldown and mismatch states close here, while OnBackActionApply below closes
        // regardless of state.
        if (dialogState == BaseMapDialog.DialogState.TitleMismatch || dialogState == BaseMapDialog.DialogState.AwardInCooldown)
        {
            CloseDialog();
        }
    }

    public override bool OnBackActionApply()
    {
        CloseDialog();
        return true;
    }

    public void CloseDialog()
    {
        contentScript.HideContent(delegate
        {
            Hide();
        });
    }

    public void SetContentPositions()
    {
        // The icon width includes its scale, so an icon 50 wide at scale 1.2 counts as 60. With a
        // count 30 wide and a label 110 wide, totalWidth is 60+30+110+40 = 240, and the three x
        // positions are -120, -40 and 10.
        float imageWidth = (smallGoldIcon.rectTransform.sizeDelta.x * smallGoldIcon.rectTransform.localScale.x);
        float goldLabelWidth = goldCountText.preferredWidth;
        float availableLabelWidth = availableLabelText.preferredWidth;
        float interval = 20f;

        float totalWidth = imageWidth + goldLabelWidth + availableLabelWidth + interval * 2;

        // The icon sits at y -115 while both texts sit at -120.
        smallGoldIcon.rectTransform.anchoredPosition = new Vector2(-totalWidth / 2, -115);
        goldCountText.rectTransform.anchoredPosition = new Vector2(-totalWidth / 2 + imageWidth + interval, -120);
        availableLabelText.rectTransform.anchoredPosition = new Vector2(-totalWidth / 2 + imageWidth + interval + goldLabelWidth + interval, -120);
    }

    void Awake()
    {
        instance = this;
        contentScript.button_close.onClick.AddListener(delegate
        {
            CloseDialog();
        });
        this.HandleBackAction();
    }

    void Update()
    {
        if (dialogState == BaseMapDialog.DialogState.AwardInCooldown)
        {
            if (PlayerData.preferences.mapTimers.ContainsKey(currentPoint.id))
            {
                // Seconds left until the saved time, cut to a whole number. updateSeconds keeps
                // the last shown value so the string is rebuilt once per second change.
                int cuDeltaSeconds = (int)PlayerData.preferences.mapTimers[currentPoint.id].Subtract(DateTime.Now).TotalSeconds;
                if (updateSeconds != cuDeltaSeconds)
                {
                    updateSeconds = cuDeltaSeconds;
                    timeText.text = Localizations.GetString(LocalizationEnum.MAP_GOLD_BONUS_AVAILABLE_IN, 0).Replace("#time", EquipmentMenu.ConvertSecondsToText(updateSeconds));
                }

                if (cuDeltaSeconds <= 0)
                {
                    // A countdown at or below zero closes the dialog, and so does a missing timer
                    // entry.
                    OnBackPressed();
                }
            }
            else
            {
                OnBackPressed();
            }
        }
    }
}
