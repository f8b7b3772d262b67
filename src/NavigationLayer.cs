/*
 * Builds the main navigation bar. Its buttons open the battle map, equipment, multiplayer, chat,
 * profile, daily quests, clans and settings, and it keeps their badges, highlights and name labels
 * current. A single static instance, set in Init, is what every static method works through, so
 * those methods need the layer to have been initialised first. OnShow resets state and refreshes
 * the back button, the super deal circle timer and the badges. AnimateManifestation fades icons,
 * badges and labels in over two timed phases. Update ticks the daily quest countdown once a
 * second, cycles the battle icon's blink frames and counts down the super deal timer.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class NavigationLayer : BaseLayer
{
    /// <summary>
    /// Button ids. They serve as switch keys, as enum values and as indexes into btn_hlights and
    /// img_icons; textByBtnId maps them to text_buttonNames indexes.
    /// </summary>
    public const int id_BackMenu = 0;
    public const int id_BattleMenu = 1;
    public const int id_DuelsMenu = 2;
    public const int id_ChatMenu = 3;
    public const int id_ArsenalMenu = 4;
    public const int id_ProfileMenu = 5;
    public const int id_SettingsMenu = 6;
    public const int id_DailyQuestMenu = 7;
    public const int id_ClanMenu = 8;

    /// <summary>
    /// Values reuse the button id constants, so a cast to int yields the id expected by
    /// SetButtonsHighlight and textByBtnId.
    /// </summary>
    public enum NavigationType
    {
        Map = id_BattleMenu,
        Battle = id_DuelsMenu,
        SuperDeal = id_ChatMenu,
        Shop = id_ArsenalMenu,
        Profile = id_ProfileMenu,
        Quests = id_DailyQuestMenu,
        Clan = id_ClanMenu
    }

    public enum NavigationButton
    {
        Shop = id_ArsenalMenu,
        Settings = id_SettingsMenu
    }

    public static NavigationLayer instance;

    public ImageLoader img_Back;
    public ImageLoader img_Battle;
    public Button button_Back;

    public RectTransform central_panel;

    public Button[] controlledButtons;
    public Button button_Battle;
    public Button button_Arsenal;
    public Button button_Chat;
    public Button button_Multiplayer;
    public Button button_Clans;
    public Button button_Profile;
    public Button button_DailyQuest;
    public Button button_Settings;
    public BadgeLabel badge_Battle;
    public BadgeLabel badge_Multiplayer;
    public BadgeLabel badge_Chat;
    public BadgeLabel badge_Shop;
    public BadgeLabel badge_Profile;
    public BadgeLabel badgeClans;

    public Text[] text_buttonNames;
    public ImageLoader[] img_icons;

    public Text dailyQuestTimeHours;
    public Text dailyQuestTimeComma;
    public Text dailyQuestTimeMinutes;

    /// <summary>
    /// color_low tints the back icon in UpdateBackButton. color_halfwhite is used for the labels of
    /// buttons that are not highlighted.
    /// </summary>
    static Color color_low = new Color(1f, 1f, 1f, 0.5f);
    static Color color_white = Color.white;
    static Color color_halfwhite = new Color(1f, 1f, 1f, 0.5f);

    TimerUnit animation_timer_1;
    TimerUnit animation_timer_2;

    /// <summary>
    /// Set when phase two of AnimateManifestation begins, so that later onFinishAppearing callbacks
    /// don't start that phase again.
    /// </summary>
    bool is_part2_animation_started = false;
    /// <summary>
    /// Remembers the appearing handler from the previous AnimateManifestation call so it can be
    /// unsubscribed from every icon before a new one is added.
    /// </summary>
    System.Action last_appearing_handler = null;

    bool is_animation_in_process;
    bool is_button_names_visible;

    /// <summary>
    /// Seconds left until the next battle icon blink. When it drops below 0.5 the blink frames
    /// play, and on going negative it is reset to a random 3 to 5 seconds.
    /// </summary>
    float tm_swords_blink = 4f;
    /// <summary>
    /// Blink frame last shown. Starting at -1 forces the first Update to load frame one.
    /// </summary>
    int swords_blink_cadr = -1;

    CircleTimerComponent circle_timer = null;

    protected override void Init()
    {
        // Every static method below reaches this layer through instance.
        instance = this;

        depth_level = 20;

        // UpdateBackButton is assigned as BaseLayer's back handler change delegate, so the back
        // button's visibility is recomputed from there.
        BaseLayer.back_handlers_changing_delegate = UpdateBackButton;


        // Name labels that carry a HotLocalize component get their text set once, at init.
        for (int i = 0; i < text_buttonNames.Length; i++)
        {
            var hotLocalize = text_buttonNames[i].gameObject.GetComponent<HotLocalize>();

            if (hotLocalize != null)
                hotLocalize.SetText();
        }
    }

    //---

    int current_hint_button_id = -1;

    /// <summary>
    /// Each open handler below skips the transition when its target layer is already displayed, so
    /// pressing the active tab does nothing.
    /// </summary>
    public void OnButtonBack()
    {
        BaseMenu.BackActionApply();
    }
    public void OnButtonBattle()
    {
        if (!BaseLayer.IsDisplayed<BattleMapLayer>())
            BaseMenu.ShowGround<BattleMapMenu>();
    }
    public void OnButtonShop()
    {
        if (!BaseLayer.IsDisplayed<EquipLayer>())
            BaseMenu.ShowGround<EquipMenu>();
    }
    public void OnButtonFriends()
    {
        if (!BaseLayer.IsDisplayed<MultiplayerLayer>())
            BaseMenu.ShowGround<MultiplayerMenu>();
    }
    public void OnButtonProfile()
    {
        if (!BaseLayer.IsDisplayed<ProfileButtonsLayer>())
            BaseMenu.ShowGround<ProfileEntryMenu>();
    }
    /// <summary>
    /// Chat opens where unread traffic is: private channels first, then the clan channel, and the
    /// common chat only when nothing is pending and it isn't already the current menu.
    /// </summary>
    public void OnButtonChat()
    {
        if (ChatManager.InflowPrivateChannelsCount() > 0)
            BaseMenu.ShowGround<ChatPrivateMenu>();
        else if(ChatManager.InflowClanChannelCount() > 0)
            BaseMenu.ShowGround<ChatClanMenu>();
        else if (!(BaseMenu.current_menu is ChatCommonMenu))
            BaseMenu.ShowGround<ChatCommonMenu>();       
    }
    public void OnButtonDailyQuestClick()
    {
        if (!BaseLayer.IsDisplayed<DailyQuestLayer>())
        {
            DailyQuestMenu.isSimpleMode = false;
            BaseMenu.ShowGround<DailyQuestMenu>();
        }

    }
    public void OnButtonClansClick()
    {
        
        if (!BaseLayer.IsDisplayed<ClanLayer>())
        {
            ClanMenu.ShowClan(PlayerData.preferences.clan);

        }
    }


    public void OnButtonSettings()
    {
        SettingsLayer.ShowSettings();
    }

    public void OnPointerEnter(int button_id)
    {

    }
    public void OnPointerExit(int button_id)
    {

    }

    /// <summary>
    /// hint true shows a tooltip for button_id, unless that button's hint is already up. It uses
    /// the button's position plus the text and font size of its name label. An id outside the
    /// switch hides any hint. hint false hides the tooltip only when it belongs to this same
    /// button, so a late exit from another button can't close the current hint.
    /// </summary>
    void OnButtonChangeHint(int button_id, bool hint)
    {
        if (hint)
        {
            if (current_hint_button_id != button_id)
            {
                Button button = null;
                switch (button_id)
                {
                    case id_BackMenu: button = button_Back; break;
                    case id_BattleMenu: button = button_Battle; break;
                    case id_DuelsMenu: button = button_Multiplayer; break;
                    case id_ChatMenu: button = button_Chat; break;
                    case id_ArsenalMenu: button = button_Arsenal; break;
                    case id_ProfileMenu: button = button_Profile; break;
                    case id_SettingsMenu: button = button_Settings; break;
                    case id_DailyQuestMenu: button = button_DailyQuest; break;
                    case id_ClanMenu: button = button_Clans; break;

                }

                if (button != null)
                {
                    current_hint_button_id = button_id;

                    // textByBtnId gives the label index, e.g. id_ArsenalMenu (4) maps to label 3.
                    var text = instance.text_buttonNames[textByBtnId(button_id)];

                    NavigationHintsLayer.ShowHint(button.transform.position, text.text, text.fontSize);
                }
                else
                    NavigationHintsLayer.HideHint();
            }
        }
        else if (current_hint_button_id == button_id)
        {
            current_hint_button_id = -1;
            NavigationHintsLayer.HideHint();
        }
    }

    /// <summary>
    /// Update counts seconds and refreshes the daily quest time only while this is true.
    /// UpdateTimeString clears it once the countdown has run out and a server refresh has been
    /// requested.
    /// </summary>
    public bool isNeedUpdateTimer = true;
    /// <summary>
    /// Flips on each UpdateTimeString call, so the separator between hours and minutes blinks at
    /// the one second refresh rate.
    /// </summary>
    bool isNeedShowComma = true;

    float secondTimer = 0;




    //---

    protected override void OnShow()
    {
        // Stopping both animation timers keeps a fade already running from overwriting the label
        // and button state set below.
        Timer.Stop(ref animation_timer_1);
        Timer.Stop(ref animation_timer_2);

        SetButtonNamesVisible(false);
        SetButtonsEnabled(true);

        OnResize();

        UpdateBackButton();
        UpdateCircleTimer();

        UpdateUIContent();
    }
    protected override void OnResize()
    {
        // Every controlled button is scaled uniformly by the menu aspect ratio factor.
        var ratio_k = Vector3.one * MetaMenu.aspect_ratio_k;

        for (var i = 0; i < controlledButtons.Length; i++)
            controlledButtons[i].transform.localScale = ratio_k;

    }

    //---

    public static void SetButtonsEnabled(bool _enabled)
    {
        for (int i = 0; i < instance.controlledButtons.Length; i++)
            instance.controlledButtons[i].interactable = _enabled;
    }

    /// <summary>
    /// One highlight flag per button id (0 to 8). SetButtonsHighlight rebuilds it from scratch on
    /// each call.
    /// </summary>
    static bool[] btn_hlights = new bool[9];
    public static void SetButtonsHighlight(NavigationButton button)
    {
        SetButtonsHighlight(new int[] { (int)button });
    }

    /// <summary>
    /// Clears all flags and dims every label to half white. It then flags the listed ids and turns
    /// their labels full white. Each icon i then gets sprite alpha 1 or 0.5 from flag i, so
    /// img_icons is indexed by button id. For example, SetButtonsHighlight(NavigationButton.Shop)
    /// highlights id 4, its label 3 and icon 4.
    /// </summary>
    public static void SetButtonsHighlight(int[] buttons)
    {
        for (int k = 0; k < btn_hlights.Length; k++)
        {
            btn_hlights[k] = false;
            if (textByBtnId(k) >= 0)
                instance.text_buttonNames[textByBtnId(k)].color = color_halfwhite;
        }
        for (int k = 0; k < buttons.Length; k++)
        {
            btn_hlights[buttons[k]] = true;
            if (textByBtnId(buttons[k]) >= 0)
                    instance.text_buttonNames[textByBtnId(buttons[k])].color = color_white;
        }

        for (int i = 0; i < instance.img_icons.Length; i++)
            instance.img_icons[i].SetSpriteAlpha(btn_hlights[i] ? 1f : 0.5f);
    }

    /// <summary>
    /// The back button's label (index 8) stays hidden even when names are made visible.
    /// </summary>
    public static void SetButtonNamesVisible(bool _visible)
    {
        int text_hide = textByBtnId(id_BackMenu);
        instance.is_button_names_visible = _visible;

        for (int i = 0; i < instance.text_buttonNames.Length; i++)
            instance.text_buttonNames[i].gameObject.SetActive(_visible && i != text_hide);
    }

    /// <summary>
    /// Fades the bar in using two chained Timer phases. Current icon sprite alphas and label alphas
    /// are saved, and everything is set to zero: icons, labels, badges and quest time texts. Once
    /// every icon reports isLoaded, phase two restores the sprite alphas and fades the image colour
    /// alpha from zero to the saved value over 0.7 s, with badges and timer texts going to full.
    /// After that the labels fade to their saved alphas over 0.8 s, and only then is
    /// is_animation_in_process cleared and on_finish invoked.
    /// </summary>
    public static void AnimateManifestation(System.Action on_finish = null)
    {
        instance.is_animation_in_process = true;

        float[] image_highlights = new float[instance.img_icons.Length];
        for (int i = 0; i < instance.img_icons.Length; i++)
        {
            image_highlights[i] = instance.img_icons[i].spriteAlpha;
            instance.img_icons[i].SetSpriteAlpha(0);
        }

        float[] text_highlights = new float[instance.text_buttonNames.Length];
        for (int i = 0; i < instance.text_buttonNames.Length; i++)
        {
            var color = instance.text_buttonNames[i].color;

            text_highlights[i] = color.a;

            color.a = 0f;
            instance.text_buttonNames[i].color = color;
        }

        instance.badge_Battle.SetGraphicAlpha(0);
        instance.badge_Multiplayer.SetGraphicAlpha(0);
        instance.badge_Chat.SetGraphicAlpha(0);
        instance.badge_Shop.SetGraphicAlpha(0);
        instance.badge_Profile.SetGraphicAlpha(0);
        instance.badgeClans.SetGraphicAlpha(0);

        // The quest time text is filled in before it is hidden, so it fades in showing a current
        // value rather than stale text.
        instance.UpdateTimeString();
        instance.dailyQuestTimeHours.canvasRenderer.SetAlpha(0);
        instance.dailyQuestTimeComma.canvasRenderer.SetAlpha(0);
        instance.dailyQuestTimeMinutes.canvasRenderer.SetAlpha(0);

        instance.is_part2_animation_started = false;

        // The saved alphas are the targets, so a half-highlighted icon saved at 0.5 fades to 0.5 ×
        // k, not to 1.
        System.Action animation_p2 = () =>
        {
            instance.is_part2_animation_started = true;
            for (int i = 0; i < instance.img_icons.Length; i++)
            {
                instance.img_icons[i].SetSpriteAlpha(image_highlights[i]);
                instance.img_icons[i].SetImgeColorAlpha(0f);
            }

            instance.animation_timer_1 = Timer.Add(0.7f,
            (float animate_k1) =>
            {
                for (int i = 0; i < instance.img_icons.Length; i++)
                    instance.img_icons[i].SetImgeColorAlpha(image_highlights[i] * animate_k1);
                instance.badge_Battle.SetGraphicAlpha(animate_k1);
                instance.badge_Multiplayer.SetGraphicAlpha(animate_k1);
                instance.badge_Chat.SetGraphicAlpha(animate_k1);
                instance.badge_Shop.SetGraphicAlpha(animate_k1);
                instance.badge_Profile.SetGraphicAlpha(animate_k1);
                instance.badgeClans.SetGraphicAlpha(animate_k1);
                //daily quest 

                instance.dailyQuestTimeHours.canvasRenderer.SetAlpha(animate_k1);
                instance.dailyQuestTimeComma.canvasRenderer.SetAlpha(animate_k1);
                instance.dailyQuestTimeMinutes.canvasRenderer.SetAlpha(animate_k1);

            },
            () =>
            {
                instance.animation_timer_2 = Timer.Add(0.8f,
                (float animate_k2) =>
                {
                    for (int i = 0; i < instance.text_buttonNames.Length; i++)
                    {
                        var color = instance.text_buttonNames[i].color;
                        color.a = text_highlights[i] * animate_k2;
                        instance.text_buttonNames[i].color = color;
                    }
                },
                () =>
                {
                    instance.is_animation_in_process = false;
                    if (on_finish != null)
                        on_finish();

                });

            });

        };


        // Called once now and again on each icon's onFinishAppearing. The started flag makes sure
        // phase 2 runs only once, even when several icons finish late. The handlers of a previous
        // call are unsubscribed before these are added.
        System.Action onFinishhAppearing = () =>
        {
            bool finished = true;
            for (int i = 0; i < instance.img_icons.Length; i++)
                if (!instance.img_icons[i].isLoaded)
                {
                    finished = false;
                    break;
                }

            if (!(instance.is_part2_animation_started) && finished)
                animation_p2();
        };

        // Called at once so that icons which are already loaded start phase two immediately,
        // without waiting for an event.
        onFinishhAppearing();

        for (int i = 0; i < instance.img_icons.Length; i++)
        {
            if (instance.last_appearing_handler != null)
                instance.img_icons[i].onFinishAppearing -= instance.last_appearing_handler;
            instance.img_icons[i].onFinishAppearing += onFinishhAppearing;
        }
        instance.last_appearing_handler = onFinishhAppearing;
    }



    //-----

    public void UpdateBackButton()
    {
        // Can run through the delegate before Init has set the instance, in which case it does
        // nothing.
        if (instance == null)
            return;

        var back_handle_layer = BaseLayer.BackHandleLayer();

        // The button is shown whenever some layer handles back; otherwise BaseMenu decides whether
        // a back action is available.
        if (back_handle_layer != null)
            button_Back.gameObject.SetActive(true);
        else
            button_Back.gameObject.SetActive(BaseMenu.IsBackactionAvailable());

        img_Back.SetImageColor(color_low);

    }

    //------

    public static void UpdateCircleTimer()
    {
        if (IsDisplayed(instance))
        {
            if (SuperDealData.IsAvailable())
            {
                if (instance.circle_timer == null)
                {
                    instance.circle_timer = instance.LoadComponent<CircleTimerComponent>();
                    RectTransform c_rect = instance.circle_timer.GetComponent<RectTransform>();
                    c_rect.SetParent(instance.central_panel.parent);
                    c_rect.localScale = Vector3.one * 0.28f;
                    c_rect.anchorMin = new Vector2(0.5f, 1);
                    c_rect.anchorMax = new Vector2(0.5f, 1);
                    c_rect.pivot = new Vector2(0.5f, 0.5f);
                    c_rect.anchoredPosition = new Vector2(90f, -75);

                    instance.circle_timer.timer_button.onClick.AddListener(instance.OnButtonSuperDealClick);
                }

                instance.circle_timer.max_time = SuperDealData.offer_duration;
                instance.circle_timer.ResetSwingTimer();
            }
            else
            {
                if (instance.circle_timer != null)
                {
                    Destroy(instance.circle_timer.gameObject);
                    instance.circle_timer = null;
                }

            }



        }
    }

    public void OnButtonSuperDealClick()
    {
        SuperDealData.ShowUIDialog();
    }




    //-----



    public static void UpdateUIContent()
    {
        if (IsDisplayed(instance))
        {

            instance.badge_Battle.SetNumber(0);
            instance.badge_Multiplayer.SetNumber(FriendsManager.IncomingFriendsRequestCount());
            instance.badge_Chat.SetNumber(ChatManager.InflowPrivateChannelsCount() + ChatManager.InflowClanChannelCount());
            instance.badge_Shop.SetNumber(GamePreferences.NewContentCount());
            instance.badge_Profile.SetNumber(Achievements.GetAllRewards());
            instance.badgeClans.SetNumber(0);

            if (DailyQuestMenu.questInfo == null)
            {
                instance.central_panel.anchoredPosition = new Vector2(0, 0);
                instance.controlledButtons[7].gameObject.SetActive(false);
            }
            else
            {
                instance.central_panel.anchoredPosition = new Vector2(0, 50);
                instance.controlledButtons[7].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Back maps to label 8 and each other id n maps to label n − 1; unknown ids return -1, which
    /// callers check before indexing.
    /// </summary>
    static int textByBtnId(int btn_id)
    {
        switch (btn_id)
        {
            case id_BackMenu: return 8;
            case id_BattleMenu: return 0;
            case id_DuelsMenu: return 1;
            case id_ChatMenu: return 2;
            case id_ArsenalMenu: return 3;
            case id_ProfileMenu: return 4;
            case id_SettingsMenu: return 5;
            case id_DailyQuestMenu: return 6;
            case id_ClanMenu: return 7;

            default: return -1;
        }
    }

    /// <summary>
    /// Remaining time is elapsedSeconds minus seconds since tempTimeStamp. For example, 7500 − 100
    /// = 7400 s gives hours 2 and minutes 3. Adding 100 and dropping the first digit zero-pads them
    /// to "02" and "03". Text is green, or red when the quest is locked. Once time runs out the
    /// texts are cleared. If the quest layer isn't open, the timer stops and "update_daily_quest"
    /// is sent to the server.
    /// </summary>
    void UpdateTimeString()
    {
        if (DailyQuestMenu.questInfo == null)
            return;
        DateTime now = System.DateTime.Now;
        TimeSpan difference = now - DailyQuestMenu.tempTimeStamp;

        int diffSeconds = (int)difference.TotalSeconds;

        dailyQuestTimeHours.color = Color.green;
        dailyQuestTimeComma.color = Color.green;
        dailyQuestTimeMinutes.color = Color.green;
        if (DailyQuestMenu.isLockedQuest)
        {
            dailyQuestTimeHours.color = Color.red;
            dailyQuestTimeComma.color = Color.red;
            dailyQuestTimeMinutes.color = Color.red;
        }

        if (diffSeconds < DailyQuestMenu.elapsedSeconds)
        {


            int hours = (DailyQuestMenu.elapsedSeconds - diffSeconds) / 3600;
            int minutes = (DailyQuestMenu.elapsedSeconds - diffSeconds - hours * 3600) / 60;
            int seconds = DailyQuestMenu.elapsedSeconds - diffSeconds - hours * 3600 - minutes * 60;


            dailyQuestTimeHours.text = ((hours) + 100).ToString().Substring(1);

            if (isNeedShowComma)
            {
                isNeedShowComma = false;
                dailyQuestTimeComma.text = ":";
            }
            else
            {
                isNeedShowComma = true;
                dailyQuestTimeComma.text = string.Empty;
            }

            dailyQuestTimeMinutes.text = ((minutes) + 100).ToString().Substring(1);


        }
        else
        {

            dailyQuestTimeHours.text = string.Empty;
            dailyQuestTimeComma.text = string.Empty;
            dailyQuestTimeMinutes.text = string.Empty;
            if (!IsDisplayed<DailyQuestLayer>())
            {
                isNeedUpdateTimer = false;

                ServerOperations.CallUniversallCommand("update_daily_quest", new string[0], new string[0], null);
            }

        }

    }

    void Update()
    {

        if (isNeedUpdateTimer)
        {
            // Accumulates frame time and refreshes at most once per second; the remainder beyond
            // one second is discarded.
            secondTimer += Time.deltaTime;
            if (secondTimer >= 1.0f)
            {
                secondTimer = 0f;
                UpdateTimeString();
            }
        }

        // The blink is paused during the manifestation animation.
        if (!is_animation_in_process)
        {
            tm_swords_blink -= Time.deltaTime;
            // Frame is (0.5 − remaining) / 0.5 × 5, clamped to 0..5. With 0.25 s left that is 2.5,
            // truncated to 2, which shows "button_fight_anim_3". Outside the last 0.5 s the frame
            // is 0.
            int blink_cadr = 0;
            int frame_count = 5;
            float frame_time = 0.1f * frame_count;

            if (tm_swords_blink < 0f)
                tm_swords_blink = UnityEngine.Random.Range(3f, 5f);
            else if (tm_swords_blink < frame_time)
                blink_cadr = Mathf.Clamp((int)((frame_time - tm_swords_blink) / frame_time * frame_count), 0, frame_count);

            // The image is reloaded only when the frame changes, not on every Update.
            if (swords_blink_cadr != blink_cadr)
            {
                swords_blink_cadr = blink_cadr;
                img_Battle.imageName = "button_fight_anim_" + (swords_blink_cadr + 1);
                img_Battle.assetName = img_Battle.imageName;
                img_Battle.ShowImage();
            }
        }

        if (circle_timer != null)
        {
            // Once the deal's end time has passed, the circle timer is destroyed and not recreated
            // until UpdateCircleTimer runs again.
            int seconds_left = (int)(SuperDealData.available_till - DateTime.Now).TotalSeconds;
            if (seconds_left >= 0)
                circle_timer.SetSeconds(seconds_left);
            else
            {
                Destroy(circle_timer.gameObject);
                circle_timer = null;
            }
        }
    }


}
