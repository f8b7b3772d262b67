/*
 * Runs a pick-a-chest reward screen. OpenWithParameters stores a parameter dictionary, and OnShow
 * passes it to SetParams, builds the chest prefab and replays chests already opened. Each click
 * through OnChestClick spends one pick, opens that chest with a win award and reports the opened
 * indices. After the last pick the controller reveals all chests with the fake awards, and a
 * rewarded-video banner may be offered. Closing is gated by a countdown polled in Update and by a
 * tap flag, and every close path ends in OnAllOperationsComplete, which sends the result to
 * GameActivity and unhooks the BannerManager callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class ChestLayer : BaseLayer
{
    /// <summary>
    /// SetParams replaces this on every show and defaults it to 9 rather than this initial value;
    /// it picks which ChestScene prefab is loaded.
    /// </summary>
    private int chestCount = 3;
    /// <summary>
    /// Must be set before the layer is shown, since OnShow passes it straight to SetParams;
    /// OpenWithParameters does both in that order.
    /// </summary>
    public static IDictionary parameters;

    /// <summary>
    /// Награды за которыми охотится игрок.
    /// Вообще обычно всего одна.
    /// </summary>
    private ChestAward.Award[] winAwards = new ChestAward.Award[1];

    /// <summary>
    /// Награды для дезинформации. Получить их не получится, так что достаточно просто отображения.
    /// </summary>
    private ChestAward.Award[] fakeAwards = new ChestAward.Award[3];

    /// <summary>
    /// Сколько наград мы даём за раз.
    /// </summary>
    private int giveAwardsCount = 1;

    public Text chestCountText;
    public Text doublePrizeLabel;
    public Text guardianLabel;
    public GameObject escapeButton;

	private BannerComponent banner;
	/// <summary>
	/// Static, so a viewed video still counts on the next showing; SetParams clears it only when at
	/// least one pick is granted, and OnAllOperationsComplete clears it after reporting.
	/// </summary>
	public static bool isLastAdvertiseViewed = false;
    /// <summary>
    /// Created in CreateChests from the prefab and destroyed in OnFinishHiding; ProcessChestOpening
    /// assumes it exists.
    /// </summary>
    private ChestController controller;

    /// <summary>
    /// Chest indices opened so far, kept without duplicates; seeded from already_opened and sent as
    /// JSON in both the chest_opened and chest_award_get messages.
    /// </summary>
    private List<int> openedChests = new List<int>();

    /// <summary>
    /// Таймайм до закрытия окна.
    /// </summary>
    private float continueTimer;

    /// <summary>
    /// Будет ли работать закрытие окна по истечению времени.
    /// </summary>
    private bool isCanCloseByTimer = true;
    /// <summary>
    /// Gates closing by tap or back action; EnableTapAfterSeconds turns it on after a delay once
    /// the last pick is made.
    /// </summary>
    private bool isCanCloseByTap = false;

    /// <summary>
    /// Будет ли работать открывание окна с розыгрышем рекламы
    /// </summary>
    private bool isNeedShowAdvertise = false;

    /// <summary>
    /// Если true, то выдается сундук с наградами, а вокруг монстры не отображаются.
    /// </summary>
    private bool isChestWithoutGuardian = false;
	
	/// <summary>
	/// Percentage shown by the banner digits and appended to the double prize label; bonus_value
	/// overrides it.
	/// </summary>
	private int advertiseBonusPercent = 10;

	private string doublePrizeBaseText;

	/// <summary>
	/// Set when the video banner is offered, and read by OnShow to decide whether the escape button
	/// is shown, which matters when replayed chests finish the picks during CreateChests.
	/// </summary>
	public static bool isChestOpened;
    
    public static void OpenWithParameters(IDictionary param) {
        parameters = param;
        Show<ChestLayer>();
    }

    /// <summary>
    /// BannerManager calls this after a video attempt. Whatever the outcome, it disables tap
    /// closing and starts a three-second countdown, so Update completes the screen shortly after.
    /// </summary>
    private void OnVideoViewed(bool viewStatus) {
      	isLastAdvertiseViewed = viewStatus; 

        if (isLastAdvertiseViewed) {
            if (doublePrizeLabel != null && doublePrizeLabel.gameObject != null) {
                doublePrizeLabel.gameObject.SetActive(true);
                // The percentage is added to the label's original text, so repeated views show it once.
                if (doublePrizeBaseText == null) {
                    doublePrizeBaseText = doublePrizeLabel.text;
                }
                doublePrizeLabel.text = doublePrizeBaseText + " " + advertiseBonusPercent.ToString() + "%";
            }
        }
      
        isCanCloseByTap = false;
        continueTimer = 3;
        isCanCloseByTimer = true;
    }

    /// <summary>
    /// Stops the countdown so the screen cannot complete while the video plays, then tells the host
    /// that watching started.
    /// </summary>
    private void OnStartWatchingVideo() {
        isCanCloseByTimer = false;
        GameActivity.SendMessageToGameActivity("start_watch_advertise", string.Empty);
    }
    
    /// <summary>
    /// Every close path ends here. Both close flags are turned off first so Update does not call
    /// this again on the next frame; then chest_award_get is sent with is_advertise_viewed as "1"
    /// or "0" and the opened chest list, the static advertising flag is reset and the banner
    /// callbacks are unhooked.
    /// </summary>
    private void OnAllOperationsComplete() {
        if (banner != null && banner.gameObject.activeSelf) {
            banner.GetComponent<Button>().enabled = false;
        }

        isCanCloseByTap = false;
        isCanCloseByTimer = false;

        Dictionary<string, string> message = new Dictionary<string, string>();
        message.Add("is_advertise_viewed", isLastAdvertiseViewed ? "1" : "0");
        message.Add("opened", AdvancedBattle.ArrayToJson(openedChests.ToArray()));
        GameActivity.SendMessageToGameActivity("chest_award_get", MiniJSON_dortador.jsonEncode(message));
        

        isLastAdvertiseViewed = false;
		BannerManager.onStartWatchingVideo = null;
		BannerManager.onVideoViewedAction = null;
    }


    /// <summary>
    /// Reports progress after each live click; replayed clicks skip it, so restored chests are not
    /// sent again.
    /// </summary>
    private void SendOpenedChests() {
        Dictionary<string, string> message1 = new Dictionary<string, string>();
        message1.Add("opened", AdvancedBattle.ArrayToJson(openedChests.ToArray()));
        GameActivity.SendMessageToGameActivity("chest_opened", MiniJSON_dortador.jsonEncode(message1));
    }

    /// <summary>
    /// JSON numbers arrive as double and are cast to int, e.g. chest_count 9.0 becomes 9. Missing
    /// keys fall back to 9 chests, one pick and no advertising, while bonus_value and
    /// is_chest_without_guard keep whatever the fields already held.
    /// </summary>
    public void SetParams(IDictionary param) {
        // Both close paths start disabled; they are enabled only after the last pick.
        continueTimer = 0;
        isCanCloseByTimer = false;
        isCanCloseByTap = false;

        chestCount = 9;
        if (param != null && param.Contains("chest_count")) {
            chestCount = (int)((double)param["chest_count"]);
        }

        giveAwardsCount = Catalogs.GetIntField(param, "select_count", 1);
        // A select_count of 0 or less grants no picks, so every click goes to the close branch of
        // OnChestClick and the advertising flag from the last showing is kept.
        if (giveAwardsCount > 0) {
            isLastAdvertiseViewed = false;
        }

        // The list is replaced only when the key is present.
        if (param.Contains("already_opened")) {
            IList alreadyOpened = (IList)param["already_opened"];
            openedChests.Clear();
            for (int i = 0; i < alreadyOpened.Count; i++) {
                openedChests.Add((int)((double)alreadyOpened[i]));
            }
        }

        if (param.Contains("win_awards")) {
            IList send_awards = (IList)param["win_awards"];
            winAwards = new ChestAward.Award[send_awards.Count];
            for (int i = 0; i < send_awards.Count; i++) {
                winAwards[i] = ChestAward.ParseAward((IDictionary)send_awards[i]);
            }
        }
        
        if (param.Contains("other_awards")) {
            IList send_awards = (IList)param["other_awards"];
            fakeAwards = new ChestAward.Award[send_awards.Count];
            for (int i = 0; i < send_awards.Count; i++) {
                fakeAwards[i] = ChestAward.ParseAward((IDictionary)send_awards[i]);
            }
        }

        if (param.Contains("is_need_show_advertise")) {
            isNeedShowAdvertise = (bool)param["is_need_show_advertise"];
        }
        else {
            isNeedShowAdvertise = false;
        }
		
		if(param.Contains("bonus_value")) {
			advertiseBonusPercent = (int)((double)param["bonus_value"]);
		}
      
		if (param.Contains("is_chest_without_guard")) {
			isChestWithoutGuardian = (bool)param["is_chest_without_guard"];
		}

        SetChestCountText();
    }

    #region basic operations

    protected override void Init() {
        HandleBackAction();
    }
    
    /// <summary>
    /// Always consumes the back action; it completes the screen only once tapping is allowed.
    /// </summary>
    public override bool OnBackActionApply() {
        if (isCanCloseByTap) {
            OnAllOperationsComplete();
        }
        return true;
    }

    /// <summary>
    /// SetParams must run before CreateChests, because the prefab name and the replayed picks come
    /// from it, and the escape button check must follow CreateChests, since replaying can already
    /// finish the picks and offer the banner.
    /// </summary>
    protected override void OnShow()
    {
		isChestOpened = false;

        SetParams(parameters);

        if (isChestWithoutGuardian) {
            guardianLabel.gameObject.SetActive(true);
        } else {
            guardianLabel.gameObject.SetActive(false);
        }

        if (isLastAdvertiseViewed) {
            doublePrizeLabel.gameObject.SetActive(true);
        }
        else {
            doublePrizeLabel.gameObject.SetActive(false);
        }
        
        CreateChests();
        SetChestCountText();

		if (isChestOpened) {
			escapeButton.SetActive(true);
		}
		else {
			escapeButton.SetActive(false);
		}

        // Fog stays off while the chests are shown and is restored in OnFinishHiding.
        RenderSettings.fog = false;
        GoogleAnalytics.SetScreen("chests");
    }

    /// <summary>
    /// Destroys the objects made by CreateChests and SetBanner and turns off both close flags so
    /// Update stays idle.
    /// </summary>
    protected override void OnFinishHiding()
    {
        RenderSettings.fog = true;

        if (controller != null) {
            DestroyImmediate(controller.gameObject);
        }
        if (banner != null) {
            Destroy(banner.gameObject);
        }

        isCanCloseByTimer = false;
        isCanCloseByTap = false;
    }
    #endregion

    #region Banner

    /// <summary>
    /// Hooks the video callbacks before creating the banner. The plus icon shadow is placed by the
    /// size of the bonus: 10 uses (-285, 7), while 100 or more uses (-338, 4).
    /// </summary>
    private void SetBanner() {
        BannerManager.onStartWatchingVideo = OnStartWatchingVideo;
        BannerManager.onVideoViewedAction = OnVideoViewed;

        banner = LoadComponent<BannerComponent>();
        banner.SetContentByType(BannerManager.BannerTypes.DoubleWinBanner, null, "");

        RectTransform rect = banner.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(900, 160);
        rect.anchoredPosition = new Vector2(0, 14);

        GoldDigitsComponent digit = banner.GetComponentInChildren<GoldDigitsComponent>();
        digit.number = advertiseBonusPercent;
        digit.Create();

        Image[] images = banner.GetComponentsInChildren<Image>();
        for (int i = 0; i < images.Length; i++) {
            if (images[i].name == "PlusIcon_shadow") {
                if (digit.number < 100) {
                    images[i].rectTransform.anchoredPosition = new Vector2(-285, 7);
                }
                else {
                    images[i].rectTransform.anchoredPosition = new Vector2(-338, 4);
                }
                break;
            }
        }

        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ChestBannerShowed);
    }
    #endregion

    #region Chests

    /// <summary>
    /// Called by the chest controller and by replay. While picks remain it opens the chest; after
    /// the last pick giveAwardsCount is -1, so clicks only close the screen, and only once tapping
    /// is allowed.
    /// </summary>
    public void OnChestClick(int chest, bool needSendToServer = true) {
        if (giveAwardsCount > 0) {
            ProcessChestOpening(chest, needSendToServer);
        } else if (isCanCloseByTap){
            OnAllOperationsComplete();
        }
    }

    /// <summary>
    /// The count is decremented before indexing, so awards are taken from the end: with
    /// select_count 3 and three win awards the picks get indices 2, 1, 0; with one win award every
    /// pick gets index 0.
    /// </summary>
    private void ProcessChestOpening(int chest, bool needSendToServer) {
        isCanCloseByTimer = false;
        isCanCloseByTap = false;

        giveAwardsCount--;
        SetChestCountText();

        controller.OpenChest(chest, winAwards[giveAwardsCount % winAwards.Length]);

        // A replayed index is already in the list, so this check keeps the list from growing while
        // CreateChests iterates it.
        if (!openedChests.Contains(chest)) {
            openedChests.Add(chest);
        }

        if (needSendToServer) {
            SendOpenedChests();
        }

        if (giveAwardsCount == 0) {
            OnLastChestOpened(chest);
        }
    }

    /// <summary>
    /// Setting giveAwardsCount to -1 stops OnChestClick from opening more chests.
    /// </summary>
    private void OnLastChestOpened(int chest) {
        controller.OpenAllChests(fakeAwards);

        giveAwardsCount = -1;

        ProcessAdvertising();
    }

    /// <summary>
    /// Without a ready video, or once one was viewed, the screen closes after five seconds; with
    /// the banner shown the countdown stays off and the player must watch, escape or tap. Tap
    /// closing is enabled after three seconds in every case.
    /// </summary>
    private void ProcessAdvertising() {
        if (isLastAdvertiseViewed) {
            CloseAfterSeconds(5);
        }
        else
        {
            if (isNeedShowAdvertise) {
                if (BannerManager.IsVideoReady()) {
                    isCanCloseByTimer = false;
                    SetBanner();
                	isChestOpened = true;
					escapeButton.SetActive(true);
                } else {
                    CloseAfterSeconds(5);
                }
            } else {
                CloseAfterSeconds(5);
            }
        }
        EnableTapAfterSeconds(3);

    }

    private void EnableTapAfterSeconds(float secondsBeforeEnable)
    {
        Timer.Add(secondsBeforeEnable, delegate() {
            isCanCloseByTap = true;
        });
    }

    /// <summary>
    /// Update counts this down by frame time and completes the screen when it reaches zero or
    /// below.
    /// </summary>
    private void CloseAfterSeconds(float seconds)
    {
        continueTimer = seconds;
        isCanCloseByTimer = true;
    }

    /// <summary>
    /// Создает для выбора раздают призы и сундуки.
    /// </summary>
    private void CreateChests() {
        // The prefab path includes chestCount, e.g. 9 loads ChestScene_9.prefab.
        AssetBundle bundle = BundleManager.GetAssetBundle("Environment_WheelAndChest");
        UnityEngine.Object chestPrefab = UnityEngine.Object.Instantiate(
            bundle.LoadAsset("Assets/Resources_assets/Environment/WheelAndChest/Prefabs/ChestScene_" + chestCount.ToString() + ".prefab")
        );
        
        GameObject chestSet = chestPrefab as GameObject;
        chestSet.transform.parent = transform;
        chestSet.transform.localScale = Vector3.one * 70;

        // On WebGL each renderer's shared material is passed to
        // WebGLShaderPreloader.ReassignShader.
        if (Application.platform == RuntimePlatform.WebGLPlayer) {
            Renderer[] renderers = chestSet.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++) {
                WebGLShaderPreloader.ReassignShader(renderers[i].sharedMaterial);
            }
        }

        controller = chestSet.GetComponent<ChestController>();
        // Clicks on the chest objects come back through OnChestClick.
        controller.Init(OnChestClick);

        // Replays stored picks without notifying the server, spending picks as clicks would, so
        // award assignment and the remaining count match the restored state.
        if ((object)openedChests != null && openedChests.Count > 0) {
            for (int i = 0; i < openedChests.Count; i++) {
                OnChestClick(openedChests[i], false);
            }
        }
    }

    /// <summary>
    /// With a single win award no prompt is shown. Otherwise the text follows the remaining picks:
    /// 1 to 5 select a localized string, and 0, -1 or more than 5 clear it.
    /// </summary>
    private void SetChestCountText() {
        if (chestCountText != null) {
			if (winAwards.Length == 1) {
				chestCountText.text = "";
				return;
			}

            switch (giveAwardsCount) {
            case 0:
            default:
                chestCountText.text = "";
                break;
            case 1:
                chestCountText.text = Localizations.GetString(LocalizationEnum.chestPickAward, 0);
                break;
            case 2:
                chestCountText.text = Localizations.GetString(LocalizationEnum.chestPickSecondReward, 0);
                break;
            case 3:
                chestCountText.text = Localizations.GetString(LocalizationEnum.chestPickThirdReward, 0);
                break;
            case 4:
                chestCountText.text = Localizations.GetString(LocalizationEnum.chestPickFourthReward, 0);
                break;
            case 5:
                chestCountText.text = Localizations.GetString(LocalizationEnum.chestPickFifthReward, 0);
                break;
            }
        }
    }
    #endregion

    #region button callbacks

	/// <summary>
	/// Lets the player leave while the banner is offered; the result is reported as on the other
	/// close paths.
	/// </summary>
	public void OnEscapeClick() {
		OnAllOperationsComplete();
		escapeButton.SetActive(false);
        isCanCloseByTimer = false;
	}
	
    #endregion

    #region Utils

    /// <summary>
    /// Polls the countdown each frame; OnAllOperationsComplete turns the flag off, so it fires once
    /// per countdown.
    /// </summary>
    private void Update()
    {
        if (isCanCloseByTimer) {
            if (continueTimer > 0) {
                continueTimer -= Time.deltaTime;
            } else {
                OnAllOperationsComplete();

            }
        }
    }
    #endregion
}
