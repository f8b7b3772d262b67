/*
 * Shows the crystal reward of a map point in one of two states: a cooldown countdown or a
 * rank-too-low notice. A caller passes the point and state to the static SetMapPoint. It reaches
 * the single live layer through instance, which Awake sets, and then fills the texts, toggles
 * their visibility, starts the show animation and lays out the icon, count and label row. While
 * the state is AwardInCooldown, Update ticks the countdown from the saved map timer and closes the
 * dialog once the timer runs out or its entry disappears.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class MapCrystalsDialogLayer : BaseLayer
{
    public static MapCrystalsDialogLayer instance;
    public DialogComponent contentScript;
    public Image smallCrystalsIcon;
    public Text crystalsCountText;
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
    /// Does nothing until Awake has stored an instance. Layout runs last because it measures the
    /// preferredWidth of the texts just assigned.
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
        crystalsCountText.text = MapCatalog.GetPoint(currentPoint.id).awardCount.ToString();
        // The argument is titleNeeded minus 2, so titleNeeded 6 passes 4.
        titleMismatchText.text = Localizations.GetString(LocalizationEnum.MAP_GOLD_TITLE_MISATCH, currentPoint.titleNeeded - 2);
    }

    public void SetContentVisibleState()
    {
        // Both optional texts and background-tap exit start off. Any state other than the two
        // below therefore shows neither text and cannot be closed by tapping outside.
        timeText.gameObject.SetActive(false);
        titleMismatchText.gameObject.SetActive(false);
        contentScript.is_bg_exit_enabled = false;

        if (dialogState == BaseMapDialog.DialogState.AwardInCooldown)
        {
            crystalsCountText.color = Color.white;
            availableLabelText.color = Color.white;

            timeText.gameObject.SetActive(true);
            contentScript.is_bg_exit_enabled = true;
        }
        else if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
        {
            crystalsCountText.color = Color.red;
            availableLabelText.color = Color.red;

            titleMismatchText.gameObject.SetActive(true);
            contentScript.is_bg_exit_enabled = true;
        }
    }

    public void OnBackPressed()
    {
        // Closes only in the two informational states, while OnBackActionApply closes in every
        // state.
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
        // Centres the row. With an icon 60 wide, a count 40 wide and a label 100 wide, totalWidth
        // is 60+40+100+2*20 = 240, giving x positions of -120, -40 and 20.
        float imageWidth = (smallCrystalsIcon.rectTransform.sizeDelta.x * smallCrystalsIcon.rectTransform.localScale.x);
        float crystalsLabelWidth = crystalsCountText.preferredWidth;
        float availableLabelWidth = availableLabelText.preferredWidth;
        float interval = 20f;

        float totalWidth = imageWidth + crystalsLabelWidth + availableLabelWidth + interval * 2;

        smallCrystalsIcon.rectTransform.anchoredPosition = new Vector2(-totalWidth / 2, -110);
        crystalsCountText.rectTransform.anchoredPosition = new Vector2(-totalWidth / 2 + imageWidth + interval, -120);
        availableLabelText.rectTransform.anchoredPosition = new Vector2(-totalWidth / 2 + imageWidth + interval + crystalsLabelWidth + interval, -120);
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
                // The remaining time is truncated to whole seconds. The text is rebuilt only when
                // that number changes, not on every frame.
                int cuDeltaSeconds = (int)PlayerData.preferences.mapTimers[currentPoint.id].Subtract(DateTime.Now).TotalSeconds;
                if (updateSeconds != cuDeltaSeconds)
                {
                    updateSeconds = cuDeltaSeconds;
                    timeText.text = Localizations.GetString(LocalizationEnum.MAP_GOLD_BONUS_AVAILABLE_IN, 0).Replace("#time", EquipmentMenu.ConvertSecondsToText(updateSeconds));
                }

                // Reaching zero closes the dialog through OnBackPressed, which acts because the
                // state is AwardInCooldown. A missing timer entry does the same below.
                if (cuDeltaSeconds <= 0)
                {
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
