/*
 * Shows a guardian fight for one map point. In the normal state it shows the player's win and loss
 * counts there, a description and Fight and Cancel buttons. In the TitleMismatch state it shows
 * only a rank notice. SetMapPoint on the static instance stores the point and state, fills the
 * texts, sets visibility and plays the show animation. Pressing Fight asks MapInfo to process the
 * point and switches to ProcessingOnServer, which swaps the buttons for an animated process bar.
 * The completion callback then closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapGuardianDialogLayer : BaseLayer
{
    public static MapGuardianDialogLayer instance;
    public DialogComponent contentScript;
    public Text winCount;
    public Text loseCount;
    public Text buttonFight;
    public Text buttonCancel;
    public Text caption;
    public Text description;
    public GameObject statisticObject;
    public GameObject fightButtonObject;
    public GameObject cancelButtonObject;
    public QuadProcessBar processBar;

    private MapCatalog.MapPoint currentPoint;
    private BaseMapDialog.DialogState dialogState;

    protected override void Init()
    {
        depth_level = 30;
    }

    /// <summary>
    /// Font sizes are applied again each time the layer is shown.
    /// </summary>
    protected override void OnShow()
    {
        this.OnResize();
    }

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
        // Counts come from the player's saved progress for this point id.
        winCount.text = PlayerData.preferences.MapPointProgress(currentPoint.id).winCount.ToString();
        loseCount.text = PlayerData.preferences.MapPointProgress(currentPoint.id).loseCount.ToString();
        if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
        {
            // The key is built from titleNeeded minus 2, so titleNeeded 5 gives
            // "GuardianBattleTitleMismatch3". "GuardianBattleTitleMismatch8" is passed as the
            // default.
            description.text = Localizations.GetStringOrDefault("GuardianBattleTitleMismatch" + (currentPoint.titleNeeded - 2), "GuardianBattleTitleMismatch8");
        }
        else
        {
            description.text = Localizations.GetString(LocalizationEnum.MAP_GUARDIAN_BATTLE_MAIN, 0);
        }
    }

    public void SetContentVisibleState()
    {
        // The process bar starts hidden so that only ProcessingOnServer shows it. That state hides
        // the buttons but leaves the statistics as they were.
        processBar.gameObject.SetActive(false);
        if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
        {
            statisticObject.SetActive(false);
            fightButtonObject.SetActive(false);
            cancelButtonObject.SetActive(false);
        }
        else if (dialogState == BaseMapDialog.DialogState.ProcessingOnServer)
        {
            cancelButtonObject.SetActive(false);
            fightButtonObject.SetActive(false);
            processBar.gameObject.SetActive(true);
            processBar.StartAnimation();
        }
        else
        {
            statisticObject.SetActive(true);
            fightButtonObject.SetActive(true);
            cancelButtonObject.SetActive(true);
        }
    }

    public void SetContentPositions()
    {
        
    }

    public void OnFightButtonClick()
    {
        // The callback closes the dialog when processing reports back. The state change below
        // switches the view to the process bar in the meantime.
        MapInfo.ProcessMapPoint(currentPoint.id, delegate
        {
            CloseDialog();
        });

        dialogState = BaseMapDialog.DialogState.ProcessingOnServer;

        SetContentVisibleState();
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

    public void OnBackPressed()
    {
        // Closes only in the rank-notice and cooldown states, so a back press in ChooseAction or
        // ProcessingOnServer is ignored here. OnBackActionApply closes in any state.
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

    protected override void OnResize()
    {
        // Caption size is chosen between 55 and 65 and description size between 35 and 45 by
        // aspect, and both buttons share the dialog button range.
        caption.fontSize = DynamicFont.GetFontSizeByAspect(55, 65);
        description.fontSize = DynamicFont.GetFontSizeByAspect(35, 45);
        buttonCancel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
        buttonFight.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
    }
}
