/*
 * Builds the game-mode choice screen once: a close button and three mode cards, each wired to a
 * static handler, registered with MenuProcessor together with show, hide and back callbacks. Later
 * calls return the object MenuProcessor already holds under the same name. The handlers react only
 * to ButtonUp and switch the layer-2 interface. The random-battle handler also checks lives and
 * network, toggles the shared ready flag and talks to the server.
 */
using System;
using UnityEngine;

public class GameChoiseMenu : MonoBehaviour {

    /// <summary>
    /// Set by OnMenuShowing and cleared by OnMenuHidding, the two callbacks handed to
    /// MenuProcessor.
    /// </summary>
    public static bool isMenuShowed = false;

    public static GameObject CreateGameChoiseMenu(String menuName)
    {
        GameObject obj = MenuProcessor.GetInterface(menuName);
        // Building only when no interface is registered under menuName keeps repeated calls from
        // creating duplicate menus and buttons.
        if (obj == null)
        {
            obj=new GameObject(menuName);
            GameObject buttonBackFromMap = MainMenu.CreateSmallButton("BackFromGameChoise", "close.png", OnBackPressed, true);
            OnResize.AddTrackedObject(buttonBackFromMap.transform, delegate(Transform objectTransform)
            {
                objectTransform.localPosition = new Vector3(
                    SpriteCreator.getRealXCoordinate(1) - SpriteCreator.getTrueRealSizeX(0.045f),
                    4.1f,
                    -0.1f);
            });
            buttonBackFromMap.transform.parent = obj.transform;
            GameObject buttonTournamentMode = CreateGameModeButton("OpenTournament", Localizations.GetString(Localizations.StringsEnum.GameModeTournament), "tourney.png", "yellow", OnTournamentModeSelect);
            buttonTournamentMode.transform.parent = obj.transform;
            
                // Cards sit at a quarter, the centre and three quarters of screen width. With a
                // left edge of -8 and a width of 16, the tournament card's x is -8 + 4 = -4 minus
                // half the card-back sprite width, which pushes it further left.
                OnResize.AddTrackedObject(buttonTournamentMode.transform, delegate(Transform objectTransform)
                {
                    objectTransform.localPosition = new Vector3(
                        SpriteCreator.getRealXCoordinate(0) + SpriteCreator.getRealSizeX(1) / 4 * 1 - SpriteCreator.GetSpriteSize("Atlases/Interface2", "tourney_back_yellow_bottom.png").x/2,
                        0,
                        0);
                });
            
            GameObject buttonFriendMode = CreateGameModeButton("OpenFriends", Localizations.GetString(Localizations.StringsEnum.GameModeFriends), "friend_fight.png","yellow2", OnFriendsModeSelect);
            buttonFriendMode.transform.parent = obj.transform;
            
                OnResize.AddTrackedObject(buttonFriendMode.transform, delegate(Transform objectTransform)
                {
                    objectTransform.localPosition = new Vector3(
                        0, 0, 0);
                });

            GameObject buttonRandomMode = CreateGameModeButton("RandomMode", Localizations.GetString(Localizations.StringsEnum.GameModeRandom), "random_fight.png", "blue", OnRandomBattleSelect);
            buttonRandomMode.transform.parent = obj.transform;

                OnResize.AddTrackedObject(buttonRandomMode.transform, delegate(Transform objectTransform)
                {
                    // Mirror of the tournament card: -8 + 12 = 4 plus half the sprite width, so
                    // both outer cards are pushed outward by the same amount.
                    objectTransform.localPosition = new Vector3(
                        SpriteCreator.getRealXCoordinate(0) + SpriteCreator.getRealSizeX(1)/4 * 3 + SpriteCreator.GetSpriteSize("Atlases/Interface2", "tourney_back_yellow_bottom.png").x / 2,
                        0,
                        0);
                });

            MenuProcessor.RegisterInterface(obj, OnMenuShowing, OnMenuHidding, delegate()
                {
                    // The back callback passes ButtonUp because OnBackPressed ignores every other
                    // state.
                    GameChoiseMenu.OnBackPressed(null, MouseInput.MouseState.ButtonUp);
                });
            // Built inactive, so the first call creates the menu without showing it.
            obj.SetActive(false);
        }
        return (obj);
    }

    public static void OnMenuShowing()
    {
        isMenuShowed = true;
        ZeroLevelMenu.SetVisibleGoldButton(true);
        ZeroLevelMenu.SetVisibleHeartButton(true);
        ZeroLevelMenu.SetBigStoneVisibleState(false, true, true);
        // The avatar is rebuilt every time the menu is shown, from the current player preferences
        // and flag colour.
        ZeroLevelMenu.CreatePlayerAvatar( MainInterface.playerPreferences.avatarId, MainInterface.playerPreferences.flagId, PlayerData.preferences.flagColor, MainInterface.playerPreferences.playerName, MainInterface.playerPreferences.isMale);
    }

    public static void OnMenuHidding()
    {
        isMenuShowed = false;
    }

    public static void OnBackPressed(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            MenuProcessor.AttachInterface(2, "MainMenu", false);
        }
    }

    public static void OnTournamentModeSelect(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            MenuProcessor.AttachInterface(2, "TournamentChoiseMenu", false);
        }
    }

    public static void OnFriendsModeSelect(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            MenuProcessor.AttachInterface(2, "FriendsMenu", false);
        }
    }

    public static void OnRandomBattleSelect(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            // With exactly zero lives, the player is sent to the health repair menu instead of a
            // battle.
            if (MainInterface.playerPreferences.availableLives == 0)
            {
                PlaySound.playSound("menu/HeartPressed", 1.0f, false, 1.0f);
                FlurryComponent.LogEvent("TryPressRandomBattle_withoutLives");
                MenuProcessor.AttachInterface(2, "HealthRepairMenu");
            }
            else if (BaseFunctions.IsNetworkAvailable())
            {
                // The ready flag is toggled before the connection check. A tap while disconnected
                // leaves it toggled and only starts a login; no status is sent and the screens
                // stay as they are.
                Battle.isReadyToFight = !Battle.isReadyToFight;
                if (MainInterface.isConnectedToServer) ServerOperations.SendToServerReadyToBattleStatus(Battle.isReadyToFight, null); else
                {
                    ConnectionManager.Login();
                    return;
                }
                // Only when now ready does it start the offline battle timer and switch layer 1 to
                // the player model and layer 2 to the waiting screen. When the toggle turned
                // readiness off, only the status is sent.
                if (Battle.isReadyToFight)
                {
                    Battle.StartOfflineBattleTimer();
                    MenuProcessor.AttachInterface(1, "PlayerModel");
                    MenuProcessor.AttachInterface(2, "WaitOpponentMenu");
                }

                // Runs whether the tap turned readiness on or off, but not after the login branch
                // has returned.
                ZeroLevelMenu.SetBigStoneVisibleState(true, false, true);
            }
            else
            {
                BaseFunctions.ShowAlert("", Localizations.GetString(Localizations.StringsEnum.NoInternet), "OK", null); 
            }

        }
    }

    public static GameObject CreateGameModeButton(string buttonName, string modeName, string modePicture, string backgroundColor, MouseInput.ButtonClickDelegate buttonDelegate)
    {
        GameObject buttonTournamentMode = new GameObject(buttonName);

        // The card background carries the mode name; the later children are stacked in front of it
        // with increasingly negative z.
        GameObject cardBack = MarketMenu.CreateCardBackground(modeName, 0.1f, Color.white, backgroundColor, 0.75f);

        cardBack.transform.parent = buttonTournamentMode.transform;

        GameObject lightSource = SpriteCreator.CreateSpriteFromAtlas("BackLight", "Atlases/Interface2", "glow_50%.png", 1.3f);
        lightSource.transform.parent = buttonTournamentMode.transform;
        lightSource.transform.localPosition = new Vector3(0, 0.35f, -0.05f);
        // The glow spins at 15 around z and also gets a ScaleScript initialised with 0.5, 1.0 and
        // 0.9.
        RotateScript lightRotation = (RotateScript)lightSource.AddComponent<RotateScript>();
        lightRotation.rotateSpeedZ = 15f;
        ScaleScript scaleOfLight = (ScaleScript)lightSource.AddComponent<ScaleScript>();
        scaleOfLight.Initialize(0.5f, 1.0f, 0.9f);

        GameObject modePictureSprite = SpriteCreator.CreateSpriteFromAtlas("ButtonPicture", "Atlases/Interface2", modePicture);
        modePictureSprite.transform.parent = buttonTournamentMode.transform;
        modePictureSprite.transform.localPosition = new Vector3(0, 0.2f, -0.2f);

        GameObject fightButton = FightButtonAnimation.CreateFightButton(0.55f);
        fightButton.transform.parent = buttonTournamentMode.transform;
        fightButton.transform.localPosition = new Vector3(0f, -1.5f, -0.3f);
        
        // The whole container is the click target, 3 by 4.5, so a tap anywhere on the card calls
        // the given delegate.
        MouseInput.MakeButton(buttonTournamentMode, 3f, 4.5f, buttonDelegate);

        return (buttonTournamentMode);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
