/*
 * Shows the random-opponent fight: win and loss counts, a glory bar, a ready or rank-too-low
 * description, Fight and Cancel buttons, and a horizontal leaderboard strip that can swap to a
 * quick view of one row. OpenWithCurrentPoint picks the Multiplayer point that matches the
 * player's level and opens it through MapInfo. SetMapPoint then fills and shows the layer and
 * loads the leaderboard once the content is shown. Fighting needs lives or a health subscription
 * and, as in the guardian dialog, shows a process bar until the server callback closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapRandomDialogLayer : BaseLayer
{
    public static MapRandomDialogLayer instance;
    public DialogComponent contentScript;
    public Text winCount;
    public Text loseCount;
    public ProgressBar gloryBar;
    public Text titleText;
    public Text descriptionText;
    public GameObject statisticObject;
    public GameObject cancelButton;
    public GameObject fightButton;
    public Text txt_cancel;
    public Text txt_fight;
    public QuadProcessBar processBar;
    public LeaderBoardHorizontalComponent leaderBoardComponent;
    public LeaderBoardQuickViewComponent quickViewComponent;
    public GameObject standardViewObject;

    private MapCatalog.MapPoint currentPoint;
    private BaseMapDialog.DialogState dialogState;
    static MainInterface.AsyncOperationDelegate aoy;

    protected override void Init()
    {
        depth_level = 30;
    }

    public static void OpenWithCurrentPoint()
    {
        // Finds the lowest existing point from "Multiplayer_0" to "Multiplayer_9". If none exists,
        // nothing opens.
        int minLevel = -1;
        for (int i = 0; i < 10; i++)
        {
            if (MapCatalog.IsMapPointExist("Multiplayer_" + i))
            {
                minLevel = i;
                break;
            }
        }
        if (minLevel != -1)
        {
            // Uses the level minus 1 but never goes below the lowest point. With minLevel 2, level
            // 5 gives "Multiplayer_4" and level 1 gives "Multiplayer_2".
            string titleId = "Multiplayer_" + Mathf.Max(PlayerData.preferences.level - 1, minLevel);
            MapCatalog.MapPoint pointInfo = MapCatalog.GetPoint(titleId);
            // A point that needs a higher level than the player's opens in TitleMismatch, and any
            // other point opens in ChooseAction.
            if (pointInfo.titleNeeded > PlayerData.preferences.level)
            {
                MapInfo.OpenInterace(pointInfo, BaseMapDialog.DialogState.TitleMismatch, false);
            }
            else
            {
                MapInfo.OpenInterace(pointInfo, BaseMapDialog.DialogState.ChooseAction, false);
            }
        }
    }

    public static void SetMapPoint(MapCatalog.MapPoint point, BaseMapDialog.DialogState newState) {
		if (instance != null) {
            // Resets to the standard view so that a quick view left open earlier does not carry
            // over. The leaderboard stays hidden until ShowLeaderboardData runs as the ShowContent
            // callback.
            instance.ShowStandardView();
			instance.currentPoint = point;
			instance.dialogState = newState;
			instance.SetContentValues ();
			instance.SetContentVisibleState ();
			instance.leaderBoardComponent.gameObject.SetActive(false);
			instance.contentScript.ShowContent (instance.ShowLeaderboardData);
		}
	}

	public void SetContentValues()
	{
		winCount.text = PlayerData.preferences.MapPointProgress(currentPoint.id).winCount.ToString ();
		loseCount.text = PlayerData.preferences.MapPointProgress(currentPoint.id).loseCount.ToString();
        // The float cast avoids integer division, so 30 glory out of 120 gives 0.25 with the label
        // "30/120".
        gloryBar.SetProgressValue((float)PlayerData.preferences.wheelGlory / MainCatalog.MaxWheelGlory, PlayerData.preferences.wheelGlory + "/" + MainCatalog.MaxWheelGlory);
		if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
		{
			// Chooses between the two mismatch texts by whether titleNeeded equals 2, and either
			// one is shown in red.
			if (currentPoint.titleNeeded == 2)
			{
				descriptionText.text = Localizations.GetString(LocalizationEnum.MAP_RANDOM_TITLE_MISMATCH_PVP_PVE);
			}
			else
			{
				descriptionText.text = Localizations.GetString(LocalizationEnum.MAP_RANDOM_TITLE_MISMATCH_PVP_PVP);
			}
			descriptionText.color = Color.red;
		}
		else
		{
			descriptionText.text = Localizations.GetString(LocalizationEnum.MAP_RANDOM_READY_FIGHT);
			descriptionText.color = Color.white;
		}
	}

	public void SetContentVisibleState()
	{
		processBar.gameObject.SetActive(false);

        // ProcessingOnServer only hides the buttons and shows the bar. The glory bar and
        // statistics keep whatever visibility they had.
        if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
        {
            gloryBar.gameObject.SetActive(false);
            statisticObject.SetActive(false);
            cancelButton.SetActive(false);
            fightButton.SetActive(false);
        }
        else if (dialogState == BaseMapDialog.DialogState.ProcessingOnServer)
        {
            cancelButton.SetActive(false);
            fightButton.SetActive(false);
            processBar.gameObject.SetActive(true);
            processBar.StartAnimation();
        }
        else
		{
            gloryBar.gameObject.SetActive(true);
            statisticObject.SetActive(true);
			cancelButton.SetActive(true);
			fightButton.SetActive(true);
		}
	}

	public void SetContentPositions()
	{
		
	}

	public void OnFightButtonClick()
	{
		// Without lives or a subscription the state stays unchanged. The no-battles dialog is
		// shown and a statistics event is sent instead.
		if (PlayerData.preferences.LivesCount > 0 || PlayerData.preferences.healthSubscription > 0)
		{
			MapInfo.ProcessMapPoint (currentPoint.id, delegate 
			                       {
										CloseDialog();
			});
            dialogState = BaseMapDialog.DialogState.ProcessingOnServer;
            SetContentVisibleState();
		}
		else
		{
			NotEnoughBattlesDialogLayer.ShowDialog(null);
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoLives, 3);
		}
	}

	void Awake()
	{
		instance = this;
		contentScript.button_close.onClick.AddListener(delegate {
			CloseDialog();
		});
		this.HandleBackAction();
	}

	public void OnBackPressed()
	{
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
        // The leaderboard strip is hidden immediately, before the hide animation plays.
        instance.leaderBoardComponent.gameObject.SetActive(false);
        contentScript.HideContent(delegate
        {
            Hide();
        });	
	}

    protected override void OnShow()
    {
		this.OnResize();
    }

    public void ShowLeaderboardData()
    {
        instance.leaderBoardComponent.gameObject.SetActive(true);
        // Makes the strip visible first and then requests its tab data.
        leaderBoardComponent.GetTabData(delegate (MainInterface.AsyncOperationResult result)
        {
        });
    }

    public void ShowStandardView()
    {
        standardViewObject.SetActive(true);
        quickViewComponent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Swaps the standard view for the quick view of the given row. ShowStandardView, or the next
    /// SetMapPoint, swaps it back.
    /// </summary>
    public void ShowDetails(LeaderboardShortRowComponent detailedRow)
    {
        standardViewObject.SetActive(false);
        quickViewComponent.gameObject.SetActive(true);
        quickViewComponent.ShowDetails(detailedRow);
    }

    protected override void OnResize()
    {
        titleText.fontSize = DynamicFont.GetFontSizeByAspect(55, 65);
        descriptionText.fontSize = DynamicFont.GetFontSizeByAspect(35, 45);
        txt_cancel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
        txt_fight.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);

        // The quick view also gets a resize pass along with this layer's texts.
        quickViewComponent.OnResize();
    }

    void Update()
    {
        // Refreshes the player's leaderboard row on every frame.
        leaderBoardComponent.UpdatePlayerRow();
    }
}
