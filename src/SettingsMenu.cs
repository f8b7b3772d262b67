using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс реализует основное меню настроек
/// </summary>
public class SettingsMenu : MonoBehaviour
{
    public delegate void ActivateMetroScreenKeyboard(bool showKeyboard);
    public static event ActivateMetroScreenKeyboard ShowMetroKeyboard;

    // поле для отображения имени игрока
    public static TextMesh playerNameMesh;
    // метро клавиатура
    public static TouchScreenKeyboard keyboard;
    // флаг - открыта ли клавиатура
    public static bool is_name_enter;
    // переменная для хранения размера экрана
    public static Vector2 lastWindowSize;
    // переменная для хранения объекта с аватаром
    public static GameObject avatarObject;
    // переменная для хранения объекта с флагом
    public static GameObject playerFlagObject;
    // переменная для хранения объекта с меню настроек
    public static GameObject menuObject;
    // переменная для хранения объекта кнопки отмены
    public static GameObject buttonNo;
    // переменная для хранения объекта кнопки выбора женщины
    public static GameObject sexButton1;
    // переменная для хранения объекта кнопки выбора мужчины
    public static GameObject sexButton2;
    // переменная для хранения объекта селектора выбора аватаров для мужчин
    public static GameObject avatarSelector;
    // переменная для хранения объекта селектора выбора аватаров для женщин
    public static GameObject avatarSelectorWoman;
    // переменная для хранения объекта кнопки включения музыки
    public static GameObject musicOn;
    // переменная для хранения объекта кнопки выключения музыки
    public static GameObject musicOff;
    // переменная для хранения объекта кнопки включения звука
    public static GameObject soundOn;
    // переменная для хранения объекта кнопки выключения звука
    public static GameObject soundOff;
    // переменная для хранения объекта с кнопкой Выход
    public static GameObject mainLogoutObject;
    // переменная для хранения объекта с кнопкой привязки фейсбука
    public static GameObject addFbAccaunt;

    // переменная для хранения текущего состояния музыки
    public static bool currentMusicState;
    // переменная для хранения текущего состояния звука
    public static bool currentSoundState;

    // список имен всех доступных щитов
    public static string[] shieldSequence =
    {
        "shield_white.png",
        "shield_black.png",
        "shield_green.png",
        "shield_red.png",
        "shield_violet.png",
        "shield_pink.png",
        "shield_blue.png",
        "shield_yellow.png",
        "shield_turquoise.png",
        "shield_orange.png"
    };

    // список имен всех доступных флагов
    public static string[] flagSequence =
    {
        "flag_white.png",
        "flag_black.png",
        "flag_green.png",
        "flag_red.png",
        "flag_violet.png",
        "flag_pink.png",
        "flag_blue.png",
        "flag_yellow.png",
        "flag_turquoise.png",
        "flag_orange.png"
    };

    // список имен всех доступных материалов с флагами (для добавления на флаг отображаемой на нем буквы)
    public static string[] flagMaterialNames =
    {
        "FlagWhite",
        "FlagBlack",
        "FlagGreen",
        "FlagRed",
        "FlagViolet",
        "FlagPink",
        "FlagBlue",
        "FlagYellow",
        "FlagTurquoise",
        "FlagOrange"
    };

    // флаг - первый ли раз зашел игрок в настройки
    public static bool isNewPlayerConnected = false;

    // переменная для хранения текущего скина
    private static int currentSkinIndex = 0;
    // переменная для хранения текущего аватара
    private static int currentAvatarIndex = 0;
    // переменная для хранения текущего флага
    private static int currentFlagIndex = 0;
    // переменная для хранения текущего пола
    private static int currentSex = 0;
    

    public static float backgroundWidth = 0.65f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

       
        // если веб версия и операции с фейсбуком не завершены
            if (Application.isWebPlayer && !FacebookComponent.isLogin_finished)
            {
            // выходим
                return;
            }

        if(isNeedAnimateWaiting)
        {
            if(pointTimer > 0f)
            {
                pointTimer = pointTimer - Time.deltaTime;
            }
            else
            {
                
                pointTimer = 0.1f;
                transparentOffset ++;
                for(int count = 0; count < 5; count ++)
                {
                    pointColor.a = pointTransparent[
                        (4 - Mathf.Abs(count - transparentOffset) % 5)
                    ];
                    waitingPoints[count].renderer.material.color = pointColor;
                }
            }
        }

            // если ввод окончен
        if (keyboard != null && keyboard.done)
        {
            // если длина имени не больше 8
            if (keyboard.text.Length <= 8)
            {
            // ставим текст в поле имени
                playerNameMesh.text = keyboard.text;
            }
            else
            {
            // обрезаем строку и ставим в поле имени
                playerNameMesh.text = (keyboard.text).Substring(0, 8);
            }
        // создаем новый флаг
            ZeroLevelMenu.CreatePlayerFlag(currentFlagIndex, playerNameMesh.text);
            keyboard = null;
        }
    }

    // функция создания основного меню настроек
    public static GameObject CreateSettingsMenu(string menuName)
    {
        // получаем объект интерфейса с именем "settingsObject"
        menuObject = MenuProcessor.GetInterface(menuName);

        // если такого объекта нет
        if (menuObject == null)
        {
        // создаем его
            menuObject = new GameObject(menuName);


        // создаем спрайт с юэи основного фона
            GameObject backgroundObject = new GameObject("Background");
            backgroundObject.transform.parent = menuObject.transform;
            OnResize.AddTrackedObject(backgroundObject.transform, delegate(Transform objectTransform) {
                objectTransform.localPosition = new Vector3(0.0f + SpriteCreator.getRealSizeX( 0.175f ), 0.0f, 0.0f ); 
            });
            // поле для ввода имени

            GameObject FirstPartNick = SpriteCreator.CreateSpriteFromAtlas(
                "NameBackgroundLeft",
                "Atlases/Interface2",
                "back_skin_title.png",
                new Vector2(1.0f, 0.5f),
                1.0f,
                false,
                false
            );
            FirstPartNick.transform.parent = backgroundObject.transform;
            FirstPartNick.transform.localPosition = new Vector3(0.0f, 4.1f, 0.0f);

            MouseInput.MakeButton(FirstPartNick, 1.0f, 1.2f, OnNameFieldPressed);

            GameObject SecondPartNick = SpriteCreator.CreateSpriteFromAtlas(
                "NameBackgroundRight",
                "Atlases/Interface2",
                "back_skin_title.png",
                new Vector2(0.0f, 0.5f),
                1.0f,
                false,
                true
            );
            SecondPartNick.transform.parent = backgroundObject.transform;
            SecondPartNick.transform.localPosition = new Vector3(0.0f, 4.1f, 0.0f);
            MouseInput.MakeButton(SecondPartNick, 1.0f, 1.2f, OnNameFieldPressed);
            
            // создаем текстовый объект с именем игрока
            GameObject playerNameLabel = SpriteCreator.createTextLabel(
                "PlayerNameLabel",
                string.Empty,
                0.25f,
                TextAnchor.MiddleCenter,
                TextAlignment.Center,
                Color.yellow
            );
            playerNameLabel.transform.parent = SecondPartNick.transform;
            playerNameLabel.transform.localPosition = new Vector3(0.0f, -0.09f, -0.1f);

            // получаем текст меш
            playerNameMesh = playerNameLabel.GetComponent<TextMesh>();



            // создаем кнопку подтверждения
            GameObject buttonOk = MainMenu.CreateSmallButton("ButtonYes", "yes.png", SaveSettings, true);
            buttonOk.transform.parent = backgroundObject.transform;
            OnResize.AddTrackedObject(buttonOk.transform, delegate(Transform objectTransform) {
                objectTransform.position = new Vector3(
                    SpriteCreator.getRealXCoordinate(1.0f) 
                    - SpriteCreator.getTrueRealSizeX(0.045f) ,
            
                    4.1f,
                    objectTransform.parent.position.z - 0.1f
                );
            });

            // создаем линии
            for (int count = 0; count < 2; ++count)
            {
            // создаем спрайт с юэи для линии
                GameObject linyStz = SpriteCreator.CreateSpriteFromAtlas(
                    "Band" + count.ToString(),
                    "Atlases/Interface2",
                    "band.png"
                );
                linyStz.transform.parent = backgroundObject.transform;
                linyStz.transform.localPosition = new Vector3(0.0f, 0.8f - count * 1.95f, -0.1f);
                linyStz.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
                linyStz.transform.localScale = new Vector3(1.0f, 13.0f, 1.0f);
            }

            SpriteCreator.LoadAtlasInfo("Atlases/Avatars2");
            SpriteCreator.LoadAtlasInfo("Atlases/AvatarsWoman");
            SpriteCreator.LoadAtlasInfo("Atlases/BotsAvatars");

            // получаем список имен спрайтов набора аватаров для мужчин
            string[] spriteNames = SpriteCreator.GetAtlasSpriteNames("Atlases/Avatars");


                // получаем список имен спрайтов набора аватаров для 3 новых аватаров
            string[] spriteNames3New = SpriteCreator.GetAtlasSpriteNames("Atlases/Avatars2");

            // переменная для хранения общего числа аватаров
            GameObject[] bigArray = new GameObject[spriteNames.Length + spriteNames3New.Length ];

            for (int count = 0; count < spriteNames.Length; ++count)
            {
            // создаем спрайты аватаров из атласа
                bigArray[count] = SpriteCreator.CreateSpriteFromAtlas(
                    "Element" + count.ToString(),
                    "Atlases/Avatars",
                    spriteNames[count],
                    0.95f
                );
            }

            for (int count = 0; count < spriteNames3New.Length; ++count)
            {
                // создаем спрайты аватаров из атласа
                bigArray[spriteNames.Length+ count ] = SpriteCreator.CreateSpriteFromAtlas(
                    "Element" + count.ToString(),
                    "Atlases/Avatars2",
                    spriteNames3New[count],
                    0.95f
                );
            }


            // создаем селектор аватаров для мужчин
            avatarSelector = SettingsSlider.CreateSlider(
                "AvatarSelector",
                bigArray,
                delegate
                {
                // если показано меню настроек
                    if (isMenuShowed)
                    {
                    // ставим id аватара из переменной

                        return currentAvatarIndex;
                    }

                // иначе ставим id аватара из открытых в главном меню
                    return MainInterface.playerPreferences.avatarId;
                },
                (positionId, itemId) => OnChangeAvatar(itemId)
            );
            avatarSelector.transform.parent = backgroundObject.transform;
            avatarSelector.transform.localPosition = new Vector3(0.0f, 1.8f, 0.0f);

            // получаем список имен спрайтов набора аватаров для женщин
            spriteNames = SpriteCreator.GetAtlasSpriteNames("Atlases/AvatarsWoman");
            bigArray = new GameObject[spriteNames.Length];

            for (int count = 0; count < spriteNames.Length; ++count)
            {
            // создаем спрайты аватаров из атласа
                bigArray[count] = SpriteCreator.CreateSpriteFromAtlas(
                    "Element" + count.ToString(),
                    "Atlases/AvatarsWoman",
                    spriteNames[count],
                    0.95f
                );
            }

            // создаем селектор аватаров для женщин
            avatarSelectorWoman = SettingsSlider.CreateSlider(
                "AvatarSelectorWoman",
                bigArray,
                delegate
                {
                // если показано меню настроек
                    if (isMenuShowed)
                    {
                    // ставим id аватара из переменной
                        return currentAvatarIndex - 300;
                    }

                // иначе ставим id аватара - 300 из открытых в главном меню
                    return MainInterface.playerPreferences.avatarId - 300;
                },
                (positionId, itemId) => OnChangeAvatar(itemId)
            );
            avatarSelectorWoman.transform.parent = backgroundObject.transform;
            avatarSelectorWoman.transform.localPosition = new Vector3(0.0f, 1.8f, 0.0f);

            // создаем селектор флагов
            GameObject щиты_селектор = SettingsSlider.CreateSlider(
                "FlagSelector",
                "Atlases/Interface2",
                flagSequence,
                delegate
                {
                // ставим номер из открытых в главном меню
                    return MainInterface.playerPreferences.flagId;
                },
                (positionId, itemId) => OnChangeFlag(itemId)
            );

            щиты_селектор.transform.parent = backgroundObject.transform;
            щиты_селектор.transform.localPosition = new Vector3(0.0f, -0.15f, 0.0f);

            // создаем селектор щитов
            GameObject щиты_селектор2 = SettingsSlider.CreateSlider(
                "ShieldSelector",
                "Atlases/Interface2",
                shieldSequence,
                delegate
                {
                // ставим номер из открытых в главном меню
                    return MainInterface.playerPreferences.skinId;
                },
                (positionId, itemId) => OnChangeSkin(itemId)
            );
            щиты_селектор2.transform.parent = backgroundObject.transform;
            щиты_селектор2.transform.localPosition = new Vector3(0.0f, -2.2f, 0.0f);

            // создаем кнопку музыки
            GameObject кнопка_музыка;
            кнопка_музыка = MainMenu.CreateSmallButton("MusicOn", "music.png", ChangeMusicState, true);
            кнопка_музыка.transform.parent = menuObject.transform;
            OnResize.AddTrackedObject( кнопка_музыка.transform, delegate(Transform objectTransform) {
                objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f)+1, -4.0f, -0.1f);
            });


            // создаем спрайт перечеркнутой музыки
            musicOff = SpriteCreator.CreateSpriteFromAtlas(
                "MusicOffCross",
                "Atlases/Interface2",
                "volume_music_off.png"
            );
        musicOff.transform.parent = кнопка_музыка.transform;
        musicOff.transform.localPosition = new Vector3(0.25f, 0.35f, -0.3f);

            // создаем кнопку звука
            GameObject кнопка_звука = MainMenu.CreateSmallButton("SoundOn", "volume.png", ChangeSoundState, true);
            кнопка_звука.transform.parent = menuObject.transform;
            OnResize.AddTrackedObject( кнопка_звука.transform, delegate(Transform objectTransform) {
                objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f)+0.5f+2, -4.0f, -0.1f);
            });

            // создаем спрайт пересеченного звука
            soundOff = SpriteCreator.CreateSpriteFromAtlas(
                "SoundOffCross",
                "Atlases/Interface2",
                "volume_music_off.png"
            );
        soundOff.transform.parent = кнопка_звука.transform;
        soundOff.transform.localPosition = new Vector3(0.25f, 0.35f, -0.3f);

            // создаем кнопку выхода из профиля
            mainLogoutObject = SettingsMenu.CreateFacebookButton(
                "LogoutButton",
                Localizations.GetString( Localizations.StringsEnum.Logout ),
                4.0f,
                delegate(GameObject clickedObject, MouseInput.MouseState  currentMouseState)
                {
                // если отпущена кнопка
                    if (currentMouseState == MouseInput.MouseState.ButtonUp)
                    {
                    // производим выход из фейсбука
                        FacebookComponent.CloseSession();
                        ConnectionManager.Logout();
                        MainInterface.playerPreferences.isFBLoginUsed = 0;
                        MainInterface.isConnectingInProgress = false;
                        MainInterface.isConnectedToServer = false;

                    // прикрепляем интерфейсы к меню
                        MenuProcessor.AttachInterface(0, "ZeroLevelMenu",false);
                        MenuProcessor.AttachInterface(1, "LoginMenu",false);
                    }
                }
            );
            mainLogoutObject.transform.parent = menuObject.transform;
            OnResize.AddTrackedObject(mainLogoutObject.transform, delegate(Transform objectTransform) {
                objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1.0f)
                    - 2.5f
                    - SpriteCreator.getTrueRealSizeX(0.045f)/2, -4.0f, 0.0f);
            });
            addFbAccaunt = CreateFacebookButton(
                "LinkFBAccount",
                Localizations.GetString( Localizations.StringsEnum.LoginWithFacebook ),
                5.0f,
                LinkFacebookAccount
            );
            addFbAccaunt.transform.parent = menuObject.transform;
            OnResize.AddTrackedObject(addFbAccaunt.transform, delegate(Transform objectTransform) {
                objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1.0f)
                    - 2.5f
                    - SpriteCreator.getTrueRealSizeX(0.045f) / 2, -4.0f, 0.0f);
            });



            sexButton1 = MainMenu.CreateSmallButton(
                "SexChangeButton",
                "woman.png",
                OnSexButtonClick,
                false
            );
            sexButton1.transform.parent = menuObject.transform;
            OnResize.AddTrackedObject(sexButton1.transform, delegate(Transform objectTransform) {
                objectTransform.localPosition = new Vector3(
                    SpriteCreator.getRealXCoordinate(0.0f) 
                        + SpriteCreator.getRealSizeX(0.3333f) / 4.0f * 1.0f
                        - SpriteCreator.GetSpriteSize("Atlases/Interface2", "button_small.png").x / 4.0f,
                    -4.0f,
                    -0.1f
                );
            } );

            // создаем кнопку выбора мужчины
            sexButton2 = MainMenu.CreateSmallButton(
                "SexChangeButton2",
                "man.png",
                OnSexButtonClick,
                false
            );
            sexButton2.transform.parent = menuObject.transform;
            OnResize.AddTrackedObject(sexButton2.transform, delegate(Transform objectTransform) {
                objectTransform.localPosition = new Vector3(
                    SpriteCreator.getRealXCoordinate(0.0f) 
                        + SpriteCreator.getRealSizeX(0.3333f) / 4.0f * 1.0f
                        - SpriteCreator.GetSpriteSize("Atlases/Interface2", "button_small.png").x / 4.0f, 
                    -4.0f,
                    -0.1f
                );
            } );

         // регистрируем интерфейс
            MenuProcessor.RegisterInterface(
                menuObject,
                OnShowingMenu,
                delegate()
                {
                    isMenuShowed = false;
                    ZeroLevelMenu.SetBigStoneVisibleState(true);
                },
                BackButtonProcessingFromSettingsMenu
            );

        
            // выключаем меню
            menuObject.SetActive(false);
        }


        // Возвращаем объект с экраном - настройками
        return menuObject;
    }

    public static void BackButtonProcessingFromSettingsMenu()
    {
        if (isNewPlayerConnected)
        {
            MainMenu.exitDialogFromSettingsMenu = true;
            // прикрепляем интерфейсы к меню
            MenuProcessor.AttachInterface(2, "ExitMenu");
        }
        else
        {
            SaveSettings(null, MouseInput.MouseState.ButtonUp);
        }
    }

    public static bool isNeedReturnToFriendsMenu = false;

    // метод вызывается по нажатию кнопки - привязать facebook account
    public static void LinkFacebookAccount(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // если отпущена кнопка
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            if (FriendInviteMenu.isMenuShowing)
            {
                isNeedReturnToFriendsMenu = true;
            }
            else
            {
                isNeedReturnToFriendsMenu = false;
            }
            // если не нужно возвращаться в меню друзей
            if (!isNeedReturnToFriendsMenu)
            {
                if (playerNameMesh.text == "Set name" || playerNameMesh.text == Localizations.russianStrings[12] || playerNameMesh.text.Length == 0)
                {
                    // открываем клавиатуру для ввода имени
                    keyboard = TouchScreenKeyboard.Open(Localizations.GetString(Localizations.StringsEnum.SetName),
                                                        TouchScreenKeyboardType.ASCIICapable);

                    // если запущено в редакторе
                    if (Application.platform == RuntimePlatform.OSXEditor)
                    {
                        playerNameMesh.text = "MaxNick";
                    }


                    return;
                }
                // проверяем были ли изменения настроек
                // и отправляем потом на сервер аналитику
                CheckSettings();
            }
            
            // открываем экран ожидания
            MenuProcessor.AttachInterface(2, "WaitServerOperation");

            FacebookComponent.SetIntentDataHandler(
            delegate(Dictionary<string, string> intentStartParamters)
            {
                Debug.Log("Intent FB parameters received");
            }
            );



            ServerOperations.SendCharacterInfo
            (
                MainInterface.playerPreferences.playerName,
                MainInterface.playerPreferences.avatarId,
                MainInterface.playerPreferences.skinId,
                MainInterface.playerPreferences.flagId,
                MainInterface.playerPreferences.isMale,
            // делегат - прием ответа от сервера
               delegate(string jsonString)
               {
                   MainInterface.isFacebookLogined = false;
                
                   FacebookComponent.OpenSessionWithLogin(

                 // делегат открытия сессии
                       
                       delegate(FacebookComponent.TransactionResult openingResult)
                       {
                   // если сессия открыта
                           if (openingResult == FacebookComponent.TransactionResult.TransactionSuccess)
                           {
                       // получаем данные пользователя
                               FacebookComponent.GetUserDataAsync(
                        // делегат получения даты пользователя
                                   delegate(FacebookComponent.TransactionResult getUserDataResult)
                                   {
                                   // если операция не закончилась ошибкой
                                       if (getUserDataResult == FacebookComponent.TransactionResult.TransactionSuccess)
                                       {
                                       // получаем данные друзей
                                           FacebookComponent.GetFriendsDataAsync(
                                       // делегат обработки информации о друзьях
                                               delegate(FacebookComponent.TransactionResult getFriendsResult)
                                               {
                                                   // если операция не закончилась ошибкой
                                                   if (getFriendsResult == FacebookComponent.TransactionResult.TransactionSuccess)
                                                   {
                                                       MainInterface.isFacebookLogined = true;

                        // устанавливаем, что игрок вошел через фейсбук
                                                       MainInterface.playerPreferences.isFBLoginUsed = 1;

                                                       // выбираем способ входа
                                                       MainInterface.usedLoginType = ConnectionManager.LoginTypes.ByFacebook;

                                                       // устанавливаем идентификатор фейсбука
                                                       MainInterface.usedLoginInfo = FacebookData.userFacebookBaseInfo.idInSocialNetwork;

                        // делаем привязку аккаунта на сервере
                            ServerOperations.CallUniversallCommand
                            (
                                "add_facebook_link",
                                new string[] {"facebook_login"},
                                new string[] { FacebookData.userFacebookBaseInfo.idInSocialNetwork },
                                delegate(string jsonString2)
                                {

                                    if(jsonString2 == "AlreadyLinked" || jsonString2 == "LinkCreated")
                                    {
                                            Debug.Log("LINK CREATED");
                                              if (isNeedReturnToFriendsMenu)
                                        {
                                            MenuProcessor.AttachInterface(2, "FriendsMenu");
                                        }
                                        else
                                        {
                                           MenuProcessor.AttachInterface(2, "MainMenu");
                                        }
                                            MainInterface.playerPreferences.isFBAccountLinked = true;
                                            MainInterface.SavePreferences();
                                    }
                                    else if (jsonString2 == "LinkedToAnotherAccount")
                                    {

                                        ConnectionManager.Logout();
                                        MainInterface.isConnectingInProgress = false;
                                        MainInterface.isConnectedToServer = false;

                                        LoginMenu.isNeedRelogin = true;

                                        MenuProcessor.AttachInterface(0, "ZeroLevelMenu",false);
                                        MenuProcessor.AttachInterface(1, "LoginMenu",false);

                                        MainInterface.playerPreferences.isFBAccountLinked = true;
                                        MainInterface.SavePreferences();
                                    }
                                    else if(jsonString2 == "OperationFailed")
                                    {
                                        if (isNeedReturnToFriendsMenu)
                                        {
                                            MenuProcessor.AttachInterface(2, "FriendsMenu");
                                        }
                                        else
                                        {
                                            MenuProcessor.AttachInterface(2, "SettingsMenu");
                                        }
                                    }
                                }
                            );

                                    }
                                    else if (getFriendsResult == FacebookComponent.TransactionResult.TransactionFailure)
                                    {
                            // отправляем событие об ошибке транзакции
                                        FlurryComponent.LogEvent("FBSessionOpenFailure");
                                        if (isNeedReturnToFriendsMenu)
                                        {
                                            MenuProcessor.AttachInterface(2, "FriendsMenu");
                                        }
                                        else
                                        {
                                            MenuProcessor.AttachInterface(2, "SettingsMenu");
                                        }
                                    }
                                }
                           );
                                       }
                                       // иначе
                                       else if (getUserDataResult == FacebookComponent.TransactionResult.TransactionFailure)
                                       {
                                           // отправляем событие об ошибке транзакции
                                           FlurryComponent.LogEvent("FBSessionOpenFailure");
                                           if (isNeedReturnToFriendsMenu)
                                           {
                                               MenuProcessor.AttachInterface(2, "FriendsMenu");
                                           }
                                           else
                                           {
                                               MenuProcessor.AttachInterface(2, "SettingsMenu");
                                           }   
                                       }
                                   }
                               );
                           }
                           else if (openingResult == FacebookComponent.TransactionResult.TransactionFailure)
                           {
                    // выводим сообщение о том что ошибка транзакции
                               Debug.Log("Login Facebook Transaction Failed");
                        // создаем событие - ошибка входа на фейсбук
                               FlurryComponent.LogEvent("FBSessionOpenFailure");
                               if (isNeedReturnToFriendsMenu)
                               {
                                   MenuProcessor.AttachInterface(2, "FriendsMenu");
                               }
                               else
                               {
                                   MenuProcessor.AttachInterface(2, "SettingsMenu");
                               }   
                           }
                       }
                   
                   );
               }
            );
        }
    }

    // метод создания кнопки с фейсбуком
    public static GameObject CreateFacebookButton(string buttonName, string buttonLabel, float buttonWidth, MouseInput.ButtonClickDelegate clickDelegate)
    {
        // вычисляем длину промежутка между уголками
        float middleLength = 1.1f -
                                SpriteCreator.GetSpriteSize("Atlases/Interface2", "facebook_logo_1.png").x
            -
                                SpriteCreator.GetSpriteSize("Atlases/Interface2", "facebook_logo_2.png").x;

        float middleLength2 = buttonWidth -
                                SpriteCreator.GetSpriteSize("Atlases/Interface2", "facebook_logo_1.png").x
            -
                                SpriteCreator.GetSpriteSize("Atlases/Interface2", "facebook_logo_2.png").x;


        // создаем объект кнопки
        GameObject buttonFacebook = new GameObject(buttonName);

        // создаем левый уголок кнопки
        GameObject FBleftPart = SpriteCreator.CreateSpriteFromAtlas(
            "FBIcon",
            "Atlases/Interface2",
            "facebook_logo_1.png",
            new Vector2(0.0f, 0.5f)
        );
        FBleftPart.transform.parent = buttonFacebook.transform;
        FBleftPart.transform.localPosition = new Vector3(-(buttonWidth / 2), 0.0f, 0.0f);
        FBleftPart.layer = LayerMask.NameToLayer("Interface");

        // создаем среднюю часть кнопки (повторяющуюся часть)
        GameObject FBTile = SpriteCreator.CreateSpriteFromAtlas(
            "FBTile",
            "Atlases/Interface2",
            "facebook_logo_3.png",
            new Vector2(0.0f, 0.5f)
        );
        FBTile.transform.parent = buttonFacebook.transform;
        FBTile.transform.localPosition = new Vector3(
                    -(buttonWidth / 2) + SpriteCreator.GetSpriteSize("Atlases/Interface2", "facebook_logo_1.png").x,
            0.0f,
            0.0f
        );

        // устанавливаем размер повторяющейся части кнопки
        FBTile.transform.localScale = new Vector3(800.0f * 0.006f * middleLength2 / middleLength, 1.0f, 1.0f);
        FBTile.layer = LayerMask.NameToLayer("Interface");

        // создаем правый уголок кнопки
        GameObject FBRight = SpriteCreator.CreateSpriteFromAtlas(
            "FBRight",
            "Atlases/Interface2",
            "facebook_logo_2.png",
            new Vector2(1.0f, 0.5f)
        );
        FBRight.transform.parent = buttonFacebook.transform;
        FBRight.transform.localPosition = new Vector3(buttonWidth / 2, 0.0f, 0.0f);
        FBRight.layer = LayerMask.NameToLayer("Interface");

        // создаем текст для кнопки
        GameObject FBext = SpriteCreator.createTextLabel(
            "Label",
            buttonLabel,
            0.12f,
            TextAnchor.MiddleCenter,
            TextAlignment.Center,
            Color.white
        );
        FBext.transform.parent = buttonFacebook.transform;
        FBext.transform.localPosition = new Vector3(0.0f + SpriteCreator.GetSpriteSize("Atlases/Interface2", "facebook_logo_1.png").x / 2, -0.05f, -0.1f);
        FBext.layer = LayerMask.NameToLayer("Interface");

        // добавляем кнопке возможность нажатия
        MouseInput.MakeButton(
            buttonFacebook,
            buttonWidth,
            SpriteCreator.GetSpriteSize("Atlases/Interface2", "facebook_logo_1.png").y,
            clickDelegate
        );

        return buttonFacebook;
    }

    // функция создания меню ожидания операции на сервере
    public static GameObject CreateWaitServerOperationMenu(string menuName)
    {
        // получаем объект интерфейса с именем "WaitServerOperationMenu"
        GameObject newObject = MenuProcessor.GetInterface(menuName);

        // если объекта нет
        if (newObject == null)
        {
        // создаем его
            newObject = new GameObject(menuName);

            // создаем главный объект, который содержит точки точки
            mainWaitPointsObject = new GameObject("WaitingPointsObject");
            mainWaitPointsObject.transform.parent = newObject.transform;

            // создаем массив для хранения точек
            waitingPoints = new GameObject[5];

            // получаем материал для отрисовки точки
            Material drawMaterial = Resources.Load("Interface/Materials/PointWaiting") as Material;

            // получаем размер одного спрайта точки
            Vector2 bigPointSize = SpriteCreator.GetSpriteSizeByMaterial(drawMaterial);

            // создаем спрайты точек
            for (int count = 0; count < 5; count ++)
            {
             // создаем спрайт текстурированного типа
                waitingPoints[count] = SpriteCreator.createTexturedSprite(
                    "Point",
                    bigPointSize,
                    drawMaterial,
                    false,
                    new Vector2(0.5f, 0.5f)
                );

                // ставим его в меню
                waitingPoints[count].transform.parent = mainWaitPointsObject.transform;

                // передвигаем вправо, чтобы они стали ровно
                waitingPoints[count].transform.localPosition = new Vector3(-1.0f + count * 0.5f, 0.0f , 0.0f );

                // проверяем прозрачность
                waitingPoints[count].renderer.material.color = new Color(1.0f,1.0f,1.0f, pointTransparent[ count ]);
            }

        // регистрируем интерфейс
            MenuProcessor.RegisterInterface(
                newObject,
                OnWaitingProgressMenuShowing,
                delegate() {
                    isNeedAnimateWaiting = false;
                },
                delegate(){}
            );
         
        // выключаем меню
            newObject.SetActive(false);
        }

        // возвращаем объект с экраном ожидания
        return newObject;
    }

    // функция вызывается при отображении меню ожидания
    public static void OnWaitingProgressMenuShowing()
    {
        // включаем анимацию точек
        isNeedAnimateWaiting = true;

        // если не подключены к серверу
        if (!MainInterface.isConnectedToServer)
        {
            mainWaitPointsObject.transform.localPosition = new Vector3(0.0f, -4.1f, -0.1f);
        }
        // если не идет покупка
        else if (!MarketMenu.isPurchasingInProgress)
        {
            mainWaitPointsObject.transform.localPosition = new Vector3(MainMenu.GetSameCardPosition(1), 1.0f, -0.1f);
        }
        // иначе
        else
        {
            mainWaitPointsObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
        }
    }

    // переменная - флаг - необходимости анимировать точки ожидания
    public static bool isNeedAnimateWaiting = false;
    // главный объект, который хранить все точки ожидания
    public static GameObject mainWaitPointsObject;
    // массив для хранения точек ожидания
    public static GameObject[] waitingPoints;
    // таймер точек ожидания
    public static float pointTimer;
    public static float[] pointTransparent = new float[]{0.2f, 0.2f, 0.5f, 0.7f, 1.0f};
    public static int transparentOffset = 0;
    public static Color pointColor = new Color(1.0f,1.0f,1.0f,1.0f);
    
    // функция обновления состояния музыки на экране настроек
    public static void UpdateMusicSettings()
    {
        // если музыка включена
        if (MainInterface.playerPreferences.isMusicEnable)
        {
        // отключаем выключенную музыку
            musicOff.SetActive(false);
        }
        // иначе
        else
        {
        // включаем выключенную музыку
            musicOff.SetActive(true);
        }
    }

    // функция обновления состояния звука на экране настроек
    public static void UpdateSoundSettings()
    {
        // если звук включен
        if (MainInterface.playerPreferences.isSoundEnable)
        {
        // отключаем выключенный звук

            soundOff.SetActive(false);
        }
        // иначе
        else
        {
        // включаем выключенный звук

            soundOff.SetActive(true);
        }
    }
    public static bool isMenuShowed = false;
    
    // функция вызывается по нажатию кнопки смены скина
    public static void OnChangeSkin(int newSkinId)
    {
        // если новый индекс не равен старому
        if (newSkinId != currentSkinIndex)
        {
        // создаем аватар с новым скином
            CharacterInMainMenu.instance.skinScript.ApplySkin(newSkinId, currentSex);
            
            // сохраняем как новые
            currentSkinIndex = newSkinId;
            // воспроизводим звук
            PlaySound.playSound("menu/SettingChange", 1.0f);
        }
    }

    // функция вызывается по нажатию кнопки смены аватара
    public static void OnChangeAvatar(int newAvatarId)
    {
        int shift = (currentSex == 1) ? 0 : 300;
        // если индекс не соответствует старому
        if (currentAvatarIndex != newAvatarId + shift)
        {
        // создаем аватар в меню
            ZeroLevelMenu.CreatePlayerAvatar( newAvatarId + shift, currentFlagIndex, PlayerData.preferences.flagColor, playerNameMesh.text, currentSex );
            // сохраняем как новые
            currentAvatarIndex = newAvatarId + shift;

            // воспроизводим звук
            PlaySound.playSound("menu/SettingChange", 1.0f);

        }
    }

    // функция вызывается по нажатию кнопки смены флага
    public static void OnChangeFlag(int newFlagId)
    {
        // если индекс не равен предыдущему
        if (currentFlagIndex != newFlagId)
        {
        // создаем аватар обновленным флагом
            ZeroLevelMenu.CreatePlayerAvatar(
                currentAvatarIndex,
                newFlagId, PlayerData.preferences.flagColor,
                playerNameMesh.text,
                currentSex
            );

            // сохраняем индекс как новый
            currentFlagIndex = newFlagId;

            // воспроизводим звук
            PlaySound.playSound("menu/SettingChange", 1.0f);
        }
    }

    // функция вызывается по нажатию кнопки выбора пола игрока
    public static void OnSexButtonClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // если отпущена кнопка
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
        // если игрок - мужчина
            int temp;
            if (currentSex == 0)
            {
                temp = 1;
            }
         // иначе
            else
            {
                temp = 0;
            }
            // устанавливаем новый пол
            currentSex = temp;
            // ставим первый аватар из набора нового пола
            currentAvatarIndex = (currentSex == 1) ? 0 : 300;
            // обновляем модель игрока в меню
            PlayerModelMenu.InstantiatePlayerModel(PlayerData.preferences.skins, PlayerData.preferences.weaponDurabilityLevel, PlayerData.preferences.shieldDurabilityLevel);

            // ставим оружие игроку
            CharacterInMainMenu.UpdatetSwordUpgradeMaterials(currentSex, MainInterface.playerPreferences.skinId, MainInterface.playerPreferences.weaponUpgradeLevel);

            // ставим щит игроку
            CharacterInMainMenu.UpdatetShieldUpgradeMaterials(currentSex, MainInterface.playerPreferences.skinId, MainInterface.playerPreferences.shieldUpgradeLevel);

            // ставим скин на персонажа
            CharacterInMainMenu.instance.skinScript.ApplySkin(currentSkinIndex, currentSex);
        
            
            // если новый пол мужской
            if (currentSex == 1)
            {
            // выключаем кнопку выбора мужчины
                sexButton1.SetActive(false);
            // включаем кнопку выбора женщины
                sexButton2.SetActive(true);
            // включаем мужской селектор аватаров
                avatarSelector.SetActive(true);
            // выключаем женский селектор аватаров
                avatarSelectorWoman.SetActive(false);
            }
            // иначе
            else
            {
            // выключаем кнопку выбора женщины
                sexButton1.SetActive(true);
            // включаем кнопку выбора мужчины
                sexButton2.SetActive(false);
            // выключаем мужской селектор аватаров
                avatarSelector.SetActive(false);
            // включаем женский селектор аватаров
                avatarSelectorWoman.SetActive(true);
            }

        // создаем аватар с новым полом
            ZeroLevelMenu.CreatePlayerAvatar(
                currentAvatarIndex,
                currentFlagIndex, PlayerData.preferences.flagColor,
                playerNameMesh.text,
                currentSex
            );
        }
    }

    // метод вызывается по нажатию кнопки Fullscreen
    public static void OnFullscreenButtonClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // если отпущена кнопка
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
        // если флаг Fullscreen не включен
            if (!Screen.fullScreen)
            {
        // запоминаем размер окна
                lastWindowSize.x = Screen.width;
                lastWindowSize.y = Screen.height;
            // устанавливаем максимальное разрешение
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
        // иначе
            else
            {
        // возвращаем размер окна, используемый до этого
                Screen.SetResolution((int)lastWindowSize.x, (int)lastWindowSize.y, false);
            }
        }
    }

    // функция вызывается при отображении меню настроек
    public static void OnShowingMenu()
    {
        ZeroLevelMenu.SetVisibleHeartButton( false );
        ZeroLevelMenu.SetVisibleGoldButton( false );

            isMenuShowed = true;
        // запоминаем текущий скин
            currentSkinIndex = MainInterface.playerPreferences.skinId;
        // запоминаем текущий аватар
            currentAvatarIndex = MainInterface.playerPreferences.avatarId;
        // запоминаем текущий флаг
            currentFlagIndex = MainInterface.playerPreferences.flagId;
            // запоминаем текущий пол
            currentSex = MainInterface.playerPreferences.isMale;

        // ставим имя игрока в меш
            playerNameMesh.text = MainInterface.playerPreferences.playerName;

        // запоминаем состояния музыки
            currentMusicState = MainInterface.playerPreferences.isMusicEnable;

        // запоминаем состояние звука
            currentSoundState = MainInterface.playerPreferences.isSoundEnable;

        // если игрок - мужчина
            if (MainInterface.playerPreferences.isMale == 1)
            {
            // выключаем кнопку выбора мужчины
                sexButton1.SetActive(false);
            // включаем кнопку выбора женщины
                sexButton2.SetActive(true);
            // включаем мужской селектор аватаров
                avatarSelector.SetActive(true);
            // выключаем женский селектор аватаров
                avatarSelectorWoman.SetActive(false);
            }
            // иначе
            else
            {
            // выключаем кнопку выбора женщины
                sexButton1.SetActive(true);
            // включаем кнопку выбора мужчины
                sexButton2.SetActive(false);
            // выключаем мужской селектор аватаров
                avatarSelector.SetActive(false);
            // включаем женский селектор аватаров
                avatarSelectorWoman.SetActive(true);
            }
        ZeroLevelMenu.SetBigStoneVisibleState(false);

        // обновляем состояние звука и музыки на экране
            UpdateMusicSettings();
            UpdateSoundSettings();



            // если подключены к серверу
            if (MainInterface.isConnectedToServer)
            {
            // если регистрация через фейсбук
                if (MainInterface.playerPreferences.isFBLoginUsed == 1)
                {
               // добавляем кнопку ВЫХОД
                    mainLogoutObject.SetActive(true);
                    addFbAccaunt.SetActive(false);
                }
                else
                {
                    // убираем кнопку ВЫХОД
                    mainLogoutObject.SetActive(false);
                    // показываем кнопку привязки фейсбука, если имя задано
                    if (isNameNotEmty())
                        addFbAccaunt.SetActive(true);
                    else
                        addFbAccaunt.SetActive(false);
                }
            }
        // иначе
            else
            {
            // убираем кнопку - выход
                mainLogoutObject.SetActive(false);
                addFbAccaunt.SetActive(false);
            }
    }

    // функция вызывается по нажатию на поле ввода имени
    public static void OnNameFieldPressed(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // если отпущена кнопка
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
        // если отпущена кнопка
            if (currentMouseState == MouseInput.MouseState.ButtonUp)
            {
        // ставим флаг - открыта ли клавиатура
                is_name_enter = true;

        // открываем клавиатуру для ввода имени
                    keyboard = TouchScreenKeyboard.Open(isNameNotEmty() ? playerNameMesh.text : Localizations.GetString(Localizations.StringsEnum.SetName),
                                                        TouchScreenKeyboardType.ASCIICapable);
            }
        }
    }

    // функция вызывается по нажатию кнопки выключения звука на экране настроек
    public static void ChangeSoundState(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // если отпущена кнопка
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
        // изменяем состояние звука
            MainInterface.playerPreferences.isSoundEnable = !MainInterface.playerPreferences.isSoundEnable;

        // проверяем состояние звука
            PlaySound.muteSounds();

        // обновляем состояние звука на экране
           UpdateSoundSettings();
        }
    }

    // функции вызывается по нажатию кнопки выключения музыки на экране настроек
    public static void ChangeMusicState(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // если отпущена кнопка
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
        // меняем состояние музыки
            MainInterface.playerPreferences.isMusicEnable = !MainInterface.playerPreferences.isMusicEnable;
        // проверяем состояние музыки
            PlaySound.muteMusic();

        // обновляем состояние музыки на экране
                UpdateMusicSettings();
        }
    }

    

    // функция вызывается по нажатию кнопки сохранения настроек
    public static void SaveSettings(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // если отпущена кнопка
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            if (playerNameMesh.text != "Set name" && playerNameMesh.text != Localizations.russianStrings[12] && playerNameMesh.text.Length > 0)
            {
                // проверяем были ли изменения настроек
                // и отправляем потом на сервер аналитику
                CheckSettings();
            // отмечаем материалы для выгрузки
                MarkMaterialsForUnload();

                // если подключены к серверу
                if (MainInterface.isConnectedToServer)
                {

                
                // открываем экран ожидания
                    MenuProcessor.AttachInterface(2, "WaitServerOperation");
                    ServerOperations.SendCharacterInfo
                    (
                        MainInterface.playerPreferences.playerName,
                        MainInterface.playerPreferences.avatarId,
                        MainInterface.playerPreferences.skinId,
                        MainInterface.playerPreferences.flagId,
                        MainInterface.playerPreferences.isMale,
                        delegate(string jsonString)
                        {
                        // выгружаем ненужные ресурсы а сдедовательно и материалы
                            Resources.UnloadUnusedAssets();
                            isNewPlayerConnected = false;

                            MenuProcessor.AttachInterface(2, "MainMenu");

                            // если нужно отобразить промо для входа через фейсбук
                            if (FacebookPromoMenu.IsNeedShowPromo(FacebookPromoMenu.CounterType.Settings))
                            {
                                FacebookPromoMenu.ShowFacebookPromoMenu(false);
                            }
                        }
                    );
                }
                else
                {
                    // выгружаем ненужные ресурсы а сдедовательно и материалы
                    Resources.UnloadUnusedAssets();

                    MenuProcessor.AttachInterface(2, "MainMenu");
                }
            }
            else
            {
                // открываем клавиатуру для ввода имени
                   keyboard = 
                    TouchScreenKeyboard.Open(Localizations.GetString(Localizations.StringsEnum.SetName),
                                                 TouchScreenKeyboardType.ASCIICapable);
            }
        }
    }

    // функция отмечает по возможности слоты, для последующей выгрузки
    public static void MarkMaterialsForUnload()
    {
        int[] idMales = new int[0];
        int[] idFemales = new int[0];
        if (MainInterface.playerPreferences.isMale == 1)
        {
            idMales = new int[] { MainInterface.playerPreferences.skinId };
        }
        else
        {
            idFemales = new int[] { MainInterface.playerPreferences.skinId };
        }
        SkinSwitcher.UnloadMaterials(idMales, idFemales);
    }

    public static bool isNameNotEmty()
    {
        if ((playerNameMesh.text != "Set name" && playerNameMesh.text != Localizations.russianStrings[12]
                && (playerNameMesh.text).Length > 0))
            return true;
        return false;
    }

    // проверяем были ли изменения настроек
    // и отправляем потом на сервер аналитику
    public static void CheckSettings()
    {
        // переменная - были ли изменения
        bool isSeloveChanground = false;

        // если поменялись скины
        if (MainInterface.playerPreferences.skinId != currentSkinIndex)
        {
            // отсылаем аналитику об этом
            FlurryComponent.LogEventWithParams
            (
                "PlayerSettingsChanged",
                new Dictionary<string, string>
                {
                    {
                        "type",
                        "skinId"
                    },
                    {
                        "new",
                        currentSkinIndex.ToString()
                    }
                 }
            );

            isSeloveChanground = true;
        }

        // если поменялись аватары
        if (MainInterface.playerPreferences.avatarId != currentAvatarIndex)
        {
            // отсылаем аналитику об этом
            FlurryComponent.LogEventWithParams
            (
                "PlayerSettingsChanged",
                new Dictionary<string, string>
                {
                    {
                        "type",
                        "avatarId"
                    },
                    {
                        "new",
                        currentAvatarIndex.ToString()
                    }
                }
            );

            isSeloveChanground = true;
        }

        // если поменялись флаги
        if (MainInterface.playerPreferences.flagId != currentFlagIndex)
        {
            // отсылаем аналитику об этом
            FlurryComponent.LogEventWithParams
            (
                "PlayerSettingsChanged",
                new Dictionary<string, string>
                {
                    {
                        "type",
                        "flagId"
                    },
                    {
                        "new",
                        currentFlagIndex.ToString()
                    }
                }
            );

            isSeloveChanground = true;
        }

        // если поменялись имена
        if (MainInterface.playerPreferences.playerName != playerNameMesh.text)
        {
            // отсылаем аналитику об этом
            FlurryComponent.LogEventWithParams
            (
                "PlayerSettingsChanged",
                new Dictionary<string, string>
                {
                    {
                        "type",
                        "name"
                    },
                    {
                        "new",
                        playerNameMesh.text
                    },
                    {
                        "prev",
                        MainInterface.playerPreferences.playerName
                    }
                }
            );

            isSeloveChanground = true;
        }

        // если поменялся пол
        if (MainInterface.playerPreferences.isMale != currentSex)
        {
            // отсылаем аналитику
            FlurryComponent.LogEventWithParams
            (
                "PlayerSettingsChanged",
                new Dictionary<string, string>
                {
                    {
                        "type",
                        "gender"
                    },
                    {
                        "new",
                        (currentSex == 1) ? "Man" : "Woman"
                    },
                    {
                        "prev",
                        (MainInterface.playerPreferences.isMale == 1) ? "Man" : "Woman"
                    }
                }
            );


            isSeloveChanground = true;
        }

        // проверяем на имя по умолчанию, что является признаком нового входа
        // иначе сервер будет отсылать нас к экрану настроек идентификации
        bool isNeedValidation = false;
        if (MainInterface.playerPreferences.playerName == "Set name" ||
             MainInterface.playerPreferences.playerName == Localizations.russianStrings[12])
        {
            isNeedValidation = true;
        }

        // если активирован анализатор или подключены к серверу или нужно произвести валидацию
        if (
                ChordComponent.isSystemStarted ||
                    MainInterface.isConnectedToServer ||
                    isNeedValidation ||
                    isSeloveChanground
           )
        {
            // устанавливаем нужный нам скин игроку
            MainInterface.playerPreferences.playerName = playerNameMesh.text;
            MainInterface.playerPreferences.skinId = currentSkinIndex;
            MainInterface.playerPreferences.avatarId = currentAvatarIndex;
            MainInterface.playerPreferences.flagId = currentFlagIndex;
            MainInterface.playerPreferences.isMale = currentSex;
        }
    }
}
