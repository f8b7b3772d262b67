/*
 * Holds the signed-in player's profile: currency, match statistics, lives, equipment and skins,
 * map progress, guide flags and owned-item dictionaries. OnCharacterInfoReceived builds a new
 * instance from the server's character-info JSON and stores it in the static preferences field. It
 * then pushes the values to UI panels, purchase processing and stat reporting. Other members
 * change that instance and send the changes back through ConnectionManager or ServerOperations,
 * and replies are parsed back into the same fields. The lives requests share isLiveRequestSended,
 * which is set before sending and cleared in the callback. UpdateTimers checks that flag before it
 * polls again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Most instance members work on the object they are called on. ParseLiveData, RepairItem,
/// GetWinStatistic and SetGender also read or write the static preferences instance, so they are
/// only consistent when called on preferences itself.
/// </summary>
public class PlayerData
{
    public string playerName;
    public AvatarData avatarData;

    public int skinId;
    public int flagId;
    /// <summary>
    /// SetGender writes 1 for male and 0 for female. OnCharacterInfoReceived treats only 1 as male,
    /// so any other value picks the Woman model type.
    /// </summary>
    public int isMale;

    public int oldGoldCount;

    /// <summary>
    /// Backing text for goldCount. It must always hold an integer string, because the getter parses
    /// it with int.Parse and throws FormatException on other text or ArgumentNullException on null.
    /// </summary>
    public string safeGoldCount;
    /// <summary>
    /// The value is stored as (value + 3) * 7 and read back as stored / 7 - 3. For example, setting
    /// 10 stores "91", and reading gives 91 / 7 - 3 = 10. The arithmetic is unchecked, so values
    /// above about 306 million wrap around and do not read back as written.
    /// </summary>
    public int goldCount {
        get { return (int.Parse(safeGoldCount) / 7) - 3; }
        set { safeGoldCount = ((value + 3) * 7).ToString(); }
    }

    public int countWins;
    public int countLoses;
    public int countDrafts;

    public int weaponDurabilityLevel;
    public int shieldDurabilityLevel;

    /// <summary>
    /// A value of -1 means no full-body skin is worn, which is what IsSkinEquipped tests. EquipSkin
    /// sets it to the skin's catalog index.
    /// </summary>
    public int equippedSkin = -1;

    public int availableLives;

    public System.DateTime timeStamp;
    /// <summary>
    /// One entry per skill slot holding a skill id, with 0 marking an empty slot. SetSkillInSlot
    /// keeps each positive id in at most one slot.
    /// </summary>
    public int[] activeSkills;
    /// <summary>
    /// Counts the slots holding a positive id. For {5, 0, 12} the result is 2.
    /// </summary>
    public int ActiveSkillsCount
    {
        get
        {
            int res = 0;
            foreach (int skillIndex in activeSkills)
            {
                if ( skillIndex > 0)
                    res++;
            }

            return res;
        }
    }

    public int isPlayerInvited;

    public Dictionary<string, MapInfo.Progress> mapProgress;
    /// <summary>
    /// Returns the stored progress for the point. It returns a freshly constructed default Progress
    /// when the dictionary is null, the id is null or the id is absent. That default is not added
    /// to mapProgress, so changes made to it are not kept.
    /// </summary>
    public MapInfo.Progress MapPointProgress(string pointId)
    {
        if (mapProgress != null && pointId != null)
            if (mapProgress.ContainsKey(pointId))
                return mapProgress[pointId];
        return new MapInfo.Progress();
    }


    /// <summary>
    /// Maps a map point id to a win count. MapProgressAnimationStateLoad fills it, either from
    /// GamePreferences or from mapProgress, and MapProgressAnimationStateSave writes it back to
    /// GamePreferences.
    /// </summary>
    public Dictionary<string, int> mapProgressAnimationState;
    /// <summary>
    /// Maps a point id to an absolute local time. OnCharacterInfoReceived computes each entry as
    /// DateTime.Now plus a seconds-from-now value taken from the response.
    /// </summary>
    public Dictionary<string, System.DateTime> mapTimers;

    public int tournamentWins; // count of wins in tournaments
    /// <summary>
    /// GetWinStatistic derives this as the server's tournament loss count plus tournamentWins.
    /// </summary>
    public int tournamentCount; // count of all tournaments

    public int healthSubscription = 0;

    public SkinManager skins;
    //skin info and uniqueItem

    public int level;
    public int xp;
    public int endedMapEvent;
    public int achievedMapEvent;

    public int lastExperienceCount;

    public int daysToEndHealth;
    public int nextUnlockedSkill;

    public int gameModeGuidePhase = 1;

    public string safeCrystallsCount;
    public int crystallsCount {
        get { return (int.Parse(safeCrystallsCount) / 8) - 5; }
        set { safeCrystallsCount = ((value + 5) * 8).ToString(); }
    }

    public int flagColor;

    public int equippedWeapon;
    public int equippedShield;
    public int equippedArmor;

    private GuideManager.GuideState guideProgress;
    /// <summary>
    /// The setter assigns only when the value differs. OnCharacterInfoReceived writes the backing
    /// field directly instead.
    /// </summary>
    public GuideManager.GuideState GuideProgress
    {
        get { return guideProgress; }
        set
        {
            if (guideProgress != value)
                guideProgress = value;
        }
    }

    public bool isSkillGuideComplete;
    public bool isSettingsGuideComplete;
    public bool isCampaignGuideComplete;

    public Guides guides = new Guides();
    /// <summary>
    /// Static shortcut to the guides of the current preferences instance. It throws
    /// NullReferenceException while preferences is still null.
    /// </summary>
    public static Guides Guides { get { return PlayerData.preferences.guides; } }

    public Dictionary<int, InventoryHelper.ItemInfo> weaponsInfo;
    public Dictionary<int, InventoryHelper.ItemInfo> shieldsInfo;
    public Dictionary<int, InventoryHelper.ItemInfo> armorsInfo;
    public Dictionary<int, InventoryHelper.ItemInfo> skillsInfo;
    public Dictionary<int, InventoryHelper.ItemInfo> skinsInfo;

    /// <summary>
    /// Returns true whatever the player's state.
    /// </summary>
    public bool IsShopItemsAvailable
    {
        get { return true; }
    }

    public bool IsSkinEquipped
    {
        // True whenever equippedSkin holds anything other than -1.
        get { return (equippedSkin != -1); }
    }

    public int additionalLives;
    /// <summary>
    /// Seconds until the next life, counted from timeStamp. ParseLiveData resets timeStamp to now
    /// each time it stores this, and GetTimeToRegenerateLive counts down from that point.
    /// </summary>
    public int secondsToRestoreLive;
    /// <summary>
    /// When lives reach zero, ParseLiveData and Consumelive use this as the delay for the local
    /// "lives restored" notification.
    /// </summary>
    public int secondsToFullRestoreLives;
    /// <summary>
    /// Set to true just before a lives request is sent and back to false in that request's
    /// callback, whether it succeeded or failed. UpdateTimers will not start another poll while it
    /// is true.
    /// </summary>
    public bool isLiveRequestSended = false;
    /// <summary>
    /// The same sum is Consumelive's precondition for sending a request.
    /// </summary>
    public int LivesCount
    {
        get { return availableLives + additionalLives; }
    }

    public int activeSkillGuideState = 0;
    public AvailabilityStatus onlineStatus;
    public bool isHaveAnyPurchase;

    public static bool isOldUserPrefs;
    public int sessionNumber;

    public int day;

    public int leaderBoardScore;
    public int winCountPerTitle;
    public int loseCountPerTitle;
    public int tournamentWinCountPerTitle;
    public int tournamentLoseCountPerTitle;
    public int mainBoardScorePerTitle;
    public int step = 0;
    public int balanceId = 0;

    public int wheelGlory;

    /// <summary>
    /// SetGender invokes this after it has updated the model types and before it sends the
    /// character info to the server.
    /// </summary>
    public System.Action onChangeGenderAction;

    /// <summary>
    /// Stays -1 unless the character-info response carries clan_id.
    /// </summary>
    public int clanId = -1;
    public string clanName = string.Empty;
    public Clan clan;
    public int livesForGift;

    #region Preferences

    /// <summary>
    /// Stays null until the first OnCharacterInfoReceived. Each call replaces it with a new object,
    /// so code still holding the old instance stops seeing updates.
    /// </summary>
    public static PlayerData preferences = null;

    /// <summary>
    /// Sets defaults for a fresh profile. Any field the server response omits keeps these values.
    /// The currency setters must run here so their backing strings can be parsed before any read.
    /// </summary>
    public PlayerData()
    {
        playerName = string.Empty;
        avatarData = new AvatarData();

        skinId = 1;
        flagId = 1;

        isMale = 1;

        // These store "21" for gold and "40" for crystals, which both read back as 0.
        goldCount = 0;
        crystallsCount = 0;

        countWins = 0;
        countLoses = 0;
        countDrafts = 0;

        weaponDurabilityLevel = 0;
        shieldDurabilityLevel = 0;

        level = 1;
        xp = 0;

        // A new profile starts with full lives. OnCharacterInfoReceived may then change this
        // through the health subscription or live data.
        availableLives = (int)MainCatalog.maxLives;

        // Three slots. OnCharacterInfoReceived writes one slot per entry of the
        // semicolon-separated active_skills string.
        activeSkills = new int[3];
        isPlayerInvited = 0;

        mapProgress = new Dictionary<string, MapInfo.Progress>();
        mapProgressAnimationState = new Dictionary<string, int>();
        mapTimers = new Dictionary<string, System.DateTime>();

        tournamentWins = 0;

        skins = new SkinManager();

        weaponsInfo = new Dictionary<int, InventoryHelper.ItemInfo>();
        shieldsInfo = new Dictionary<int, InventoryHelper.ItemInfo>();
        armorsInfo = new Dictionary<int, InventoryHelper.ItemInfo>();
        skillsInfo = new Dictionary<int, InventoryHelper.ItemInfo>();
        skinsInfo = new Dictionary<int, InventoryHelper.ItemInfo>();


        flagColor = 0;

        // OnCharacterInfoReceived tests for this NotStarted state to decide whether to reset the
        // optional guides, so a response without guide_progress leads to that reset.
        GuideProgress = GuideManager.GuideState.NotStarted;

        isSkillGuideComplete = false;

        isLiveRequestSended = false;

        activeSkillGuideState = 0;

        winCountPerTitle = 0;
        loseCountPerTitle = 0;
        mainBoardScorePerTitle = 0;

        step = 0;

        // A clanId of -1 is the no-clan value.
        clanId = -1;
    }

    /// <summary>
    /// Does nothing when the total is unchanged. The current, old amount is passed to
    /// MoneyPanelLayer before the new total is assigned, so the panel receives the starting point
    /// of its animation along with the new total. Swapping the two steps would pass the new value
    /// as the start.
    /// </summary>
    public void SetGoldWithAnimation(int newGoldCount)
    {
        if (newGoldCount != goldCount)
        {
            int addGold = newGoldCount;
            MoneyPanelLayer.SetGoldAnimated(goldCount, true, addGold);
            goldCount = newGoldCount;
        }
    }

    public void SetCrystalWithAnimation(int newCrystallsCount)
    {
        if (newCrystallsCount != crystallsCount)
        {
            int addCrystal = newCrystallsCount;
            MoneyPanelLayer.SetCrystalsAnimated(crystallsCount, true, addCrystal);
            crystallsCount = newCrystallsCount;
        }
    }
    
    /// <summary>
    /// Both keys are optional. Their values must be boxed doubles, the form the decoded JSON
    /// numbers take here, because unboxing any other boxed type to double throws
    /// InvalidCastException.
    /// </summary>
    public void ParseGoldAndCrystals(IDictionary additionalData)
    {
        if (additionalData != null)
        {
            if (additionalData.Contains("gold_count"))
            {
                // This local shadows the goldCount property only inside this block. The property
                // is changed through SetGoldWithAnimation.
                int goldCount = (int)(double)additionalData["gold_count"];
                SetGoldWithAnimation(goldCount);
            }
            if (additionalData.Contains("crystal_count"))
            {
                int crystallCount = (int)(double)additionalData["crystal_count"];
                SetCrystalWithAnimation(crystallCount);
            }
        }
    }
    
    /// <summary>
    /// Applies an item to the character's look. A weapon, shield or armor first removes any worn
    /// full skin, detected through armorSkin.itemType. It then copies the model, skin number and
    /// color into that slot's skin and records its catalog index. A full skin copies the same
    /// values onto all four parts and raises the underlying equipped indexes. Every call ends by
    /// sending the full character info to the server.
    /// </summary>
    public void EquipSkin(EquipmentData equipment)
    {
        Debug.Log("equip: " + equipment.itemType + " " + equipment.catalogIndex + " " + equipment.GetLocalizedName());

        if (equipment.itemType != ItemType.Skin)
        {
            if (skins.armorSkin.itemType == ItemType.Skin)
                InventoryHelper.UnEquipSkin();

            if (equipment.itemType == ItemType.Weapon)
            {
                skins.weaponSkin.modelType = equipment.modelType;
                skins.weaponSkin.skinNumber = equipment.skinNumber;
                skins.weaponSkin.skinColor = equipment.skinColor;
                equippedWeapon = equipment.catalogIndex;

                OnWeaponCompositionUpdate();
            }
            else if (equipment.itemType == ItemType.Shield)
            {
                skins.shieldSkin.modelType = equipment.modelType;
                skins.shieldSkin.skinNumber = equipment.skinNumber;
                skins.shieldSkin.skinColor = equipment.skinColor;
                equippedShield = equipment.catalogIndex;

                OnShieldCompositionUpdate();
            }
            else if (equipment.itemType == ItemType.Armor)
            {
                skins.helmetSkin.modelType = equipment.modelType;
                skins.helmetSkin.skinNumber = equipment.skinNumber;
                skins.helmetSkin.skinColor = equipment.skinColor;
                equippedArmor = equipment.catalogIndex;

                skins.armorSkin.modelType = equipment.modelType;
                // The body skin is looked up from the helmet skin number. If a catalog entry has
                // helmetSkin 4 and skin 9, the helmet gets 4 and the armor gets 9. Without a match
                // the armor gets 0.
                skins.armorSkin.skinNumber = GetArmorSkinByHelmetId(equipment.skinNumber);
                skins.armorSkin.skinColor = equipment.skinColor;

                OnArmorCompositionUpdate();
            }
        }
        // This is a separate if rather than an else, but the outer branch only runs for non-Skin
        // items, so at most one of the two branches runs.
        if (equipment.itemType == ItemType.Skin)
        {
            skins.armorSkin.modelType = equipment.modelType;
            skins.armorSkin.skinColor = equipment.skinColor;
            skins.armorSkin.skinNumber = equipment.skinNumber;

            skins.helmetSkin.modelType = equipment.modelType;
            skins.helmetSkin.skinColor = equipment.skinColor;
            skins.helmetSkin.skinNumber = equipment.skinNumber;

            skins.weaponSkin.modelType = equipment.modelType;
            skins.weaponSkin.skinColor = equipment.skinColor;
            skins.weaponSkin.skinNumber = equipment.skinNumber;

            skins.shieldSkin.modelType = equipment.modelType;
            skins.shieldSkin.skinColor = equipment.skinColor;
            skins.shieldSkin.skinNumber = equipment.skinNumber;

            equippedSkin = equipment.catalogIndex;

            // While a full skin is worn, this moves the hidden weapon, shield and armor indexes up
            // to the best owned items.
            SetBetterEquipment();

            OnSkinCompositionUpdate();
        }
        // The callback ignores its argument, so UpdateItemsOnServer runs after set_start_data
        // whether the request succeeded or failed.
        SendCharacterInfo(delegate (string jsonString) { ServerOperations.UpdateItemsOnServer(); });
    }
    /// <summary>
    /// Maps each owned armor's id through EquipmentSlider.itemsInversOfsset to a catalog index. It
    /// keeps the largest index that lies within ArmorCatalog and is above the current
    /// equippedArmor. It never lowers the value. For example, with equippedArmor 2, owned ids
    /// mapping to 1, 5 and 7, and a catalog of length 6, the result is 5.
    /// </summary>
    void SetArmorLastAvaliable()
    {
        foreach (var item in armorsInfo)
        {
            if (EquipmentSlider.itemsInversOfsset.Length > item.Value.id && ArmorCatalog.catalog.Length > EquipmentSlider.itemsInversOfsset[item.Value.id] && EquipmentSlider.itemsInversOfsset[item.Value.id] > equippedArmor)
                equippedArmor = EquipmentSlider.itemsInversOfsset[item.Value.id];
        }
    }
    /// <summary>
    /// Same rule as the armor version, checked against ShieldCatalog and writing equippedShield.
    /// </summary>
    void SetShieldLastAvaliable()
    {
        foreach (var item in shieldsInfo)
        {
            if (EquipmentSlider.itemsInversOfsset.Length > item.Value.id && ShieldCatalog.catalog.Length > EquipmentSlider.itemsInversOfsset[item.Value.id] && EquipmentSlider.itemsInversOfsset[item.Value.id] > equippedShield)
                equippedShield = EquipmentSlider.itemsInversOfsset[item.Value.id];
        }
    }
    /// <summary>
    /// Same rule as the armor version, checked against WeaponCatalog and writing equippedWeapon.
    /// </summary>
    void SetWeaponLastAvaliable()
    {
        foreach (var item in weaponsInfo)
        {
            if (EquipmentSlider.itemsInversOfsset.Length > item.Value.id && WeaponCatalog.catalog.Length > EquipmentSlider.itemsInversOfsset[item.Value.id] && EquipmentSlider.itemsInversOfsset[item.Value.id] > equippedWeapon)
                equippedWeapon = EquipmentSlider.itemsInversOfsset[item.Value.id];
        }
    }
    /// <summary>
    /// Each helper touches only its own field, so the order of the three calls does not change the
    /// result.
    /// </summary>
    public void SetBetterEquipment()
    {
        SetArmorLastAvaliable();
        SetShieldLastAvaliable();
        SetWeaponLastAvaliable();
    }

    /// <summary>
    /// Scans ArmorCatalog in order and returns the body skin of the first entry whose helmetSkin
    /// matches. It returns 0 when nothing matches.
    /// </summary>
    int GetArmorSkinByHelmetId(int helmetId)
    {
        for (int i = 0; i < ArmorCatalog.catalog.Length; i++)
        {
            if (ArmorCatalog.catalog[i].helmetSkin == helmetId)
                return ArmorCatalog.catalog[i].skin;
        }
        return 0;
    }

    /// <summary>
    /// Asks the server to exchange crystals for the given group index. The index is first checked
    /// against the length of CurrencyCatalog.CrystalsInMainPurchase, and a too-large index fails
    /// immediately without a request. On success the reply is decoded for new_gold and
    /// new_crystals, both stored, and the money panel animates from the old amounts. The result
    /// delegate is then told the outcome.
    /// </summary>
    public void ExchangeCrystals(int crystalGroup, PluginConstants.PurchaseTransactionResultDelegate resultDelegate)
    {
        if (crystalGroup < CurrencyCatalog.CrystalsInMainPurchase.Length)
        {
            string[] parametersName = { "exchange_group_id" };
            string[] parametersValue = { crystalGroup.ToString() };

            ServerOperations.CallUniversallCommand("exchange_crystals", parametersName, parametersValue,
                delegate (string serverResponse)
                {
                    // These two exact strings are the failure replies. Any other reply is treated
                    // as JSON carrying the new balances.
                    if (serverResponse == "OperationFailed" || serverResponse == "NotEnoughCrystals")
                    {
                        resultDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
                    }
                    else
                    {
                        IDictionary responseData = (IDictionary)MiniJSON_dortador.jsonDecode(serverResponse);
                        // The old amounts are captured before the overwrite because the panel
                        // animation needs its starting values.
                        int oldGoldCount = goldCount;
                        int oldCrystallsCount = crystallsCount;

                        goldCount = (int)(double)responseData["new_gold"];
                        crystallsCount = (int)(double)responseData["new_crystals"];


                        MoneyPanelLayer.SetGoldAnimated(oldGoldCount, true);
                        MoneyPanelLayer.SetCrystalsAnimated(oldCrystallsCount, true);


                        resultDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
                    }
                });
        }
        else
            resultDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
    }

    /// <summary>
    /// Polls the server for lives only when the client is connected, the countdown reads exactly
    /// "00:00", lives are below the maximum and no lives request is in flight.
    /// GetLiveDataFromServer sets the in-flight flag as its first step, so repeat calls skip the
    /// poll until the reply clears it. The method then asks every owned item in all five
    /// dictionaries to check its own timer.
    /// </summary>
    public void UpdateTimers()
    {
        if (LoginManager.isConnectedToServer &&
            (GetTimeToRegenerateLive() == "00:00") && 
            (availableLives < MainCatalog.maxLives) && !isLiveRequestSended)
        {
            GetLiveDataFromServer();
            // The badge and local notifications are cleared based on availableLives as it stands
            // when this check runs.
            if (availableLives > 0 && BaseFunctions.GetLocalNotificationCount() > 0)
            {
                BaseFunctions.SetBadgeNumber(0);
                BaseFunctions.ClearLocalNotifications();
            }
        }

        Dictionary<int, InventoryHelper.ItemInfo>[] itemDictionaries =
        {
            weaponsInfo,
            shieldsInfo,
            armorsInfo,
            skillsInfo,
            skinsInfo
        };

        foreach (Dictionary<int, InventoryHelper.ItemInfo> infoDict in itemDictionaries)
        {
            foreach (var infoItem in infoDict)
            {
                infoItem.Value.CheckTimer();
            }
        }
    }

    /// <summary>
    /// String overload: decodes the JSON and hands the dictionary to the IDictionary overload. It
    /// calls CustomAnalytics.ActivateApp only after the profile has been built.
    /// </summary>
    public static void OnCharacterInfoReceived(string jsonString)
    {
        Debug.Log("OnCharacterInfoReceived" + jsonString);
        IDictionary jsonResponse = (IDictionary)MiniJSON_dortador.jsonDecode(jsonString);
        OnCharacterInfoReceived(jsonResponse);
        CustomAnalytics.ActivateApp();
    }

    /// <summary>
    /// Refreshes the item-details layer and the armor shop section after the armor changes. The
    /// next three handlers follow the same pattern for shields, weapons and skins.
    /// </summary>
    public static void OnArmorCompositionUpdate()
    {
        ItemDetailsLayer.UpdateItemState();
        ItemDetailsLayer.UpdateEquippedContent();
        ShopSectionArmorLayer.UpdateEquipmentState();
    }

    public static void OnShieldCompositionUpdate()
    {
        ItemDetailsLayer.UpdateItemState();
        ItemDetailsLayer.UpdateEquippedContent();
        ShopSectionShieldsLayer.UpdateEquipmentState();
    }

    public static void OnWeaponCompositionUpdate()
    {
        ItemDetailsLayer.UpdateItemState();
        ItemDetailsLayer.UpdateEquippedContent();
        ShopSectionSwordsLayer.UpdateEquipmentState();
    }

    public static void OnSkinCompositionUpdate()
    {
        ItemDetailsLayer.UpdateItemState();
        ItemDetailsLayer.UpdateEquippedContent();
        ShopSectionSkinsLayer.UpdateSkinsState();
    }


    /// <summary>
    /// Rebuilds preferences from a character-info dictionary. The new instance is stored before any
    /// field is read. Keys read without a Contains check (name, gold_count, crystal_count, skin_id,
    /// flag_id, flag_color, gender, both durability levels, win_count, tournament_wins,
    /// tournament_count, is_player_invited, defeat_count and active_skills) must be present: a
    /// missing numeric key makes the unboxing cast throw and leaves preferences partly filled. A
    /// missing live_time_stamp falls back to the default time, and a missing name leaves playerName
    /// null.
    /// </summary>
    public static void OnCharacterInfoReceived(IDictionary response)
    {
        LoginManager.isConnectingInProgress = false;
        // If the player is already marked ready to fight, that status is sent to the server again.
        if (Battle.isReadyToFight)
            ServerOperations.SendToServerReadyToBattleStatus(Battle.isReadyToFight, null);

        // This flag switches the global skill range. True gives index 12 with 21 skills, and false
        // gives index 0 with 12 skills. When the key is absent only isNeedApplyNewMechanic is
        // reset, and BaseSkill keeps its previous values.
        if (response.Contains("is_can_use_active_skills"))
        {
            if ((bool)response["is_can_use_active_skills"])
            {
                MainInterface.isNeedApplyNewMechanic = true;
                BaseSkill.FIRST_SKILL_INDEX = 12;
                BaseSkill.SKILLS_COUNT = 21;
            }
            else
            {
                MainInterface.isNeedApplyNewMechanic = false;
                BaseSkill.FIRST_SKILL_INDEX = 0;
                BaseSkill.SKILLS_COUNT = 12;
            }
        }
        else
            MainInterface.isNeedApplyNewMechanic = false;

        preferences = new PlayerData();

        preferences.playerName = (string)response["name"];

        preferences.goldCount = (int)(double)response["gold_count"];
        preferences.crystallsCount = (int)(double)response["crystal_count"];

        if (response.Contains("avatar_data"))
        {
            preferences.avatarData = new AvatarData((IDictionary)response["avatar_data"]);
        }

        preferences.skinId = (int)(double)response["skin_id"];

        // Reduces the flag id modulo 5, which gives 0 to 4 for non-negative ids. For example, 7
        // becomes 2.
        preferences.flagId = (int)(double)response["flag_id"] % 5;

        preferences.flagColor = (int)(double)response["flag_color"];

        preferences.isMale = (int)(double)response["gender"];

        // Without extended_skin, all four parts take the model type from gender and use skinId as
        // their skin color.
        if (response.Contains("extended_skin"))
            preferences.skins = new SkinManager((IDictionary)response["extended_skin"]);
        else
        {
            preferences.skins.armorSkin.modelType = preferences.isMale == 1 ? ModelType.Man : ModelType.Woman;
            preferences.skins.armorSkin.skinColor = preferences.skinId;

            preferences.skins.helmetSkin.modelType = preferences.isMale == 1 ? ModelType.Man : ModelType.Woman;
            preferences.skins.helmetSkin.skinColor = preferences.skinId;

            preferences.skins.shieldSkin.modelType = preferences.skins.armorSkin.modelType;
            preferences.skins.shieldSkin.skinColor = preferences.skinId;

            preferences.skins.weaponSkin.modelType = preferences.skins.armorSkin.modelType;
            preferences.skins.weaponSkin.skinColor = preferences.skinId;
        }

        preferences.weaponDurabilityLevel = (int)(double)response["weapon_durability_level"];
        preferences.shieldDurabilityLevel = (int)(double)response["shield_durability_level"];

        preferences.countWins = (int)(double)response["win_count"];

        preferences.tournamentWins = (int)(double)response["tournament_wins"];
        preferences.tournamentCount = (int)(double)response["tournament_count"];

        // This must stay after win_count is stored, because GetNextUnlockedSkill reads
        // preferences.countWins.
        preferences.nextUnlockedSkill = GetNextUnlockedSkill();

        preferences.isPlayerInvited = (int)(double)response["is_player_invited"];

        preferences.countLoses = (int)(double)response["defeat_count"];

        //--------------------------
        string liveTimeString = (string)response["live_time_stamp"];
        // Expects month/day/year with a 24-hour time in the invariant culture. On failure,
        // including a null string, a fixed early date is used. That makes the elapsed time exceed
        // secondsToRestoreLive, so the countdown shows "00:00".
        if (!DateTime.TryParseExact(liveTimeString, "MM/dd/yyyy HH:mm:ss", 
            System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out preferences.timeStamp))
            preferences.timeStamp = new DateTime(2000, 1, 1);
        //--------------------------

        string[] currentSkills = ((string)response["active_skills"]).Split(';');

        // Parses one slot per part: "5;0;12" gives {5, 0, 12}. Fewer parts leave the remaining
        // slots at 0. More than three parts throw IndexOutOfRangeException, and a non-numeric or
        // empty part throws FormatException.
        for (int i = 0; i < currentSkills.Length; i++)
        {
            preferences.activeSkills[i] = int.Parse(currentSkills[i]);
        }

        // Achievements are cleared even when the response has no achievements_data, so earlier
        // progress is not carried over.
        Achievements.Clean();
        if (response.Contains("achievements_data"))
        {
            Achievements.ParseUserProgress((string)response["achievements_data"], Achievements.achievement_list);
            Achievements.SynchronizeWithSocial(null, true);
        }

        if (response.Contains("guide_progress"))
        {
            preferences.guideProgress = (GuideManager.GuideState)((int)(double)response["guide_progress"]);
        }

        // days_to_end_health is only read when health_subscription is present. A positive value
        // refills availableLives to the maximum, but live_data parsed further down can still
        // overwrite it.
        if (response.Contains("health_subscription"))
        {
            preferences.healthSubscription = (int)(double)response["health_subscription"];
            preferences.daysToEndHealth = (int)(double)response["days_to_end_health"];
            if (preferences.daysToEndHealth > 0)
                preferences.availableLives = (int)MainCatalog.maxLives;

        }

        if (response.Contains("title_id"))
        {
            preferences.level = (int)(double)response["title_id"];
        }

        if (response.Contains("title_current_xp"))
        {
            preferences.xp = (int)(double)response["title_current_xp"];

            // The experience baseline starts equal to the loaded xp.
            preferences.lastExperienceCount = preferences.xp;
        }

        if (response.Contains("reached_way_point"))
        {
            preferences.achievedMapEvent = (int)(double)response["reached_way_point"];
        }

        if (response.Contains("ended_way_point"))
        {
            preferences.endedMapEvent = (int)(double)response["ended_way_point"];
        }

        //---- setting up equipment
        if (response.Contains("equipped_weapon"))
        {
            // Only equipped_weapon is tested. The other three keys are assumed to be present
            // whenever it is.
            preferences.equippedWeapon = (int)(double)response["equipped_weapon"];
            preferences.equippedShield = (int)(double)response["equipped_shield"];
            preferences.equippedArmor = (int)(double)response["equipped_armor"];
            preferences.equippedSkin = (int)(double)response["equipped_skin"];

            // Without a full skin, the weapon, shield and armor indexes are taken from the skins'
            // catalog indexes rather than the server values. With a full skin they are raised by
            // SetBetterEquipment.
            if (!preferences.skins.armorSkin.isSkin)
            {
                if(preferences.equippedWeapon != preferences.skins.weaponSkin.catalogIndex)
                {
                    preferences.equippedWeapon = preferences.skins.weaponSkin.catalogIndex;
                }
                if (preferences.equippedShield != preferences.skins.shieldSkin.catalogIndex)
                {
                    preferences.equippedShield = preferences.skins.shieldSkin.catalogIndex;
                }
                if (preferences.equippedArmor != preferences.skins.helmetSkin.catalogIndex)
                {
                    preferences.equippedArmor = preferences.skins.helmetSkin.catalogIndex;
                }
            }
            else
                preferences.SetBetterEquipment();
        }

        if (response.Contains("map_progress"))
        {
            // The animation state load must follow this assignment, because it compares against
            // and may copy from mapProgress.
            preferences.mapProgress = MapInfo.ParseMapProgress((IDictionary) response["map_progress"]); 
            preferences.MapProgressAnimationStateLoad();
        }

        if (response.Contains("additional_json_data"))
        {
            IDictionary additionalData = (IDictionary) response["additional_json_data"];
            InventoryHelper.ParseItemsAndSkillsData(additionalData);
            if (additionalData.Contains("friends_data"))
                FriendsManager.SetFriendsOffers((IList) additionalData["friends_data"]);
            if (additionalData.Contains("requested_friends"))
                FriendsManager.ParseRequestedFriendsListData((IList)additionalData["requested_friends"]);
        }

        // Each guide flag is true for any nonzero value.
        if (response.Contains("skill_guide_complete"))
        {
            int scgc = (int)(double)response["skill_guide_complete"];
            preferences.isSkillGuideComplete = (scgc == 0 ? false : true);
        }
        if (response.Contains("settings_guide_complete"))
        {
            int sngc = (int)(double)response["settings_guide_complete"];
            preferences.isSettingsGuideComplete = (sngc == 0 ? false : true);
        }
        if (response.Contains("campaign_guide_complete"))
        {
            int cngc = (int)(double)response["campaign_guide_complete"];
            preferences.isCampaignGuideComplete = (cngc == 0 ? false : true);
        }

        // Parsed after the health subscription block, so the server's current life counts replace
        // the refill made there.
        if (response.Contains("live_data"))
        {
            preferences.ParseLiveData((IDictionary)response["live_data"]);
        }

        if (response.Contains("game_mode_guide_phase"))
        {
            preferences.gameModeGuidePhase = (int)(double)response["game_mode_guide_phase"];
        }

        if (response.Contains("active_skill_guide_state"))
        {
            preferences.activeSkillGuideState = (int)(double)response["active_skill_guide_state"];
        }

        if (response.Contains("map_point_timestamps"))
        {
            IDictionary timersInfo = (IDictionary)response["map_point_timestamps"];

            foreach (string pointId in timersInfo.Keys)
            {
                // Each value must be a string of seconds, parsed in the invariant culture. "90"
                // becomes now plus 90 seconds. A non-string value becomes null through the as cast
                // and makes double.Parse throw.
                preferences.mapTimers.Add(pointId, DateTime.Now.AddSeconds(double.Parse(timersInfo[pointId] as string, CultureInfo.InvariantCulture)));
            }
        }

        if (response.Contains("is_have_any_purchase"))
            preferences.isHaveAnyPurchase = (bool)response["is_have_any_purchase"];

        if (response.Contains("session_number"))
            preferences.sessionNumber = (int)(double)response["session_number"];

        if (response.Contains("daily_reward"))
        {
            // Goes through ToString, so both a string and a whole-number value are accepted.
            DailyRewardControl.current_day = int.Parse(response["daily_reward"].ToString());
        }

        if(response.Contains("day"))
        {
            preferences.day = (int)(double)response["day"];
        }

        if (response.Contains("is_need_load_fban"))
        {
            BannerManager.AutoLoad((bool)response["is_need_load_fban"]);
        }

        if (response.Contains("main_leader_boards_score"))
            preferences.leaderBoardScore = (int)(double)response["main_leader_boards_score"];

        if (response.Contains("win_per_title"))
            preferences.winCountPerTitle = (int)(double)response["win_per_title"];
        if (response.Contains("lose_per_title"))
            preferences.loseCountPerTitle = (int)(double)response["lose_per_title"];
        if (response.Contains("main_board_score_per_title"))
            preferences.mainBoardScorePerTitle = (int)(double)response["main_board_score_per_title"];
        if (response.Contains("tournament_win_count_per_title"))
            preferences.tournamentWinCountPerTitle = (int)(double)response["tournament_win_count_per_title"];
        if (response.Contains("tournament_defeat_count_per_title"))
            preferences.tournamentLoseCountPerTitle = (int)(double)response["tournament_defeat_count_per_title"];

        if (response.Contains("guide_data"))
            preferences.guides.ParseData((IDictionary)response["guide_data"]);

        if (response.Contains("wheel_glory"))
            preferences.wheelGlory = (int)(double)response["wheel_glory"];

        preferences.step = Catalogs.GetIntField(response, "step");
        preferences.balanceId = Catalogs.GetIntField(response, "balance_id");

        // Because guideProgress defaults to NotStarted, this reset also runs whenever
        // guide_progress is missing from the response.
        if( preferences.GuideProgress == GuideManager.GuideState.NotStarted)
        {
            GamePreferences.gamePreferences.ResetOptionalGuides();
            GamePreferences.SavePreferences();
        }

        if (response.Contains("daily_quest"))
            DailyQuestMenu.UpdateQuestData((IDictionary)response["daily_quest"], false);

        if (response.Contains("clan_id"))
            preferences.clanId = (int)(double)response["clan_id"];
        if (response.Contains("clan_name"))
            preferences.clanName = (string)response["clan_name"];
        if (response.Contains("clan_info"))
        {
            // The key may be present with a null value, and then clan data is left untouched.
            if(response["clan_info"] != null)
                ClanManager.SetPlayerClanData((IDictionary)response["clan_info"], false);
        }

        if (response.Contains("superdeal_update"))
            SuperDealData.MessageListener((IDictionary)response["superdeal_update"]);

        // Purchase handling runs once the profile exists: the in-progress set is emptied before
        // unfinished and saved purchases are checked and processed.
        PurchaseHelper.purchasesInProcessing.Clear();
        PurchaseHelper.CheckNotEndedPurchases();
        PurchaseHelper.ProcessSavedPurchases();

        // The panel is set directly, without animation, since this is a full reload rather than a
        // change.
        MoneyPanelLayer.SetCrystalsImmediate(preferences.crystallsCount);
        MoneyPanelLayer.SetGoldImmediate(preferences.goldCount);

        // Reports wins and the total games played, computed as wins plus losses.
        XboxLiveLogic.UpdateUserStats(preferences.countWins, preferences.countWins + preferences.countLoses);
        XboxLiveLogic.UpdateGameProgress();

        // Each need_unlock key that is present switches on the matching local guide state, and the
        // preferences are saved once at the end. The skill migration data is looked up on the
        // top-level response, not inside migrate_to_34.
        if (response.Contains("migrate_to_34"))
        {
            float pointPath = 11.0f;
            float percentOnPath = 7.0f;
            bool isGetBonus = false;
            int bonusCrystals = 0;

            IDictionary migrate34Data = (IDictionary)response["migrate_to_34"];

            if (migrate34Data.Contains("need_unlock_monster"))
                GamePreferences.gamePreferences.isMonsterPresentedGuide = true;
            if (migrate34Data.Contains("need_unlock_tournament"))
                GamePreferences.gamePreferences.isTournamentPresentedGuide = true;
            if (migrate34Data.Contains("need_unlock_chat"))
                GamePreferences.gamePreferences.friendMenuGuideState = FriendMenu.FriendsIntroState.NeedUnlock;
            if (migrate34Data.Contains("need_unlock_wheel"))
                GamePreferences.gamePreferences.wheelGuideState = 1;

            if(response.Contains("skills_migrate_data"))
            {
                isGetBonus = true;
                percentOnPath = 8.0f;
                IDictionary skillMigrateData = (IDictionary)response["skills_migrate_data"];
                bonusCrystals = (int)(double)skillMigrateData["additional_crystals"];
            }

            GamePreferences.SavePreferences();
        }
    }

    /// <summary>
    /// Returns false and does nothing when the slot already holds that id. A positive id is first
    /// cleared from every other slot, so a skill sits in at most one slot. For example, {5, 0, 12}
    /// with SetSkillInSlot(1, 5) gives {0, 5, 12}. Zero or a negative id is written without
    /// touching other slots. Every change is sent to the server and the skill UI is refreshed. An
    /// out-of-range slot throws.
    /// </summary>
    public static bool SetSkillInSlot(int slot_idx, int skill_id)
    {
        bool is_changed = false;
        if (PlayerData.preferences.activeSkills[slot_idx] != skill_id)
        {
            var _last_skill_id_in_slot = PlayerData.preferences.activeSkills[slot_idx];
            if (skill_id > 0)
            {
                for (int i = 0; i < PlayerData.preferences.activeSkills.Length; ++i)
                {
                    if (PlayerData.preferences.activeSkills[i] == skill_id)
                        PlayerData.preferences.activeSkills[i] = 0;
                }
            }
            PlayerData.preferences.activeSkills[slot_idx] = skill_id;

            ServerOperations.UpdateActiveSkills();

            is_changed = true;
            SkillsSlotsLayer.UpdateStates();
            ShopSectionSkillsLayer.UpdateSkillState();
            ItemSkillDeailsLayer.UpdateSkillState();
        }
        return is_changed;
    }

    /// <summary>
    /// Stops at the first matching slot. Because empty slots hold 0, IsSkillActive(0) is true
    /// whenever any slot is empty.
    /// </summary>
    public static bool IsSkillActive(int index)
    {
        bool isActive = false;
        for (int i = 0; i < PlayerData.preferences.activeSkills.Length && !isActive; ++i)
            isActive = (index == PlayerData.preferences.activeSkills[i]);
        return isActive;
    }
    
    public static bool IsGuideStateEqual(string guideName, int guideState)
    {
        return preferences.guides.IsGuideStateEqual(guideName, guideState);
    }

    public static void SetGuideState(string guideName, int guideState)
    {
        preferences.guides[guideName] = guideState;
    }

    /// <summary>
    /// Formats the remaining time as mm:ss by adding 100 and dropping the first character. With
    /// secondsToRestoreLive 300 and 125.4 s elapsed, 174.6 s remain, giving 2 minutes and 54
    /// seconds, so "102" becomes "02", "154" becomes "54" and the result is "02:54". Under one
    /// second remaining also formats as "00:00", which UpdateTimers treats as finished. Minutes of
    /// 100 or more lose their leading digit.
    /// </summary>
    public string GetTimeToRegenerateLive()
    {
        TimeSpan deltaTime = DateTime.Now - timeStamp;

        if (deltaTime.TotalSeconds < secondsToRestoreLive)
        {
            double restoreTime = secondsToRestoreLive - deltaTime.TotalSeconds;

            int minutes = (int)(restoreTime / 60);
            int seconds = (int)(restoreTime - minutes * 60);

            return (minutes + 100).ToString().Substring(1) + ":" + (seconds + 100).ToString().Substring(1);
        }
        else
            return "00:00";
    }

    /// <summary>
    /// Fetches the statistics with no parameters and overwrites the win and loss counters on this
    /// instance. XboxLiveLogic is given the counts from preferences, so the reported numbers only
    /// match what was fetched when this is preferences.
    /// </summary>
    public void GetWinStatistic()
    {
        ServerOperations.CallUniversallCommand("get_win_statistic", new string[] { }, new string[] { },
                delegate (string serverResponse)
                {
                    IDictionary jsonResponse = (IDictionary)MiniJSON_dortador.jsonDecode(serverResponse);
                    countWins = (int)(double)jsonResponse["win_count"];
                    countLoses = (int)(double)jsonResponse["lose_count"];
                    winCountPerTitle = (int)(double)jsonResponse["win_count_per_title"];
                    loseCountPerTitle = (int)(double)jsonResponse["lose_count_per_title"];

                    tournamentWins = (int)(double)jsonResponse["tournament_win_count"];
                    tournamentCount = (int)(double)jsonResponse["tournament_lose_count"] + tournamentWins;
                    tournamentWinCountPerTitle = (int)(double)jsonResponse["tournament_win_count_per_title"];
                    tournamentLoseCountPerTitle = (int)(double)jsonResponse["tournament_lose_count_per_title"];
                    XboxLiveLogic.UpdateUserStats(preferences.countWins, preferences.countWins + preferences.countLoses);
                    ChatManager.SendUserData(null);
                });
    }

    /// <summary>
    /// Flips the avatar type only when it is Male or Female of the opposite gender, and leaves
    /// other types as they are. The earlier model type is read from preferences.skins before the
    /// change. If a full skin is worn, all four parts get that earlier type back, so the skin's
    /// look does not change with gender.
    /// </summary>
    public void SetGender(bool isNewGenderMale)
    {
        if( isNewGenderMale == false && avatarData.type == AvatarData.Type.Male )
        {
            avatarData.type = AvatarData.Type.Female;
        }
        else if (isNewGenderMale == true && avatarData.type == AvatarData.Type.Female)
        {
            avatarData.type = AvatarData.Type.Male;
        }
        isMale = isNewGenderMale ? 1 : 0;
        ModelType previousModelType = preferences.skins.armorSkin.modelType;
        if (isNewGenderMale)
        {
            skins.armorSkin.modelType = ModelType.Man;
            skins.helmetSkin.modelType = ModelType.Man;
            skins.shieldSkin.modelType = ModelType.Man;
            skins.weaponSkin.modelType = ModelType.Man;
        }
        else
        {
            skins.armorSkin.modelType = ModelType.Woman;
            skins.helmetSkin.modelType = ModelType.Woman;
            skins.shieldSkin.modelType = ModelType.Woman;
            skins.weaponSkin.modelType = ModelType.Woman;
        }
        if(IsSkinEquipped)
        {
            skins.armorSkin.modelType = previousModelType;
            skins.helmetSkin.modelType = previousModelType;

            skins.shieldSkin.modelType = previousModelType;

            skins.weaponSkin.modelType = previousModelType;
        }
        if (onChangeGenderAction != null)
            onChangeGenderAction();

        SendCharacterInfo(delegate (string jsonString) { });
        ChatManager.SendUserData();
    }

    /// <summary>
    /// Sends the whole character snapshot, including the skin JSON and the four equipped indexes,
    /// with set_start_data. On success the server message goes to the delegate, otherwise the
    /// literal "OperationFailed". The delegate is called without a null check, so it must not be
    /// null.
    /// </summary>
    public void SendCharacterInfo(ServerResponseDelegate newDelegate)
    {
        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]
        {
            new ConnectionManager.Parameter("newNickName",playerName),
            new ConnectionManager.Parameter("avatar_data_type",((int)avatarData.type).ToString()),
            new ConnectionManager.Parameter("avatar_data_id",avatarData.id.ToString()),
            new ConnectionManager.Parameter("avatar_data_color",avatarData.colorId.ToString()),
            new ConnectionManager.Parameter("newSkinId",skinId.ToString()),
            new ConnectionManager.Parameter("newFlagId",flagId.ToString()),
            new ConnectionManager.Parameter("newGender",isMale.ToString()),
            new ConnectionManager.Parameter("extended_skin",skins.GetJsonSkinData()),
            new ConnectionManager.Parameter("new_flag_color",flagColor.ToString()),
            new ConnectionManager.Parameter("equipped_weapon",equippedWeapon.ToString()),
            new ConnectionManager.Parameter("equipped_shield",equippedShield.ToString()),
            new ConnectionManager.Parameter("equipped_armor",equippedArmor.ToString()),
            new ConnectionManager.Parameter("equipped_skin",equippedSkin.ToString())
        };

        ConnectionManager.SendRequest("set_start_data", parameters, delegate (string message, bool success)
        {
            if (success)
                newDelegate(message);
            else
                newDelegate("OperationFailed");
        });
    }

    /// <summary>
    /// The in-flight flag is set before sending and cleared in the callback on both outcomes. Live
    /// data is parsed only on success.
    /// </summary>
    public void GetLiveDataFromServer()
    {
        isLiveRequestSended = true;

        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]
        {
        };
        ConnectionManager.SendRequest("get_live_data", parameters,
            delegate (string message, bool success)
            {
                if (success)
                {
                    ParseLiveData((IDictionary)MiniJSON_dortador.jsonDecode(message));
                }
                isLiveRequestSended = false;
            });
    }

    /// <summary>
    /// The flag is set only when a request is sent, and the callback clears it.
    /// </summary>
    public void Consumelive()
    {
        // When LivesCount is zero, no request is sent and the flag is left unchanged.
        if (availableLives + additionalLives > 0)
        {
            isLiveRequestSended = true;
            ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]
            {
        };
            ConnectionManager.SendRequest("consume_live", parameters,
                 delegate (string message, bool success)
                 {
                     if (success)
                     {
                         ParseLiveData((IDictionary)MiniJSON_dortador.jsonDecode(message));

                         // After the parse, zero lives together with a positive full-restore time
                         // schedules the local notification to fire after
                         // secondsToFullRestoreLives. Any other combination cancels it.
                         if (this.availableLives == 0 && secondsToFullRestoreLives > 0)
                         {
                             ParsePushNotifications.SendLocalPush(Localizations.GetString(LocalizationEnum.notification_live_heal_wait), InGameNotificationsEnum.live_id, secondsToFullRestoreLives);
                         }
                         else
                         {
                             ParsePushNotifications.Cancel(Localizations.GetString(LocalizationEnum.notification_live_heal_wait), InGameNotificationsEnum.live_id);
                         }
                     }
                     isLiveRequestSended = false;

                 }
                 );
        }
    }

    /// <summary>
    /// Sends null instead of an empty parameter array. The optional callback receives
    /// "OperationSuccess" or "OperationFailed", and the in-flight flag is cleared on both outcomes.
    /// </summary>
    public void AddAdditionalLives(ServerResponseDelegate callbackDelegate = null)
    {
        isLiveRequestSended = true;
        ConnectionManager.SendRequest("add_additional_lives", null,
             delegate (string message, bool success)
             {
                 if (success)
                 {
                     ParseLiveData((IDictionary)MiniJSON_dortador.jsonDecode(message));

                     if (callbackDelegate != null)
                         callbackDelegate("OperationSuccess");
                 }

                 else
                 {
                     if (callbackDelegate != null)
                         callbackDelegate("OperationFailed");
                 }

                 isLiveRequestSended = false;

             }
             );
    }

    /// <summary>
    /// Same request and callback pattern as AddAdditionalLives, sending an empty parameter array to
    /// restore_lives.
    /// </summary>
    public void RestoreLives(ServerResponseDelegate callbackDelegate = null)
    {
        isLiveRequestSended = true;
        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]
        {
        };
        ConnectionManager.SendRequest("restore_lives", parameters,
             delegate (string message, bool success)
             {
                 if (success)
                 {
                     ParseLiveData((IDictionary)MiniJSON_dortador.jsonDecode(message));

                     if (callbackDelegate != null)
                         callbackDelegate("OperationSuccess");
                 }
                 else
                 {
                     if (callbackDelegate != null)
                         callbackDelegate("OperationFailed");
                 }

                 isLiveRequestSended = false;

             }
             );
    }

    /// <summary>
    /// current_lives, additional_lives and seconds_to_restore are required, and the rest are
    /// optional. Any exception in the block, including from the UI or notification calls, is caught
    /// and only logged, so fields assigned before the failure keep their new values. Several
    /// values, and the countdown timeStamp, are written on preferences rather than on this object.
    /// </summary>
    public void ParseLiveData(IDictionary liveData)
    {
        try
        {
            availableLives = (int)(double)liveData["current_lives"];
            additionalLives = (int)(double)liveData["additional_lives"];
            secondsToRestoreLive = (int)(double)liveData["seconds_to_restore"];
            if (liveData.Contains("health_subscription"))
            {
                preferences.healthSubscription = (int)(double)liveData["health_subscription"];
            }
            if (liveData.Contains("days_to_end_health"))
            {
                preferences.daysToEndHealth = (int)(double)liveData["days_to_end_health"];

            }
            if (liveData.Contains("seconds_to_full_restore"))
            {
                this.secondsToFullRestoreLives = (int)(double)liveData["seconds_to_full_restore"];
            }
            if (liveData.Contains("lives_for_gift"))
            {
                preferences.livesForGift = (int)(double)liveData["lives_for_gift"];

                ChatClanLifesInfoComponent.need_update_view = true;
            }
            MoneyPanelLayer.UpdateLivesCount();

            // Resetting the time stamp makes secondsToRestoreLive count from this moment.
            preferences.timeStamp = System.DateTime.Now;

            if (this.availableLives == 0 && secondsToFullRestoreLives > 0)
            {
                ParsePushNotifications.SendLocalPush(Localizations.GetString(LocalizationEnum.notification_live_heal_wait), InGameNotificationsEnum.live_id, secondsToFullRestoreLives);
            }
            else
            {
                ParsePushNotifications.Cancel(Localizations.GetString(LocalizationEnum.notification_live_heal_wait), InGameNotificationsEnum.live_id);
            }
        }
        catch
        {
            Debug.LogError("Wrong live data");
        }
    }

    /// <summary>
    /// Sends the three guide flags as "1" or "0", the form OnCharacterInfoReceived reads back as
    /// nonzero or zero, plus two guide states. The reply is ignored.
    /// </summary>
    public void UpdateAdditionalGuideProgress()
    {
        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]
        {
            new ConnectionManager.Parameter("new_skill_guide_progress",isSkillGuideComplete?"1":"0"),
            new ConnectionManager.Parameter("new_settings_guide_progress",isSettingsGuideComplete?"1":"0"),
            new ConnectionManager.Parameter("new_campaign_guide_progress",isCampaignGuideComplete?"1":"0"),
            new ConnectionManager.Parameter("new_game_mode_guide_phase",gameModeGuidePhase.ToString()),
            new ConnectionManager.Parameter("new_active_skill_guide_state",activeSkillGuideState.ToString())
        };

        ConnectionManager.SendRequest("update_additional_guide_progress", parameters,
            delegate (string message, bool success)
            {
            }
            );
    }

    /// <summary>
    /// Returns the first skill index whose win threshold is above preferences.countWins. With
    /// thresholds {0, 3, 10} and 5 wins, the result is 2. When every threshold is met it returns
    /// SKILLS_COUNT.
    /// </summary>
    public static int GetNextUnlockedSkill()
    {
        for (int i = 0; i < BaseSkill.countWinsToUnlock.Length; i++)
        {
            if (BaseSkill.countWinsToUnlock[i] > preferences.countWins)
                return i;
        }
        return BaseSkill.SKILLS_COUNT;
    }

    /// <summary>
    /// Sends item_type "1" for the weapon and "0" for the shield. The durability before the repair
    /// is captured for analytics. On Success, gold ends as the amount spent when gold_data is
    /// present (for example 500 - 450 = 50), and otherwise as the current total. A changed
    /// durability re-equips the menu model's item and resets its scale.
    /// </summary>
    public void RepairItem(bool isWeapon)
    {
        var current_durability = (isWeapon ? preferences.weaponDurabilityLevel : preferences.shieldDurabilityLevel);
        ServerOperations.CallUniversallCommand("repair_item", new string[] { "item_type" }, new string[] { (isWeapon ? "1" : "0") },
                delegate (string response)
                {
                    IDictionary operationData = (IDictionary)MiniJSON_dortador.jsonDecode(response);
                    if ((string)operationData["operation_result"] == "Success")
                    {
                        var gold = preferences.goldCount;

                        if (operationData.Contains("gold_data"))
                        {
                            var newGoldCount = (int)(double)operationData["gold_data"];
                            gold = preferences.goldCount - newGoldCount;
                            SetGoldWithAnimation(newGoldCount);
                        }
                        if (operationData.Contains("weapon_durability"))
                        {
                            int newDurability = (int)(double)operationData["weapon_durability"];
                            if (newDurability != preferences.weaponDurabilityLevel)
                            {
                                preferences.weaponDurabilityLevel = newDurability;
                                if (PlayerModelMenu.playerModel != null)
                                {
                                    CharacterInMainMenu.OnSwordRepair(PlayerModelMenu.playerModel.EquipWeapon(preferences.weaponDurabilityLevel, "Interface"));
                                    PlayerModelMenu.playerModel.Weapon.transform.localScale = Vector3.one;
                                }
                            }
                        }
                        if (operationData.Contains("shield_durability"))
                        {
                            int newDurability = (int)(double)operationData["shield_durability"];
                            if (newDurability != preferences.shieldDurabilityLevel)
                            {
                                preferences.shieldDurabilityLevel = newDurability;
                                if (PlayerModelMenu.playerModel != null)
                                {
                                    CharacterInMainMenu.OnShieldRepair(PlayerModelMenu.playerModel.EquipShield(preferences.shieldDurabilityLevel, "Interface"));
                                    PlayerModelMenu.playerModel.Shield.transform.localScale = Vector3.one;
                                }
                            }
                        }
                        // Integer division: a durability of 7 is reported as 2.
                        CustomAnalytics.Repair((isWeapon ? "weapon" : "shield"), (current_durability / 3), gold);
                    }
                });
    }
    /// <summary>
    /// Refreshes the available content before saving and then updates the new-content badges.
    /// </summary>
    public static void OnStepIncreased()
    {
        GamePreferences.UpdateAvailableContent();
        GamePreferences.SavePreferences();
        GamePreferences.UpdateNewContentUIBadges();
    }
    /// <summary>
    /// Reads preferences.level, so the new level must already be stored before this is called.
    /// </summary>
    public static void OnTitleIncreased()
    {
        InGameNotifications.AddToQueue(InGameNotifications.Type.TitlePost, 0, PlayerData.preferences.level, true, InGameNotifications.WaitFor.Nothing);
        CustomAnalytics.TitleEarned(PlayerData.preferences.level);
        NavigationLayer.UpdateUIContent();
        ShopEntryLayer.UpdateUIContent();
        MapController.isMapAngleSettedToTitle = false;
        ChatManager.SendUserData();
        GooglePlayServiceEvents.OnTitleIncrease();
        XboxLiveLogic.UpdateGameProgress();
    }

    /// <summary>
    /// Stores the client token together with two parallel lists of point ids and win counts, filled
    /// in the same order, then saves. The load method pairs the two lists by index.
    /// </summary>
    public void MapProgressAnimationStateSave()
    {
        GamePreferences.gamePreferences.server_id = ConnectionManager.ClientToken;
        GamePreferences.gamePreferences.map_points.Clear();
        GamePreferences.gamePreferences.point_wins.Clear();
        foreach (var point in this.mapProgressAnimationState)
        {
            GamePreferences.gamePreferences.map_points.Add(point.Key);
            GamePreferences.gamePreferences.point_wins.Add(point.Value);
        }
        GamePreferences.SavePreferences();
    }

    /// <summary>
    /// Restores the saved state only when the lists are non-empty, the saved token matches the
    /// current client token, and the saved count equals the number of points in
    /// preferences.mapProgress. Otherwise it rebuilds the state from each point's winCount. For
    /// example, 3 points in progress but 2 saved triggers a rebuild. point_wins is assumed to be at
    /// least as long as map_points.
    /// </summary>
    public void MapProgressAnimationStateLoad()
    {
        this.mapProgressAnimationState.Clear();
        if(GamePreferences.gamePreferences.map_points.Count > 0 &&
            ConnectionManager.ClientToken == GamePreferences.gamePreferences.server_id &&
            GamePreferences.gamePreferences.map_points.Count == preferences.mapProgress.Count)
        {
            for(int i = 0; i < GamePreferences.gamePreferences.map_points.Count; i++)
            {
                this.mapProgressAnimationState.Add(GamePreferences.gamePreferences.map_points[i], GamePreferences.gamePreferences.point_wins[i]);
            }
        }
        else
        {
            foreach (KeyValuePair<string, MapInfo.Progress> kvp in this.mapProgress)
            {
                string pointId = kvp.Key;
                int win_count = kvp.Value.winCount;

                this.mapProgressAnimationState.Add(pointId, win_count);
            }
        }
    }
    #endregion
}
