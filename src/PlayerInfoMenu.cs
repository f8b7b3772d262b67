/*
 * Builds and drives a player profile screen: Create builds it once and registers it with
 * MenuProcessor, then Show fills it with battle, tournament, leaderboard and campaign figures,
 * either for the local player or for another player whose data ShowOtherPlayerInfo fetches from
 * the server. The figures are kept on the single static instance and are turned into labels and
 * digit sprites only when the menu is shown, when OnMenuShowing rebuilds the statistics block and
 * sets which friend buttons are visible. Static altitudes and OnResize callbacks put the
 * background, bands and ID label back in place after a screen resize. Show reads instance.playerId
 * after its null-guarded block, so Create must have run before it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlayerInfoMenu : MonoBehaviour {

	/// <summary>
	/// Show sets this to true when serverId names someone other than the local client token.
	/// UpdateButtonsVisible reads it to choose between the friend buttons and the own-profile
	/// state.
	/// </summary>
	public static bool isMenuInOtherPlayerMode = false;
	
	/// <summary>
	/// The one component made by Create. The static methods write player data into it and read
	/// their state from it.
	/// </summary>
	public static PlayerInfoMenu instance;
	
	private static DialogWindow statusDialog;

	/// <summary>
	/// CreateObjects fills this: four entries hold the small button width and the fifth holds 55%
	/// of the fight button width. It has the shape GetPositionsForButtons takes as input.
	/// </summary>
	public static float[] buttonSizes = new float[5];

	/// <summary>
	/// OnMenuShowing sets this to true, and OnMenuHiding leaves it unchanged.
	/// </summary>
	public static bool isMenuShowed = false;

	/// <summary>
	/// Show writes these statistics and CreateStatisticInfo reads them. A new Show call therefore
	/// appears only when the statistics block is rebuilt.
	/// </summary>
	int battleNum;
	int winsNum;
	int winCountPerTitle;
	int battlesCountPerTitle;
	int tournamsNum;
	int tourWinsNum;
	int tournamentsWinCountPerTitle;
	int tournamentsCountPerTitle;
	int leaderBoardScore;
	int leaderBoardScorePerTitle;
	int[] monstersProgressCount;
	int playerLevel;
	int playerXp;
	int playerId;
	int avatarId;
	int[] achievementsProgress;
	string nickname;
	
	/// <summary>
	/// Server ids searched by GetInviteIndex. The index it returns is a position in this list.
	/// </summary>
	public List<int> sendedInvites = new List<int>();
	
	private GameObject mainStatisticObject;
	
	private GameObject fightButtonObject;

	/// <summary>
	/// UpdateButtonsVisible switches these on and off according to the profile mode and the friend
	/// status.
	/// </summary>
	private GameObject buttonPrivateNormal;
	private GameObject deleteFriendNormal;
	private GameObject addFriendNormal;
	private GameObject buttonNormalUnBlock;
	private GameObject buttonNormalBlock;
	
	public static GameObject communityButtton = null;
	
	private TextMesh userIdLabel;
	
	/// <summary>
	/// Local Y positions. The band resize callbacks use the line values, CreateStatisticInfo uses
	/// text1 and the ID label uses user_id.
	/// </summary>
	private static float line1_altitude = 0.45f;
	private static float achievements_altitude = 0f;
	private static float line2_altitude = -1f;
	private static float monster_slider_altitude = -1.4f;
	private static float line3_altitude = -2.9f;
	private static float text1_altitude = -3.2f;
	private static float text2_altitude = -6f;
	private static float user_id_altitude = -4.646f;
	
	public bool isOperationInProgress = false;
	public bool isFriendDeleted = false;
	
	private DialogWindow operationDialog;
	
	/// <summary>
	/// Parent of the ID label. Show hides it for another player's profile and shows it for the
	/// local player's.
	/// </summary>
	private GameObject pivot;

	/// <summary>
	/// Метод создает экран сводки по игроку и возвращает ссылку на него
	/// </summary>
	/// <returns>Ссылка на GameObject, представляющий собой экран сводки по игроку.</returns>
	public static GameObject Create(string menuName) {

		// An interface already registered under this name is returned as it is, so repeated calls
		// neither build a second copy nor replace instance.
		GameObject menu = MenuProcessor.GetInterface(menuName);

		if (menu != null) {
			return menu;
		}
	
		menu = new GameObject(menuName);
		// instance is assigned before CreateObjects runs, so the static methods can reach this
		// component from here on.
		instance = menu.AddComponent<PlayerInfoMenu>();

		instance.CreateObjects();

		// The back action passes ButtonUp so that the release check at the top of OnBackPressed
		// lets it through.
		MenuProcessor.RegisterInterface(menu, OnMenuShowing, OnMenuHiding, () => { PlayerInfoMenu.OnBackPressed(null, MouseInput.MouseState.ButtonUp); }, null);
		
		// The menu starts inactive until MenuProcessor attaches or opens it.
		menu.SetActive(false);

		return menu;
		
	}
	
	private void CreateObjects() {
		
		Material fightButtonMaterial = Resources.Load("Interface/Materials/FightButton") as Material;

		Vector2 buttonSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "button_fight_0.png");
		Vector2 smallButtonSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "button_small.png");

		// The widths are read from the atlas sprites, so these sizes follow the art rather than
		// fixed numbers.
		buttonSizes[0] = smallButtonSize.x;
		buttonSizes[1] = smallButtonSize.x;
		buttonSizes[2] = smallButtonSize.x;
		buttonSizes[3] = smallButtonSize.x;
		buttonSizes[4] = buttonSize.x * 0.55f;

		// Uses slot 1 of 3 horizontal slots, each a third of the screen with a 0.02 gap. The
		// resize callback recomputes X for the new screen size and sets Y to -1.
		GameObject backGround = CreateSprite(this.transform, "player_info_back", "Atlases/Interface3", "back_drawing.png", new Vector3(ZeroLevelMenu.GetObjectPositionInGroup(0.333f, 0.02f, 1, 3), -0.38f, 0f), 2f);
		OnResize.AddTrackedObject(backGround.transform, delegate(Transform trackedObj)
		{
			trackedObj.localPosition = new Vector3(ZeroLevelMenu.GetObjectPositionInGroup(0.333f, 0.02f, 1, 3), -1f, 0f);
		});
		// ShowServerId creates pivot, which Show later shows or hides.
		CreateStripes();
		
		ShowServerId();
	}
	
    /// <summary>
    /// A serverId of -1 (the default) or the local client token selects own-profile mode. Any other
    /// id selects other-player mode and hides the ID pivot. Level and xp default to -1 and the
    /// achievement progress defaults to null.
    /// </summary>
    public static void Show(int battleNum, int winsNum, int battlesCountPerTitle, int battlesWinPerTitle, int tournamsNum, int tourWinsNum, int tournamentsCountPerTitle, int tournamentsWinPerTitle, int boardScore, int boardScorePerTitle, int[] monsterProgressCount, int level = -1, int xp = -1, int serverId = -1, int[] _achProgress = null) {

		if (instance != null) {

			if ((serverId == -1) || (serverId == ConnectionManager.ClientToken)) {
				// Это игровой игрок
				isMenuInOtherPlayerMode = false;
				instance.playerId = ConnectionManager.ClientToken;
				
				if (instance.pivot != null) {
					instance.pivot.SetActive(true);
				}
				
			} else {
				// Это другой игрок
				isMenuInOtherPlayerMode = true;
				instance.playerId = serverId;
				
				if (instance.pivot != null) {
					instance.pivot.SetActive(false);
				}
			}
			
			// The values are only stored here. Nothing is drawn until OnMenuShowing calls
			// CreateStatisticInfo.
			instance.battleNum = battleNum;
			instance.winsNum = winsNum;
			instance.battlesCountPerTitle = battlesCountPerTitle;
			instance.winCountPerTitle = battlesWinPerTitle;
			instance.tournamsNum = tournamsNum;
			instance.tourWinsNum = tourWinsNum;
			instance.tournamentsCountPerTitle = tournamentsCountPerTitle;
			instance.tournamentsWinCountPerTitle = tournamentsWinPerTitle;
			instance.leaderBoardScore = boardScore;
			instance.leaderBoardScorePerTitle = boardScorePerTitle;
			instance.monstersProgressCount = monsterProgressCount;
			instance.playerLevel = level;
			instance.playerXp = xp;
            instance.achievementsProgress = _achProgress;
		}
		
		// Called when user clicks on his profile from server board
		if (isMenuInOtherPlayerMode) {
			// Both branches attach PlayerModel to slot 1 and this menu to slot 2 with the same
			// arguments.
			MenuProcessor.AttachInterface(1, "PlayerModel", false);
			
			isMenuInOtherPlayerMode = true;
			MenuProcessor.AttachInterface(2, "PlayerInfoMenu", false);
				
		} else {
			MenuProcessor.AttachInterface(1, "PlayerModel", false);
			MenuProcessor.AttachInterface(2, "PlayerInfoMenu", false);
			
		}
		
		// A profile opened from the server board enables only the first of the six ZeroLevelMenu
		// buttons, while the own profile enables all six.
		if (instance.playerId != ConnectionManager.ClientToken) {
			// Это профиль другого игрока, который зашел с сервера. Сдержит лишь чат.	
			ZeroLevelMenu.SetButtonStates(true, false, false, false, false, false);

		} else {
			// Показываем инфу о нашем игроке, скрывать ничего не нужно
			ZeroLevelMenu.SetButtonStates(true, true, true, true, true, true);
		}
    }

	/// <summary>
	/// Sends get_another_player_info with the id. The reply arrives later in the callback, which
	/// parses the JSON and then drives Show, the avatar and the 3D model.
	/// </summary>
	public static void ShowOtherPlayerInfo(int serverId) {

		ServerOperations.CallUniversallCommand("get_another_player_info", new string[] { "player_id" }, new string[] { serverId.ToString() }, delegate(string serverResponse) {

			// MiniJSON decodes numbers as double, so each field is unboxed as double first and
			// then truncated to int.
			IDictionary serverData = (IDictionary) MiniJSON_dortador.jsonDecode(serverResponse);
			
			// A reply without player_data is ignored: the menu is not shown and no error is
			// raised.
			if (serverData.Contains("player_data")) {
				
				IDictionary playerData = (IDictionary) serverData["player_data"];
				
				int avatarId = (int) (double) playerData["avatar_id"];
				int playerLvl = (int) (double) playerData["title_id"];
				int playerXp = (int) (double) playerData["title_xp"];
				int wins = (int) (double) playerData["win_count"];
				int loses = (int) (double) playerData["defeat_count"];
				int winsTitle = (int) (double) playerData["win_count_per_title"];
				int losesTitle = (int) (double) playerData["lose_count_per_title"];
                int tournamsNum = (int)(double)playerData["tournament_count"];
                int tourWinsNum = (int)(double)playerData["tournament_win_count"];
                int tournamentsWinCountPerTitle = (int)(double)playerData["tournament_win_count_per_title"];
                int tournamentsCountPerTitle = (int)(double)playerData["tournament_lose_count_per_title"];
				int leaderBoardScore = (int) (double) playerData["leader_board_score"];
				int leaderBoardScorePerTitle = (int) (double) playerData["leader_board_score_per_title"];
				int flagId = (int) (double) playerData["flag_id"];
				int flagColorId = (int) (double) playerData["flag_color"];
				int severIdToken = (int) (double) playerData["server_id"];
				string nickname = (string) playerData["nickname"];
				IDictionary skinInfo = (IDictionary) playerData["extended_skin"];

                // Each campaign entry arrives as a string and is parsed with int.Parse, so a
                // non-numeric entry throws inside the callback.
                IList monstersProgress = (IList)playerData["campaign_progress"];
                int[] monstersProgressCount = new int[monstersProgress.Count];

                for (int i = 0; i < monstersProgress.Count; i++) {
                    monstersProgressCount[i] = int.Parse((string)monstersProgress[i]);
                }

                // No achievement data is requested for other players, so Show receives null here.
                int[] achProgress = null;

				// avatarId and nickname are stored before Show runs, because Show does not take
				// them as parameters.
				instance.avatarId = avatarId;
				instance.nickname = nickname;
                // Totals are derived from the split counts. For example, 12 wins and 8 defeats
                // give 20 battles and 12 wins, and the per-title tournament total is the per-title
                // win count plus the per-title lose count. The server_id field then decides the
                // profile mode inside Show.
                Show(wins + loses, wins, winsTitle + losesTitle, winsTitle, tournamsNum, tourWinsNum, tournamentsWinCountPerTitle + tournamentsCountPerTitle, tournamentsWinCountPerTitle, leaderBoardScore, leaderBoardScorePerTitle, monstersProgressCount, playerLvl, playerXp, severIdToken, achProgress);

				ZeroLevelMenu.CreatePlayerAvatar(avatarId, flagId, flagColorId, nickname, 1, playerLvl, leaderBoardScore, wins, loses, leaderBoardScorePerTitle, winsTitle, losesTitle);

				PlayerModelMenu.InstantiatePlayerModel(new SkinManager(skinInfo), 0, 0, true);
			}
		});
	}

	/// <summary>
	/// Runs on every showing, so the statistics are rebuilt from whatever Show stored last.
	/// </summary>
	private static void OnMenuShowing() {

		isMenuShowed = true;

		ZeroLevelMenu.SetButtonStates(true, true, true, true, true, true);
		ZeroLevelMenu.SetBigStoneVisibleState(false, false, true, false, false);

		if (instance != null) {

			instance.CreateStatisticInfo();
			instance.UpdateButtonsVisible();
		}

		// The label always shows the local client token. In other-player mode its pivot has
		// already been hidden by Show.
		if (instance.userIdLabel != null) {
			instance.userIdLabel.text = "ID: " + ConnectionManager.ClientToken.ToString();
		}
	}
	
	/// <summary>
	/// Builds the two-column statistics block. Each column has rows at -0.4 (score), -0.9 (battles
	/// and wins) and -1.4 (tournaments and tournament wins), which line up with the row captions.
	/// </summary>
	public void CreateStatisticInfo() {
		
		// Destroys the previous block so that repeated showings do not stack duplicate labels.
		if (mainStatisticObject != null) {
			Destroy(mainStatisticObject);
		}
		
		// x and width cover two thirds of the screen in world units. The per-title column sits at
		// -width/4 - 0.3 and the all-time column at width/4 + 0.7.
		float x = SpriteCreator.getRealXCoordinate(0.6666f);
		float width = SpriteCreator.getRealSizeX(0.6666f);
		
		mainStatisticObject = new GameObject("MainStatisticObject");
		ZeroLevelMenu.SetParentAndPosition(base.gameObject, mainStatisticObject, new Vector3(x, text1_altitude, 0f));
		
		// Рейтинг 
		GameObject ratingHeader = SpriteCreator.createTextLabel("ScoreDescription", Localizations.GetString("LocalizationEnum.PlayerInfoRatingLabel", 0, true), 0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1f), null);
		ZeroLevelMenu.SetParentAndPosition(mainStatisticObject, ratingHeader, new Vector3(0f, -0.4f, 0f));

		// Количество боев
		GameObject battleHeader = SpriteCreator.createTextLabel("ScoreDescription", Localizations.GetString(LocalizationEnum.PlayerInfoFightsLabel, 0), 0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1f), null);
		ZeroLevelMenu.SetParentAndPosition(mainStatisticObject, battleHeader, new Vector3(0f, -0.9f, 0f));
		
		// Количество побед
		GameObject winsHeader = SpriteCreator.createTextLabel("ScoreDescription", Localizations.GetString(LocalizationEnum.PlayerInfoWinsLabel, 0), 0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1f), null);
		ZeroLevelMenu.SetParentAndPosition(mainStatisticObject, winsHeader, new Vector3(0f, -1.4f, 0f));
		
		// Колонка побед по титулам
		string levelCaption = Localizations.GetString((LocalizationEnum)(1086 + playerLevel - 1), 0);
		GameObject levelHeader = SpriteCreator.createTextLabel("TitleCaption", levelCaption, 0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1f), null);
		ZeroLevelMenu.SetParentAndPosition(mainStatisticObject, levelHeader, new Vector3(-width/4 - 0.3f, 0f, 0f));
		
		GameObject titleScore = CreateStatisticElement("TitleScore", "Atlases/Interface2", "leaderboard.png", 0.5f, leaderBoardScorePerTitle);
		// The icons are placed relative to the column header: -1.8 for the left item and -0.1 for
		// the right item on the same row.
		ZeroLevelMenu.SetParentAndPosition(levelHeader, titleScore, new Vector3(-1.8f, -0.4f, 0f));
		
		GameObject titleBattles = CreateStatisticElement("TitleBattles", "Atlases/Interface2", "invitation_ fight.png", 0.5f, battlesCountPerTitle);
		ZeroLevelMenu.SetParentAndPosition(levelHeader, titleBattles, new Vector3(-1.8f, -0.9f, 0f));
		
		GameObject titleWinCount = CreateStatisticElement("TitleWinCount", "Atlases/Interface2", "statistics_win.png", 0.5f, winCountPerTitle);
		ZeroLevelMenu.SetParentAndPosition(levelHeader, titleWinCount, new Vector3(-0.1f, -0.9f, 0f));
		
		GameObject titleTournamentCount = CreateStatisticElement("TitleTournamentCount", "Atlases/Interface3", "tourney_icon.png", 0.5f, tournamentsCountPerTitle);
		ZeroLevelMenu.SetParentAndPosition(levelHeader, titleTournamentCount, new Vector3(-1.8f, -1.4f, 0f));
		
		GameObject titleTournamentWinCount = CreateStatisticElement("TitleTournamentWinCount", "Atlases/Interface3", "tourney_vin_icon.png", 0.5f, tournamentsWinCountPerTitle);
		ZeroLevelMenu.SetParentAndPosition(levelHeader, titleTournamentWinCount, new Vector3(-0.1f, -1.4f, 0f));
		
		// Колонка побед за все время
		GameObject allWins = SpriteCreator.createTextLabel("AllCaption", Localizations.GetString(LocalizationEnum.AllTimeLabel, 0), 0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1f), null);
		ZeroLevelMenu.SetParentAndPosition(mainStatisticObject, allWins, new Vector3(width/4 + 0.7f, 0f, 0f));
		
		GameObject allScore = CreateStatisticElement("AllScore", "Atlases/Interface2", "leaderboard.png", 0.5f, leaderBoardScore);
		ZeroLevelMenu.SetParentAndPosition(allWins, allScore, new Vector3(-1.8f, -0.4f, 0f));
		
		GameObject allBattles = CreateStatisticElement("AllBattles", "Atlases/Interface2", "invitation_ fight.png", 0.5f, battleNum);
		ZeroLevelMenu.SetParentAndPosition(allWins, allBattles, new Vector3(-1.8f, -0.9f, 0f));
		
		GameObject allWinCount = CreateStatisticElement("AllWinCount", "Atlases/Interface2", "statistics_win.png", 0.5f, winsNum);
		ZeroLevelMenu.SetParentAndPosition(allWins, allWinCount, new Vector3(-0.1f, -0.9f, 0f));
		
		GameObject allTournamentCount = CreateStatisticElement("AllTournamentCount", "Atlases/Interface3", "tourney_icon.png", 0.5f, tournamsNum);
		ZeroLevelMenu.SetParentAndPosition(allWins, allTournamentCount, new Vector3(-1.8f, -1.4f, 0f));
		
		GameObject allTournamentWinCount = CreateStatisticElement("AllTournamentWinCount", "Atlases/Interface3", "tourney_vin_icon.png", 0.5f, tourWinsNum);
		ZeroLevelMenu.SetParentAndPosition(allWins, allTournamentWinCount, new Vector3(-0.1f, -1.4f, 0f));
		
		// Puts the whole block on the Interface layer after every child is attached.
		SpriteCreator.MakeInterfaceLayer(mainStatisticObject, "Interface");

	}
	
	/// <summary>
	/// The icon is centred at x 0.3 and the digits start at x 0.6 with a left-middle pivot, so
	/// longer numbers grow to the right. The digits are drawn at 75% of the icon size.
	/// </summary>
	private GameObject CreateStatisticElement(string objectName, string atlasName, string spriteName, float size, int count) {
		
		GameObject result = new GameObject(objectName);
		
		GameObject icon = SpriteCreator.CreateSpriteFromAtlas("CrownIcon", atlasName, spriteName, new Vector2(0.5f, 0.5f), size);
		ZeroLevelMenu.SetParentAndPosition(result, icon, new Vector3(0.3f, 0f, 0f), false);
		
		GameObject parentDigitObject = BundleSprite.CreateDigitSprites(count, new Vector2(0f, 0.5f), size * 0.75f, "ParentDigitObject");
		ZeroLevelMenu.SetParentAndPosition(result, parentDigitObject, new Vector3(0.6f, 0f, 0f), false);
		
		return result;
		
	}
	
	/// <summary>
	/// In own-profile mode all five buttons are hidden. In other-player mode the block and unblock
	/// buttons are left as they were.
	/// </summary>
	public void UpdateButtonsVisible() {

		if (isMenuInOtherPlayerMode) {

			// A server friend gets the delete button. A non-friend gets the add button unless the
			// two are already linked through social, in which case neither button is shown.
			if (FriendsManager.isServerFriend(playerId)) {
				deleteFriendNormal.SetActive(true);
				addFriendNormal.SetActive(false);
			} else {
				deleteFriendNormal.SetActive(false);
				if (FriendsManager.isServerFriendWithSocial(playerId)) {
					addFriendNormal.SetActive(false);
				} else {
					addFriendNormal.SetActive(true);
				}
			}
			buttonPrivateNormal.SetActive(true);


		} else {

			deleteFriendNormal.SetActive(false);
			addFriendNormal.SetActive(false);
			buttonPrivateNormal.SetActive(false);
			buttonNormalUnBlock.SetActive(false);
			buttonNormalBlock.SetActive(false);
		}
	}

	private static void OnMenuHiding() {
	}

	/// <summary>
	/// Only a button release acts, so a press does nothing.
	/// </summary>
	private static void OnBackPressed(GameObject clickedObject, MouseInput.MouseState currentMouseState) {

		if (currentMouseState != MouseInput.MouseState.ButtonUp) {
			return;
		}

        // When the last interface was the equipment menu, the slider mode decides where to go:
        // skills mode reopens the skill menu, otherwise the shop opens. Any other last interface
        // is reopened directly.
        if (MainInterface.lastOpenedInterface == EquipmentMenu.interfaceName) {
            if (EquipmentMenu.modeSliderComponent.isSkillsMode) {
                MainMenu.OpenSkillMenu(null, MouseInput.MouseState.ButtonUp);
            } else {
                ZeroLevelMenu.OnShopButtonClicked(null, MouseInput.MouseState.ButtonUp);
            }
        } else {
            MenuProcessor.OpenInterface(MainInterface.lastOpenedInterface);
        }
	}

	/// <summary>
	/// Если для игрока инвайт уже отправлен, вернет его индекс. В противном случае, вернет -1
	/// </summary>
	public int GetInviteIndex(int searchingServerId) {
		// A linear scan. With duplicate ids the first position is returned.
		for (int i = 0; i < sendedInvites.Count; i++) {
			if (sendedInvites[i] == searchingServerId) {
				return i;
			}
		}
		return -1;
	}

	public static void OnNameFieldPressed(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
	}
	
	private void ShowServerId() {
		pivot = new GameObject("user_id_label");
		pivot.transform.parent = transform;
		// The label sits 0.3 to the right of the screen's left edge, and the resize callback
		// reapplies this for the new width.
		pivot.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0f) + 0.3f, user_id_altitude, -0.1f);
		OnResize.AddTrackedObject(pivot.transform, delegate(Transform trackedObj) {
			trackedObj.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0f)+0.3f, user_id_altitude, -0.1f);
		});
		
		userIdLabel = CreateLabel(pivot, "server_id", "ID: " + ConnectionManager.ClientToken.ToString(), 0f, 0f, Color.yellow, 0.09f, SpriteCreator.ArialFont);
	}
	
	/// <summary>
	/// Spreads buttons across totalWidth with equal gaps, including one before the first button and
	/// one after the last, and returns centre positions measured from the middle. For example,
	/// widths [1,1] with total 5 give a gap of 1 and centres -1 and 1. If the widths add up to more
	/// than the total, the gap is negative and the buttons overlap. An empty input returns an empty
	/// array.
	/// </summary>
	public static float[] GetPositionsForButtons(float[] buttonsWidth, float totalWidth) {
		float[] result = new float[buttonsWidth.Length];
		float commonWidth = 0f;
		for (int count = 0; count < buttonsWidth.Length; count++) {
			commonWidth += buttonsWidth[count];
		}
		float freeSpaceWidth = totalWidth - commonWidth;
		float gap = freeSpaceWidth / (buttonsWidth.Length + 1);
		float curPos = -totalWidth / 2.0f;
		for (int count = 0; count < result.Length; count++) {
			result[count] = gap + buttonsWidth[count]/2.0f + curPos;
			curPos += gap + buttonsWidth[count];
		}
		return result;
	}
	
	public static GameObject[] CreateDigitSprites(Transform parent, Vector3 position, int number, float sizeMult = 1.0f, bool centered = false) {
		int digitsCount = 1;
		// The digits are stored least significant first. Only six are kept, so numbers of
		// 1,000,000 or more show just their lowest six digits.
		int[] digits = new int[] {number % 10, (number / 10) % 10, (number / 100) % 10, (number / 1000) % 10, (number / 10000) % 10, (number / 100000) % 10};
		if (number >= 10) {
			digitsCount = 2;
		}
		if (number >= 100) {
			digitsCount = 3;
		}
		if (number >= 1000) {
			digitsCount = 4;
		}
		if (number >= 10000) {
			digitsCount = 5;
		}
		if (number >= 100000) {
			digitsCount = 6;
		}
		GameObject[] sprites = new GameObject[digitsCount];
		float myPos = 0.0f;
		if (centered) {
			// Centring subtracts half the span. For 305 at sizeMult 1, myPos is 4*0.22 = 0.88, so
			// the units, tens and hundreds move from 1.32, 0.88 and 0.44 to 0.44, 0 and -0.44.
			myPos = (digitsCount+1) * sizeMult * 0.22f;
		}
		for (int digitIndex = 0; digitIndex < digitsCount; digitIndex++) {
			sprites[digitIndex] = SpriteCreator.CreateSpriteFromAtlas("number_" + digitIndex, "Atlases/Interface3", "number_" + digits[digitIndex] + "_big.png", new Vector2(0.5f, 0.5f), sizeMult * 0.8f);
			sprites[digitIndex].transform.parent = parent;
			// Index 0 (units) gets the largest offset, so the number reads left to right with its
			// most significant digit first.
			sprites[digitIndex].transform.localPosition = position + new Vector3((digitsCount - digitIndex) * sizeMult * 0.44f - myPos, 0.0f, 0.0f);
			sprites[digitIndex].transform.localScale = Vector3.one;
			sprites[digitIndex].layer = LayerMask.NameToLayer("Interface");
			GameObject shadow = SpriteCreator.CreateSpriteFromAtlas("number_" + digitIndex, "Atlases/Interface3", "number_" + digits[digitIndex] + "_big_shadow.png", new Vector2(0.5f, 0.5f), sizeMult * 0.8f);
			shadow.transform.parent = sprites[digitIndex].transform;
			// Each shadow is a child of its digit, shifted slightly down and pushed back in z.
			shadow.transform.localPosition = new Vector3(0, -0.01f * sizeMult, 0.05f);
			shadow.transform.localScale = Vector3.one;
			shadow.layer = LayerMask.NameToLayer("Interface");
		}
		return sprites;
	}
	
	/// <summary>
	/// Creates a holder in a horizontal slot with its icon 0.4 to the left. The resize closure
	/// keeps indexInGroup, GroupCount and yPos so it can recompute the slot later.
	/// </summary>
	private GameObject CreateCounter(string name, string atlas, string spriteName, int indexInGroup, int GroupCount, float yPos) {
		GameObject holder = new GameObject(name);
		holder.transform.parent = transform;
		holder.transform.localPosition = new Vector3(ZeroLevelMenu.GetObjectPositionInGroup(0.333f, 0.02f, indexInGroup, GroupCount), yPos, -0.1f);
		CreateSprite(holder.transform, name + "_icon", atlas, spriteName, new Vector3(-0.4f, 0f, 0f));
		OnResize.AddTrackedObject(holder.transform, delegate(Transform trackedObj) {
			trackedObj.localPosition = new Vector3(ZeroLevelMenu.GetObjectPositionInGroup(0.333f, 0.02f, indexInGroup, GroupCount), yPos, -0.1f);
		});
		return holder;
	}

	/// <summary>
	/// The position is local to the given parent because the parent is set first.
	/// </summary>
	private GameObject CreateSprite(Transform parent, string objectName, string atlas, string sprite, Vector3 position, float size = 1f) {
		GameObject result = SpriteCreator.CreateSpriteFromAtlas(objectName, atlas, sprite, size);
		result.transform.parent = parent;
		result.transform.localPosition = position;
		return result;
	}
	
	/// <summary>
	/// A null array is accepted and nothing is destroyed.
	/// </summary>
	private static void ClearDigits(GameObject[] digits) {
		if (digits != null) {
			foreach (GameObject gameObj in digits) {
				Destroy(gameObj);
			}
		}
	}
	
	/// <summary>
	/// A left-anchored label on the Interface layer. Its resize callback reapplies the same fixed
	/// local x and y.
	/// </summary>
	private TextMesh CreateLabel(GameObject pivot, string elementName, string text, float x, float y, Color color, float size = 0.1f, Font font = null) {
		TextMesh result = SpriteCreator.createTextLabel(elementName, text, size, TextAnchor.MiddleLeft, TextAlignment.Center, color, font).GetComponent<TextMesh>();
		result.transform.parent = pivot.transform;
		result.transform.localPosition = new Vector3(x, y, -0.1f);
		result.lineSpacing = 0.8f;
		result.gameObject.layer = LayerMask.NameToLayer("Interface");
		OnResize.AddTrackedObject(result.transform, delegate(Transform trackedObj) {
			trackedObj.localPosition = new Vector3(x, y, -0.1f);
		});
		return result;
	}
	
	/// <summary>
	/// Three bands rotated 90 degrees, so their local Y scale stretches horizontally from screen X
	/// 0 to 0.92. They start at Y 0.67, -0.8 and -0.8, and their resize callbacks move them to the
	/// line1, line2 and line3 altitudes.
	/// </summary>
	private void CreateStripes() {
		GameObject band1 = SpriteCreator.CreateSpriteFromAtlas("Band1", "Atlases/Interface2", "band.png", 1f);
		band1.transform.parent = this.transform;
		band1.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.666f), 0.67f, -0.1f);
		band1.transform.localScale = new Vector3(1.2f, (SpriteCreator.getRealXCoordinate(0.92f) - SpriteCreator.getRealXCoordinate(0f)), 1f);
		band1.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		OnResize.AddTrackedObject(band1.transform, delegate(Transform trackedObj) {
			trackedObj.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.666f), line1_altitude, -0.1f);
			trackedObj.transform.localScale = new Vector3(1.2f, (SpriteCreator.getRealXCoordinate(0.92f) - SpriteCreator.getRealXCoordinate(0f)), 1f);
		});
		
		GameObject band2 = SpriteCreator.CreateSpriteFromAtlas("Band", "Atlases/Interface2", "band.png", 1f);
		band2.transform.parent = this.transform;
		band2.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.666f), -0.8f, -0.1f);
		band2.transform.localScale = new Vector3(1.2f, (SpriteCreator.getRealXCoordinate(0.92f) - SpriteCreator.getRealXCoordinate(0f)), 1f);
		band2.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		OnResize.AddTrackedObject(band2.transform, delegate(Transform trackedObj) {
			trackedObj.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.666f), line2_altitude, -0.1f);
			trackedObj.transform.localScale = new Vector3(1.2f, (SpriteCreator.getRealXCoordinate(0.92f) - SpriteCreator.getRealXCoordinate(0f)), 1f);
		});
		
		GameObject band3 = SpriteCreator.CreateSpriteFromAtlas("Band3", "Atlases/Interface2", "band.png", 1f);
		band3.transform.parent = this.transform;
		band3.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.666f), -0.8f, -0.1f);
		band3.transform.localScale = new Vector3(1.2f, (SpriteCreator.getRealXCoordinate(0.92f) - SpriteCreator.getRealXCoordinate(0f)), 1f);
		band3.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		OnResize.AddTrackedObject(band3.transform, delegate(Transform trackedObj) {
			trackedObj.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.666f), line3_altitude, -0.1f);
			trackedObj.transform.localScale = new Vector3(1.2f, (SpriteCreator.getRealXCoordinate(0.92f) - SpriteCreator.getRealXCoordinate(0f)), 1f);
		});
	}

}
