/// <summary>
/// Decides, one step at a time, which tutorial overlay to show for the menu now on screen, reading
/// and advancing integer progress values kept in PlayerData.preferences.guides.
/// ShowGuidesAndDailyQuestAfterNotifications hands GuidesSequenceLoop to InGameNotifications as a
/// callback instead of running it at once. The loop asks ShowGuideLayers for at most one layer.
/// Only when none is shown does it move on to the clan-change dialog, then the clan quest result
/// dialog, and finally the map point animation. A separate main guide, held in
/// PlayerData.Guides.MainGuide, picks the ground menu to resume on, and EndGuide closes it and
/// rebuilds and saves available content.
/// </summary>
public class GuideManager
{
    public const string LeaderboardsGuide = "LeaderboardsGuide";
    public const string ProfileGuide = "ProfileGuide";

    /// <summary>
    /// Only profileSettings is compared against these, and only the first three: NotStarted (0),
    /// TrainingBattleStarted (1) and TrainingBattleCompleted (2) act as its step numbers.
    /// </summary>
    public enum GuideState
    {
        NotStarted,
        TrainingBattleStarted,
        TrainingBattleCompleted,
        RepairEnded,
        Battle2Start,
        Battle2Ended,
        SkillPurchased,
        SkillEquipped,
        NeedClickOnLord,
        NeedClickOnRamdomBattle,
        Battle3Start,
        Battle3Ended,
        GuideCompleted,
        StartedSystemOfSkills,
        TutorialConsequenceTwo,
    }

    // Показывае Guide-слои, если смогла показать показывает слой ClanChangeDialog
    public static bool is_guide_in_process = false;
    public static void ShowGuidesAndDailyQuestAfterNotifications()
    {
        InGameNotifications.CallWhenNotificationsFinished(GuidesSequenceLoop);
    }

    public static void GuidesSequenceLoop()
    {
        // False means a guide layer was just shown or is already open, so the dialogs below wait
        // for a later run; is_guide_in_process, set true by ShowGuideLayers, is cleared only on
        // the true path.
        bool showMapPoints = ShowGuideLayers();

        if (showMapPoints)
        {
            is_guide_in_process = false;
            if (!ClanChangeDialogLayer.ProcessChangeClanId(PlayerData.preferences.guides.GetGuideState("clan_id_change_cause")))
            {
                // The loop passes itself as the callback so the sequence can run again; if Show
                // returns false, the map point changes are animated instead.
                if (!ClanQuestResultDialogLayer.Show(GuidesSequenceLoop))
                {
                    MapController.AnimatePointChanges();                        
                }
            }
        }
    }

    public static bool ShowGuideLayers()
    {
        is_guide_in_process = true;

        // A pending achievement guide (value 1) outranks every other guide; on a menu not listed
        // below, the later checks still run.
        if (PlayerData.preferences.guides["achievement"] == 1)
        {
            // With any achievement layer already open, nothing new is shown but false is still
            // returned, which holds back the rest of the sequence.
            if (BaseLayer.IsDisplayed<GuideAchievementGained>() || BaseLayer.IsDisplayed<GuideAchievementGained_2_Profile>() || BaseLayer.IsDisplayed<GuideAchievementGained_3_Award>())
            {
                return false;
            }

            if (BaseMenu.current_menu is BattleMapMenu)
            {
                BaseLayer.Show<GuideAchievementGained>();
                return false;
            }
            else
            if (BaseMenu.current_menu is StartMenu)
            {
                BaseLayer.Show<GuideAchievementGained>();
                return false;
            }
            else
            if (BaseMenu.current_menu is MultiplayerMenu)
            {
                BaseLayer.Show<GuideAchievementGained>();
                return false;
            }
            else
            if (BaseMenu.current_menu is FriendsMenu)
            {
                BaseLayer.Show<GuideAchievementGained>();
                return false;
            }
            else
            if (BaseMenu.current_menu is ProfileEntryMenu)
            {
                BaseLayer.Show<GuideAchievementGained_2_Profile>();
                return false;
            }
            else
            if (BaseMenu.current_menu is ProfileStatsAchievementsMenu && (BaseMenu.current_menu as ProfileStatsAchievementsMenu).is_other_player == false)
            {
                // Own achievements page only; viewing another player's page falls through to the
                // checks below.
                BaseLayer.Show<GuideAchievementGained_3_Award>();
                return false;
            }
        }

        // if Named profile to memu
        if (PlayerData.preferences.guides["profileSettings"] == (int)GuideState.NotStarted
                && BaseMenu.current_menu is ProfileEntryMenu)
        {
            // A first visit to the profile entry menu only moves the step from 0 to 1; since the
            // next branch is an else, the entry layer appears on a later call. Example: call one
            // moves 0 to 1, call two moves 1 to 2 and shows GuideProfileSettings_1_Entry.
            PlayerData.preferences.guides["profileSettings"] = (int)GuideState.TrainingBattleStarted;
        }
        else
        if (PlayerData.preferences.guides["profileSettings"] == (int)GuideState.TrainingBattleStarted
            || PlayerData.preferences.guides["profileSettings"] == (int)GuideState.TrainingBattleCompleted)
        {
            if (BaseMenu.current_menu is ProfileEntryMenu)
            {
                PlayerData.preferences.guides["profileSettings"] = (int)GuideState.TrainingBattleCompleted;

                BaseLayer.Show<GuideProfileSettings_1_Entry>();
                return false;
            }
        }

        // Показать предложение сменить имя
        if (PlayerData.preferences.guides["profileSettings"] == (int)GuideState.TrainingBattleCompleted
                && BaseMenu.current_menu is ProfileConfigurationMenu)
        {
            // At step 2 this layer shows on every call while ProfileConfigurationMenu is current,
            // as nothing here advances the step further.
            BaseLayer.Show<GuideProfileSettings_2_ChangeName>();
            return false;
        }

        //  сообщение "Lansato guide - Multiplayer game page"



        if (!LansatoLogic.IsLansatoMode())
        {
            // In Lansato mode the multiplayer guide is skipped entirely.
            if (PlayerData.preferences.guides["multiplayer"] == 1
                && (BaseMenu.current_menu is StartMenu || BaseMenu.current_menu is BattleMapMenu))
            {
                // Value 1 shows this guide from the start or battle map menu with true; value 0 on
                // the multiplayer menu itself passes false. The chat guide below follows the same
                // pattern.
                GuideMultiplayerLayer.Show(true);
                return false;
            }
            if (PlayerData.preferences.guides["multiplayer"] == 0
                    && BaseMenu.current_menu is MultiplayerMenu)
            {
                GuideMultiplayerLayer.Show(false);
                return false;
            }
        }

        if (PlayerData.preferences.guides["chat"] == 1
                && (BaseMenu.current_menu is StartMenu || BaseMenu.current_menu is BattleMapMenu))
        {
            GuideChatLayer.Show(true);
            return false;
        }
        if (PlayerData.preferences.guides["chat"] == 0
                && BaseMenu.current_menu is ChatCommonMenu)
        {
            GuideChatLayer.Show(false);
            return false;
        }

        // If equip skill
        if (PlayerData.preferences.guides["equipSkill"] == 1
                && (BaseMenu.current_menu is StartMenu || BaseMenu.current_menu is BattleMapMenu || BaseMenu.current_menu is ShopSectionSkillsMenu || BaseMenu.current_menu is ShopDetailsSkillsMenu))
        {
            BaseLayer.Show<GuideEquipSkill>();
            return false;
        }

        // The three presentations are checked in this fixed order and only on the battle map, so
        // one call shows at most the first pending one.
        if (PlayerData.preferences.guides["GuardianPresentation"] == 1
                && BaseMenu.current_menu is BattleMapMenu)
        {
            BaseLayer.Show<GuideGuardianModePresentLayer>();
            return false;
        }

        if (PlayerData.preferences.guides["RandomModePresentation"] == 1
                && BaseMenu.current_menu is BattleMapMenu)
        {
            BaseLayer.Show<GuideRandomModePresentLayer>();
            return false;
        }

        if (PlayerData.preferences.guides["TournamentModePresentation"] == 1
                && BaseMenu.current_menu is BattleMapMenu)
        {
            BaseLayer.Show<GuideTournamentModePresentLayer>();
            return false;
        }

        // Reached only when no pending guide matches the current menu, which lets
        // GuidesSequenceLoop continue.
        return true;
    }



    public static bool IsMainGuideEnded()
    {
        return PlayerData.Guides.MainGuide == Guides.MainState.Ended;
    }

    public static void ShowMainGuide()
    {
        // Ended, and any state without a case here, leaves the current menu unchanged.
        switch (PlayerData.Guides.MainGuide)
        {
            case Guides.MainState.NotStarted:
                BaseMenu.ShowGround<StartMenu>();
                break;
            case Guides.MainState.StartedOld:
            case Guides.MainState.Started:
            case Guides.MainState.EndGuideBattle:
                BaseMenu.ShowGround<BattleMapMenu>();
                break;
            case Guides.MainState.GoToShop:
                BaseMenu.ShowGround<EquipMenu>();
                break;
            case Guides.MainState.GoToSkillSection:
            case Guides.MainState.StartEquipSkill:
                BaseMenu.ShowGround<ShopSectionSkillsMenu>();
                break;
            case Guides.MainState.SkillEquipped:
                BaseMenu.ShowGround<BattleMapMenu>();
                break;
            case Guides.MainState.Ended:
                break;
        }
    }

    public static void EndGuide()
    {
        // Marked Ended first, so the content rebuild, the save and the badge refresh that follow
        // all see the guide as finished.
        PlayerData.Guides.MainGuide = Guides.MainState.Ended;
        GamePreferences.ClearAvailableContent();
        GamePreferences.UpdateAvailableContent();
        GamePreferences.SavePreferences();
        GamePreferences.UpdateNewContentUIBadges();
    }
}
