/*
 * Shows a rotatable 3D player model in a menu layer. The model is either the local player's, read
 * from PlayerData.preferences, or another player's, read from a PlayerAdvance, with an optional
 * flag, stats and gender button. ShowAdvance fills the UI and calls InstantiatePlayerModel, which
 * compares the request with what the current model was built from. If anything differs, it queues
 * the missing asset bundles, and AsyncBundleDownloader fetches them one by one with a timer delay
 * before InstantiatePlayerModelReal rebuilds the model. Update lets the player spin the model by
 * dragging and eases it back to its start rotation on release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerModelLayer : BaseLayer
{
    /// <summary>
    /// Set in Awake; the static methods of this class reach the layer only through this field.
    /// </summary>
    public static PlayerModelLayer instance;
    public FlagMiniComponent miniflag;
    public GameObject genderButtonObject;
    public GameObject manIconOnGenderButton;
    public GameObject womanIconOnGenderButton;
    public GameObject statsObject;
    public Text text_stats_battles;
    public Text text_stats_wins;

    /// <summary>
    /// Current model; null until the first InstantiatePlayerModelReal, which destroys and replaces
    /// it on each rebuild.
    /// </summary>
    public ModelLoader playerModel;
    /// <summary>
    /// Arguments of the pending rebuild, saved by InstantiatePlayerModel and read by
    /// AsyncBundleDownloader once the bundle queue is empty.
    /// </summary>
    public SkinManager loadingSkin;
    public int loadingWeapon;
    public int loadingShield;
    public bool loadingShadow;
    public bool loadingForceRecreate;
    /// <summary>
    /// Skins and weapon and shield levels that the current model was built from;
    /// InstantiatePlayerModel compares the next request against these to decide whether to rebuild.
    /// </summary>
    public SkinManager lastUsedSkin;
    public int lastUsedWeapon;
    public int lastUsedShield;

    public GameObject groundUnderModel;
    public Image backgroundImage;
    public GameObject shadowObject;

    /// <summary>
    /// Holds the last mouse X seen while dragging, not an angle; Update turns the X movement since
    /// this value into a yaw change.
    /// </summary>
    float modelRotationAgle;
    public bool touched = false;

    /// <summary>
    /// defaultRotation is the model's local rotation right after building; currentRotation is where
    /// the ease back starts; rotationTime is the lerp parameter, reset to 0 on every drag frame.
    /// </summary>
    Quaternion defaultRotation;
    Quaternion currentRotation;
    float rotationTime = 0;

    /// <summary>
    /// Delay between downloading of two bundles.
    /// We need it for staircase lags fixing.
    /// </summary>
    public static float bundle_loading_delay = 0.03f;

    /// <summary>
    /// True from the start of a rebuild until the model is built or the load is cancelled; the
    /// gender button is ignored while it is set.
    /// </summary>
    bool isAsyncLoadInProgress;
    TimerUnit loadingTimer;

    public bool isNeedShowOnlyModel;

    /// <summary>
    /// List of bundles to load.
    /// </summary>
    public List<string> bundlesForLoad = new List<string>();

    /// <summary>
    /// Acts only while the layer is shown and a model exists; the armor colour change is followed
    /// by ApplySkins, while the weapon and shield setters below make no such call here.
    /// </summary>
    public static void SetArmorColor(int colorId)
    {
        if (instance != null && IsDisplayed<PlayerModelLayer>() &&
            instance.playerModel != null)
        {
            instance.playerModel.SetArmorColor(colorId);
            instance.playerModel.ApplySkins();
        }
    }

    public static void SetWeaponColor(int colorId)
    {
        if (instance != null && IsDisplayed<PlayerModelLayer>() &&
            instance.playerModel != null)
        {
            instance.playerModel.SetWeaponColor(colorId);
        }
    }

    public static void SetShieldColor(int colorId)
    {
        if (instance != null && IsDisplayed<PlayerModelLayer>() &&
            instance.playerModel != null)
        {
            instance.playerModel.SetShieldColor(colorId);
        }
    }

    public static void OnChangeAvatar()
    {
        if (instance != null)
        {
        }
    }

    /// <summary>
    /// Acts only while this layer is displayed.
    /// </summary>
    public static void ShowGenderButton(bool newButtonActiveState)
    {
        if (IsDisplayed<PlayerModelLayer>())
        {
            instance.genderButtonObject.SetActive(true);
        }
    }

    public static void ShowStats()
    {
        if (IsDisplayed<PlayerModelLayer>())
        {
            instance.statsObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each time the layer opens, the flag, gender button and stats are hidden and is_loaded is
    /// cleared, so OnLayerLoadComplete waits for the next MakeLayerLoaded; ShowAdvance turns the
    /// parts it needs back on.
    /// </summary>
    protected override void OnShow()
    {
        instance.miniflag.gameObject.SetActive(false);
        genderButtonObject.SetActive(false);
        statsObject.SetActive(false);
        is_loaded = false;
    }

    /// <summary>
    /// Call after the layer is shown, because OnShow hides the flag. A null advance means the local
    /// player. isNeedShowOnlyModel hides the flag and shadow, shows the ground, makes the
    /// background fully transparent and selects the larger 600 scale.
    /// </summary>
    public static void ShowAdvance(PlayerAdvance advance = null, bool isNeedShowOnlyModel = false)
    {
        instance.isNeedShowOnlyModel = isNeedShowOnlyModel;
        instance.miniflag.gameObject.SetActive(!isNeedShowOnlyModel);

        if(isNeedShowOnlyModel == true)
        {
            instance.shadowObject.SetActive(false);
            instance.groundUnderModel.SetActive(true);
            instance.backgroundImage.color = new Color(1f, 1f, 1f, 0f);
        }
        else
        {
            instance.shadowObject.SetActive(true);
            instance.groundUnderModel.SetActive(false);
            instance.backgroundImage.color = new Color(1f, 1f, 1f, 1f);
        }

        // Instantiate model
        if (advance == null)
        {
            // The local player's model uses the saved durability levels with shadow and forced
            // recreation off, so an unchanged outfit reuses the current model.
            instance.InstantiatePlayerModel(PlayerData.preferences.skins, PlayerData.preferences.weaponDurabilityLevel, PlayerData.preferences.shieldDurabilityLevel, false, false);
            // Battles is wins plus losses; for example, 12 wins and 8 losses show 20 battles and
            // 12 wins.
            instance.text_stats_battles.text = (PlayerData.preferences.countWins + PlayerData.preferences.countLoses).ToString();
            instance.text_stats_wins.text = PlayerData.preferences.countWins.ToString();

            if (!isNeedShowOnlyModel)
            {
                instance.miniflag.playerName = PlayerData.preferences.playerName;
                instance.miniflag.flagFormId = PlayerData.preferences.flagId;
                instance.miniflag.colorId = PlayerData.preferences.flagColor;

                instance.CheckGenderButtonCondition();

                // A clanId of -1 is treated as no clan and clears the clan part of the flag.
                if (PlayerData.preferences.clanId != -1)
                {
                    instance.miniflag.SetClanFlagData(PlayerData.preferences.clanName, PlayerData.preferences.clan.flag);
                }
                else
                {
                    instance.miniflag.SetClanFlagData(string.Empty, null);
                }
            }
        }
        else
        {
            // Another player's model is built with weapon and shield level 0, which maps to equip
            // tier 0 in InstantiatePlayerModelReal.
            instance.InstantiatePlayerModel(new SkinManager(advance.extendedSkin), 0, 0, false, false);
            instance.text_stats_battles.text = (advance.winCount + advance.loseCount).ToString();
            instance.text_stats_wins.text = advance.winCount.ToString();

            if (!isNeedShowOnlyModel)
            {
                instance.miniflag.playerName = advance.name;
                instance.miniflag.flagFormId = advance.flagId;
                instance.miniflag.colorId = advance.flagColor;

                if (!ReferenceEquals(advance.clanFlagData, null))
                {
                    instance.miniflag.SetClanFlagData(advance.clanName, advance.clanFlagData);
                }
                else
                {
                    instance.miniflag.SetClanFlagData(string.Empty, null);
                }
            }
        }

        if (!isNeedShowOnlyModel)
        {
            instance.miniflag.UpdateContent();
        }

        // gender button add
        PlayerData.preferences.onChangeGenderAction += instance.OnChangeGender;
    }

    void CheckGenderButtonCondition()
    {
        // Gender is stored as an int; 1 shows the man icon and any other value shows the woman
        // icon.
        bool isMale = PlayerData.preferences.isMale == 1 ? true : false;
        manIconOnGenderButton.SetActive(isMale);
        womanIconOnGenderButton.SetActive(!isMale);
    }

    /// <summary>
    /// Cancels any pending load by stopping the delay timer and dropping the callback for the head
    /// of the queue, the only bundle requested at a time. The model is then hidden rather than
    /// destroyed, so a later show with the same outfit can reuse it.
    /// </summary>
    protected override void OnFinishHiding()
    {
        if (isAsyncLoadInProgress)
        {
            Timer.Stop(ref loadingTimer);
            if (bundlesForLoad.Count > 0)
            {
                BundleManager.ReleaseEvent(bundlesForLoad[0], AsyncBundleDownloader);
            }
            isAsyncLoadInProgress = false;
            loadingSkin = null;
        }

        // gander btn remove
        PlayerData.preferences.onChangeGenderAction -= OnChangeGender;

        if (playerModel != null && playerModel.modelObject != null)
        {
            playerModel.modelObject.SetActive(false);
        }
    }

    /// <summary>
    /// Instantiates model of player in main menu with weapon and shield.
    /// </summary>
    /// <param name="modelSkins">Model skins.</param>
    /// <param name="weaponLevel">Weapon equipped level.</param>
    /// <param name="shieldLevel">Shield equipped level.</param>
    /// <param name="withShadow">Creates shadow or not.</param>
    public void InstantiatePlayerModel(
        SkinManager modelSkins,
        int weaponLevel,
        int shieldLevel,
        bool withShadow = true,
        bool forceRecreate = false)
    {
        // A rebuild is needed when nothing has been built yet, when forced, or when any listed
        // skin field or the weapon or shield level differs; withShadow is not part of the
        // comparison.
        if (ReferenceEquals(lastUsedSkin, null) ||
            forceRecreate ||
            modelSkins.armorSkin.modelType != lastUsedSkin.armorSkin.modelType ||
            modelSkins.armorSkin.skinNumber != lastUsedSkin.armorSkin.skinNumber ||
            modelSkins.armorSkin.modelPart != lastUsedSkin.armorSkin.modelPart ||
            modelSkins.helmetSkin.skinNumber != lastUsedSkin.helmetSkin.skinNumber ||
            modelSkins.helmetSkin.modelPart != lastUsedSkin.helmetSkin.modelPart ||
            modelSkins.weaponSkin.skinNumber != lastUsedSkin.weaponSkin.skinNumber ||
            modelSkins.weaponSkin.modelPart != lastUsedSkin.weaponSkin.modelPart ||
            modelSkins.shieldSkin.skinNumber != lastUsedSkin.shieldSkin.skinNumber ||
            modelSkins.shieldSkin.modelPart != lastUsedSkin.shieldSkin.modelPart ||
            modelSkins.helmetSkin.isSkin != lastUsedSkin.helmetSkin.isSkin ||
            modelSkins.helmetSkin.catalogIndex != lastUsedSkin.helmetSkin.catalogIndex ||
            weaponLevel != lastUsedWeapon ||
            shieldLevel != lastUsedShield)
        {
            // Start real model loading
            isAsyncLoadInProgress = true;

            // Instantly disable root object of model after start changes
            if (playerModel != null && playerModel.modelObject != null)
            {
                // Hidden at once so the old outfit is not shown while the new one loads.
                playerModel.modelObject.SetActive(false);
            }

            // Remove unnecessary bundles
            Timer.Stop(ref loadingTimer);
            // Cancels an unfinished earlier load before queuing a new one, so its pending callback
            // is not left registered.
            if (bundlesForLoad.Count > 0)
            {
                BundleManager.ReleaseEvent(bundlesForLoad[0], AsyncBundleDownloader);
            }

            // Pack all not downloaded bundles
            bundlesForLoad.Clear();
            // Only bundles not yet loaded are queued, in the order armor, helmet, weapon, shield;
            // if the queue stays empty, the next call builds at once.
            if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.armorSkin.GetBundleName()))
            {
                bundlesForLoad.Add(modelSkins.armorSkin.GetBundleName());
            }
            if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.helmetSkin.GetBundleName()))
            {
                bundlesForLoad.Add(modelSkins.helmetSkin.GetBundleName());
            }
            if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.weaponSkin.GetBundleName()))
            {
                bundlesForLoad.Add(modelSkins.weaponSkin.GetBundleName());
            }
            if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.shieldSkin.GetBundleName()))
            {
                bundlesForLoad.Add(modelSkins.shieldSkin.GetBundleName());
            }

            // Save args for load
            loadingSkin = modelSkins;
            // Saved because the build happens later, when AsyncBundleDownloader finds the queue
            // empty.
            loadingWeapon = weaponLevel;
            loadingShield = shieldLevel;
            loadingShadow = withShadow;
            loadingForceRecreate = forceRecreate;

            // Start async loading
            AsyncBundleDownloader();
        }
        else
        {
            // The outfit is unchanged, so the existing model is reused; playerModel is set
            // together with lastUsedSkin, so it is not null here. A hidden model is shown again
            // after any running load is cancelled.
            if (!playerModel.modelObject.activeSelf)
            {
                // Stop loading
                if (isAsyncLoadInProgress)
                {
                    Timer.Stop(ref loadingTimer);
                    if (bundlesForLoad.Count > 0)
                    {
                        BundleManager.ReleaseEvent(bundlesForLoad[0], AsyncBundleDownloader);
                    }
                    isAsyncLoadInProgress = false;
                }

                playerModel.modelObject.SetActive(true);
            }

            if (isNeedShowOnlyModel)
            {
                playerModel.transform.localScale = Vector3.one * 600f;
            }
            else
            {
                playerModel.transform.localScale = Vector3.one * 405f;
            }

            // Marks the layer loaded at once, because no bundles are needed.
            MakeLayerLoaded();
        }
    }

    /// <summary>
    /// Async bundle downloader
    /// </summary>
    public void AsyncBundleDownloader()
    {
        // Get next not loaded bundle
        if (bundlesForLoad.Count > 0 && BundleManager.IsBundleAlreadyLoaded(bundlesForLoad[0]))
        {
            // Called once directly and then passed as the completion callback of each bundle
            // request. It removes only the head entry per call, and only once that bundle reports
            // loaded.
            bundlesForLoad.RemoveAt(0);
        }

        if (bundlesForLoad.Count > 0)
        {
            // Each request waits bundle_loading_delay seconds, 0.03 by default, so three queued
            // bundles pass through at least three delays.
            loadingTimer = Timer.Add(
                bundle_loading_delay,
                () => BundleManager.GetAssetBundleAsync(bundlesForLoad[0], AsyncBundleDownloader));
        }
        else
        {
            // Finish async loading
            isAsyncLoadInProgress = false;
            // The queue is empty, so the model is built from the saved arguments and any
            // OnLayerLoadComplete waiter is released.
            InstantiatePlayerModelReal(
                loadingSkin,
                loadingWeapon,
                loadingShield,
                loadingShadow,
                loadingForceRecreate);
            MakeLayerLoaded();
        }
    }

    /// <summary>
    /// Real instantiating of player model in main menu with weapon and shield.
    /// </summary>
    /// <param name="modelSkins">Model skins.</param>
    /// <param name="weaponLevel">Weapon equipped level.</param>
    /// <param name="shieldLevel">Shield equipped level.</param>
    /// <param name="withShadow">Creates shadow or not.</param>
    public void InstantiatePlayerModelReal(
        SkinManager modelSkins,
        int weaponLevel,
        int shieldLevel,
        bool withShadow = true,
        bool forceRecreate = false)
    {
        // Destroy old model
        if (playerModel != null)
        {
            // Unfreezes the weapon and shield bundles frozen at the previous build; lastUsedSkin
            // is always set whenever playerModel is.
            lastUsedSkin.weaponSkin.UnFreezeBundle();
            lastUsedSkin.shieldSkin.UnFreezeBundle();

            Destroy(playerModel.modelObject);
        }

        // Records what the new model is built from, for the next comparison in
        // InstantiatePlayerModel.
        lastUsedSkin = new SkinManager(modelSkins);
        lastUsedWeapon = weaponLevel;
        lastUsedShield = shieldLevel;

        playerModel = ModelLoader.InstantiateModelInMainMenu(modelSkins.armorSkin, modelSkins.helmetSkin);
        playerModel.modelObject.transform.localEulerAngles = new Vector3(0f, 150f, 0f);

        playerModel.SetWeaponSkin(modelSkins.weaponSkin);
        playerModel.SetShieldSkin(modelSkins.shieldSkin);
        // Levels map to equip tiers by integer division: levels 0 to 2 give tier 0, 3 to 5 give
        // tier 1, and level 7 gives tier 2.
        playerModel.EquipWeapon(weaponLevel / 3, "Interface");
        playerModel.EquipShield(shieldLevel / 3, "Interface");
        playerModel.ApplySkins();
        // The new weapon and shield bundles stay frozen until the next rebuild unfreezes them.
        modelSkins.weaponSkin.FreezeBundle();
        modelSkins.shieldSkin.FreezeBundle();

        // Disable trail when fight is not instantiated
        playerModel.trailComponent.Use = false;
        playerModel.trailComponent.Emit = false;

        // Transit all equipment to interface layer
        SpriteCreator.MakeInterfaceLayer(playerModel.gameObject, "Interface");

        // The RectTransform lets the model be parented under this UI layer and placed at y -372, z
        // 300 relative to its anchor.
        RectTransform rTransform = playerModel.gameObject.AddComponent<RectTransform>();
        rTransform.SetParent(transform, false);
        rTransform.anchoredPosition3D = new Vector3(00f, -372f, 300f);
        
        if(isNeedShowOnlyModel)
        {
            playerModel.transform.localScale = Vector3.one * 600f;
        }
        else
        {
            playerModel.transform.localScale = Vector3.one * 405f;
        }

        // Captured after placement and scaling; Update eases back to this rotation when a drag
        // ends.
        defaultRotation = playerModel.transform.localRotation;
    }

    #region Mother UI
    public void OnStartDrag()
    {
        // Stores the mouse X at press, so the first Update frame rotates only by the movement
        // since then.
        modelRotationAgle = MouseInput.clickInfo[0].curentMousePositionX;
        touched = true;
    }

    public void OnEndDrag()
    {
        touched = false;
    }
    #endregion

    public void OnChangeGender()
    {
        // destroy model
        if (playerModel != null && playerModel.modelObject != null)
        {
            // The model is hidden before a reload from the current preferences; the gender icons
            // are updated right after.
            if (playerModel.modelObject.activeSelf)
            {
                playerModel.modelObject.SetActive(false);
            }
        }

        InstantiatePlayerModel(PlayerData.preferences.skins, PlayerData.preferences.weaponDurabilityLevel, PlayerData.preferences.shieldDurabilityLevel, false, false);
        CheckGenderButtonCondition();
    }

    public void OnChangeGenderButtonClick()
    {
        // Ignored while a load runs; SetGender receives false when isMale is 1 and true otherwise,
        // which toggles the gender.
        if (!isAsyncLoadInProgress)
        {
            PlayerData.preferences.SetGender(
                PlayerData.preferences.isMale == 1 ? false : true);
        }
    }

    #region Mono
    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (playerModel != null)
        {
            if (touched)
            {
                Vector3 currentAngle = playerModel.transform.localEulerAngles;
                // Yaw drops by the X movement times Screen.width / 1000 times 0.75; for example,
                // 100 pixels on a 2000-pixel-wide screen turns the model by 150 degrees.
                playerModel.transform.localEulerAngles = new Vector3(currentAngle.x,
                    currentAngle.y - ((MouseInput.clickInfo[0].curentMousePositionX - modelRotationAgle) * (Screen.width / 1000f) * 0.75f),
                    currentAngle.z);

                modelRotationAgle = MouseInput.clickInfo[0].curentMousePositionX;

                // Every drag frame restarts the ease and stores the latest rotation as its
                // starting point.
                rotationTime = 0f;
                currentRotation = playerModel.transform.rotation;
            }
            else
            {
                if (playerModel.transform.localRotation != defaultRotation)
                {
                    // rotationTime grows by frame time, and Lerp clamps it at 1, so the model
                    // returns in about one second after release.
                    rotationTime += Time.deltaTime;
                    playerModel.transform.localRotation = Quaternion.Lerp(currentRotation, defaultRotation, rotationTime);
                }
            }
        }
    }
    #endregion

    public void OnLayerLoadComplete(System.Action onComplete)
    {
        // Runs onComplete at once if the layer is already loaded. Otherwise it stores a one-shot
        // handler that clears itself before calling onComplete, and a second call before loading
        // finishes replaces the first handler.
        if (is_loaded)
        {
            onComplete();
            return;
        }
        on_loading_complete = (BaseLayer layer) =>
        {
            on_loading_complete = null;
            onComplete();
        };
    }
}
