/*
 * Stages the two fighters of a duel and plays each turn by setting animator parameters, with all
 * state held in static two-slot arrays indexed by player 0 and 1. ShowCharacters builds both
 * models, equips weapon and shield meshes that follow durability levels, and registers every
 * animator state name with each model's AnimatorScript; HideCharacters tears them down and
 * releases asset bundles. StartTurnAnimation only resets flags and swings the camera; Update waits
 * for the camera, calls ApplyTurnAnimation for the side that pressed attack first, watches that
 * fighter leave idle and return (or reach a win or death state), then starts the other side. When
 * both sides are done the camera is centred, and once it stops Update reports the turn to the
 * battle. Between turns Update swaps idle poses at random intervals.
 */
using UnityEngine;

/// <summary>
/// Used as a singleton: Awake stores the instance and CreateCharacterModel reparents models under
/// it, so an instance must have woken before ShowCharacters runs.
/// </summary>
public class CharacterAnimation : MonoBehaviour {
    public static CharacterAnimation instance;
    /// <summary>
    /// Five entries, one per entry of InnerColors; these rim colours have alpha 1 while the inner
    /// colours below have alpha 0.
    /// </summary>
    public static Color[] RimColors = new Color[] {
        new Color(0.21568628F, 0.21568628F, 0.21568628F, 1.0F),
        new Color(0.38039216F, 0.30588236F, 0.0F, 1.0F),
        new Color(0.0F, 0.4627451F, 0.11764706F, 1.0F),
        new Color(0.0F, 0.3254902F, 0.45490196F, 1.0F),
        new Color(0.42745098F, 0.0F, 0.47058824F, 1.0F)
    };
    public static Color[] InnerColors = new Color[] {
        new Color(0.49803922F, 0.49803922F, 0.49803922F, 0.0F),
        new Color(1.0F, 0.8666667F, 0.07450981F, 0.0F),
        new Color(0.05882353F, 1.0F, 0.16078432F, 0.0F),
        new Color(0.07450981F, 0.73333335F, 1.0F, 0.0F),
        new Color(0.92156863F, 0.16078432F, 1.0F, 0.0F)
    };

    /// <summary>
    /// Filled per player by CreateCharacterModel; the arrays themselves are allocated in Awake, so
    /// they stay null until an instance has woken.
    /// </summary>
    public static Animator[] charactersAnimator;
    public static AnimatorScript[] charactersScripts;
    /// <summary>
    /// Per-player turn outcome read by ApplyTurnAnimation: for the attacker, true makes the
    /// defender take a hit, false makes it block.
    /// </summary>
    public static bool[] isPlayerHitSuccess = new bool[2];
    /// <summary>
    /// Set for a fighter who wins on this turn; it replaces the hit or block reaction with win and
    /// death animations, steers the camera in StartTurnAnimation, suppresses idle variation and, at
    /// turn end, releases the BattleFinish wait.
    /// </summary>
    public static bool[] isPlayerWin = new bool[2];
    /// <summary>
    /// True on a draft turn, where both fighters attack at once and Update then sends both into a
    /// death animation; copied from the draftState given to StartTurnAnimation.
    /// </summary>
    public static bool isDraft = false;

    /// <summary>
    /// Attack animation variant per player, written to the attacker's AttackIndex and the
    /// defender's EnemyAttackIndex.
    /// </summary>
    public static int[] playersAttackIndex = new int[2];
    public static int[] playersReceiveDamageIndex = new int[2];
    /// <summary>
    /// Also used as the winner's WinIndex, and to pick DieIndex 0 (when it is 0) or 1 for the
    /// loser.
    /// </summary>
    public static int[] playersBlockDamageIndex = new int[2];

    public static int[] weaponsLevelOnStartAnimation = new int[2];
    public static int[] shieldsLevelOnStartAnimation = new int[2];
    /// <summary>
    /// Per-player seconds left before the next random idle pose; it only counts down while that
    /// fighter is in MainIdleState.
    /// </summary>
    private float[] timeToChangeIdleAnimation = new float[2];

    /// <summary>
    /// isTurnAnimationStarted spans from StartTurnAnimation until both players are complete;
    /// isPlayerAnimationStarted turns true once a fighter leaves idle, and
    /// isPlayerAnimationComplete once it is back in idle or in a win or death state.
    /// </summary>
    public static bool isTurnAnimationStarted = false;
    public static bool[] isPlayerAnimationComplete = new bool[2];
    public static bool[] isPlayerAnimationStarted = new bool[2];
    /// <summary>
    /// Set by ApplyTurnAnimation to the side it last animated; Update uses it to choose which
    /// fighter to watch.
    /// </summary>
    public static bool isCurrentPlayerAnimationFirst = true;

    public static ModelLoader[] playersModel = new ModelLoader[2];
    public static bool isPlayersCreated = false;

    /// <summary>
    /// Durability levels of the shield and sword currently equipped; -1 means none yet, which lets
    /// the first equip skip the shatter effect.
    /// </summary>
    public static int[] lastCreatedShieldIndex = new int[2];
    public static int[] lastCreatedSwordIndex = new int[2];

    public static GameObject[] charactersModels = new GameObject[2];

    public static GameObject[] lastShield = new GameObject[2];
    public static GameObject[] lastWeapon = new GameObject[2];

    /// <summary>
    /// isCameraRotating holds the turn back until the camera has reached its point;
    /// isNeedReturnCamera is set once both fighters are done and cleared after the battle has been
    /// told.
    /// </summary>
    public static bool isCameraRotating = false;
    public static bool isNeedReturnCamera = false;

    /// <summary>
    /// Registers the instance and gives each scene instance fresh, empty animator and script slots;
    /// the other static arrays keep their values across instances.
    /// </summary>
    void Awake() {
        instance = this;
        charactersAnimator = new Animator[2];
        charactersScripts = new AnimatorScript[2];
    }



    /// <summary>
    /// Registers every animator state this class drives with the fighter's AnimatorScript, giving
    /// each full state path a short name, then ties each animator bool to the list of short names
    /// that belong to it. Update and the Is helpers query states only by these short names, so a
    /// renamed animator state must be changed here too. Must run before ResetAllTrackedFlags, as
    /// CreateCharacterModel does.
    /// </summary>
    public static void InitAnimationListForPlayer(AnimatorScript animatorScriptOnObject) {
        //Idle
        animatorScriptOnObject.AddAnimationInfo("Base Layer.male_char_idle_2", "MainIdleState");

        animatorScriptOnObject.AddAnimationInfo("Base Layer.male_char_idle_1", "IdleState1");
        animatorScriptOnObject.AddAnimationInfo("Base Layer.male_char_idle_3", "IdleState2");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_02", "IdleState3");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_03", "IdleState4");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_03", "IdleState5");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_04", "IdleState6");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_05", "IdleState7");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_06", "IdleState8");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_07", "IdleState9");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_08", "IdleState10");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_09_s", "IdleState11");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_10_s", "IdleState12");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_11_s", "IdleState13");
        animatorScriptOnObject.AddAnimationInfo("IdleStates.male_char_idle_12_s", "IdleState14");
        // MainIdleState is the state IsPlayingIdle checks and the one the idle timer counts down
        // in.
        animatorScriptOnObject.AddTrackedFlagToAnimation("IsCanGoToIdle", new string[] {
                                                                                            "MainIdleState"
                                                                                       });
        // The variant poses picked through IdleIndex when Update sets IsNeedChangeIdle.
        animatorScriptOnObject.AddTrackedFlagToAnimation("IsNeedChangeIdle", new string[] {
                                                                                            "IdleState1",
                                                                                            "IdleState2",
                                                                                            "IdleState3",
                                                                                            "IdleState4",
                                                                                            "IdleState5",
                                                                                            "IdleState6",
                                                                                            "IdleState7",
                                                                                            "IdleState8",
                                                                                            "IdleState9",
                                                                                            "IdleState10",
                                                                                            "IdleState11",
                                                                                            "IdleState12",
                                                                                            "IdleState13",
                                                                                            "IdleState14"
                                                                                        });


        //Block
        animatorScriptOnObject.AddAnimationInfo("Base Layer.male_char_block_idle", "MainIdleStateInBlock");
        // The guarded idle pose reached through the IsNeedTakeDefendPosition bool.
        animatorScriptOnObject.AddTrackedFlagToAnimation("IsNeedTakeDefendPosition", new string[] {
                                                                                                "MainIdleStateInBlock"
                                                                                   });


        //Attack 1
        animatorScriptOnObject.AddAnimationInfo("Attack_1.male_char_attack_1_up", "Attack1_up");
        animatorScriptOnObject.AddAnimationInfo("Attack_1.male_char_attack_1_mid", "Attack1_mid");
        animatorScriptOnObject.AddAnimationInfo("Attack_1.male_char_attack_1_down", "Attack1_down");

        //Attack 2
        animatorScriptOnObject.AddAnimationInfo("Attack_2.male_char_attack_2_up", "Attack2_up");
        animatorScriptOnObject.AddAnimationInfo("Attack_2.male_char_attack_2_mid", "Attack2_mid");
        animatorScriptOnObject.AddAnimationInfo("Attack_2.male_char_attack_2_down", "Attack2_down");

        //Attack 3
        animatorScriptOnObject.AddAnimationInfo("Attack_3.male_char_attack_slash_jump", "Attack3");

        //Attack 4
        animatorScriptOnObject.AddAnimationInfo("Attack_4.male_char_attack_point_up", "Attack4_up");
        animatorScriptOnObject.AddAnimationInfo("Attack_4.male_char_attack_point_mid", "Attack4_mid");
        animatorScriptOnObject.AddAnimationInfo("Attack_4.male_char_attack_point_down", "Attack4_down");

        //Attack 5
        animatorScriptOnObject.AddAnimationInfo("Attack_5.male_char_attack_slash_left_up", "Attack5_up");
        animatorScriptOnObject.AddAnimationInfo("Attack_5.male_char_attack_slash_left_mid", "Attack5_mid");
        animatorScriptOnObject.AddAnimationInfo("Attack_5.male_char_attack_slash_left_down", "Attack5_down");

        //Attack 6
        animatorScriptOnObject.AddAnimationInfo("Attack_6.male_char_attack_slash_right_up", "Attack6_up");
        animatorScriptOnObject.AddAnimationInfo("Attack_6.male_char_attack_slash_right_mid", "Attack6_mid");
        animatorScriptOnObject.AddAnimationInfo("Attack_6.male_char_attack_slash_right_down", "Attack6_down");

        //Attack 7
        animatorScriptOnObject.AddAnimationInfo("Attack_7.male_char_attack_360_up", "Attack7_up");
        animatorScriptOnObject.AddAnimationInfo("Attack_7.male_char_attack_360_mid", "Attack7_mid");
        animatorScriptOnObject.AddAnimationInfo("Attack_7.male_char_attack_360_down", "Attack7_down");

        //Attack 8
        animatorScriptOnObject.AddAnimationInfo("Attack_8.male_char_attack_slash_up", "Attack8_up");
        animatorScriptOnObject.AddAnimationInfo("Attack_8.male_char_attack_slash_mid", "Attack8_mid");
        animatorScriptOnObject.AddAnimationInfo("Attack_8.male_char_attack_slash_down", "Attack8_down");

        // All attack variants across eight groups; AttackIndex and AttackZone set in
        // ApplyTurnAnimation choose among them, and group 3 has a single variant with no height.
        animatorScriptOnObject.AddTrackedFlagToAnimation("IsNeedAttack", new string[] {
                                                                                    "Attack1_up",
                                                                                    "Attack1_mid",
                                                                                    "Attack1_down",
                                                                                    "Attack2_up",
                                                                                    "Attack2_mid",
                                                                                    "Attack2_down",
                                                                                    "Attack3",
                                                                                    "Attack4_up",
                                                                                    "Attack4_mid",
                                                                                    "Attack4_down",
                                                                                    "Attack5_up",
                                                                                    "Attack5_mid",
                                                                                    "Attack5_down",
                                                                                    "Attack6_up",
                                                                                    "Attack6_mid",
                                                                                    "Attack6_down",
                                                                                    "Attack7_up",
                                                                                    "Attack7_mid",
                                                                                    "Attack7_down",
                                                                                    "Attack8_up",
                                                                                    "Attack8_mid",
                                                                                    "Attack8_down"
                                                                                   });



        //Receive Damage
        animatorScriptOnObject.AddAnimationInfo("OnDamageVariant_1.male_char_impact_up", "ReceiveDamage1_up");
        animatorScriptOnObject.AddAnimationInfo("OnDamageVariant_1.male_char_impact_mid", "ReceiveDamage1_mid");
        animatorScriptOnObject.AddAnimationInfo("OnDamageVariant_1.male_char_impact_down", "ReceiveDamage1_down");

        animatorScriptOnObject.AddAnimationInfo("OnDamageVariant_2.male_char_impact_up", "ReceiveDamage2_up");
        animatorScriptOnObject.AddAnimationInfo("OnDamageVariant_2.male_char_impact_mid", "ReceiveDamage2_mid");
        animatorScriptOnObject.AddAnimationInfo("OnDamageVariant_2.male_char_impact_down", "ReceiveDamage2_down");

        // Two impact sets of up, mid and down, played by the defender when the attacker's hit
        // succeeds.
        animatorScriptOnObject.AddTrackedFlagToAnimation("IsNeedReceiveDamage", new string[] {
                                                                                         "ReceiveDamage1_up",
                                                                                         "ReceiveDamage1_mid",
                                                                                         "ReceiveDamage1_down",
                                                                                         "ReceiveDamage2_up",
                                                                                         "ReceiveDamage2_mid",
                                                                                         "ReceiveDamage2_down",
                                                                                   });


        //Block Damage
        animatorScriptOnObject.AddAnimationInfo("BlockStates.male_char_block_up_impact", "BlockDamage_up");
        animatorScriptOnObject.AddAnimationInfo("BlockStates.male_char_block_mid_impact", "BlockDamage_mid");
        animatorScriptOnObject.AddAnimationInfo("BlockStates.male_char_block_down_impact", "BlockDamage_down");
        // Played by the defender instead of a hit when isPlayerHitSuccess is false for the
        // attacker.
        animatorScriptOnObject.AddTrackedFlagToAnimation("IsNeedBlockDamage", new string[] {
                                                                                                    "BlockDamage_up",
                                                                                                    "BlockDamage_mid",
                                                                                                    "BlockDamage_down"
                                                                                              });


        //Death
        animatorScriptOnObject.AddAnimationInfo("DeathStates.male_char_idle_2", "PrepareDeath");
        animatorScriptOnObject.AddAnimationInfo("DeathStates.male_char_death_0_up", "Death_0_up");
        animatorScriptOnObject.AddAnimationInfo("DeathStates.male_char_death_0_mid", "Death_0_mid");
        animatorScriptOnObject.AddAnimationInfo("DeathStates.male_char_death_0_down", "Death_0_down");
        animatorScriptOnObject.AddAnimationInfo("DeathStates.male_char_death_1_up", "Death_1_up");
        animatorScriptOnObject.AddAnimationInfo("DeathStates.male_char_death_1_mid", "Death_1_mid");
        animatorScriptOnObject.AddAnimationInfo("DeathStates.male_char_death_1_down", "Death_1_down");

        // PrepareDeath plus two death sets chosen by DieIndex; IsPlayingDeathAnimation checks only
        // the six death states, not PrepareDeath.
        animatorScriptOnObject.AddTrackedFlagToAnimation("IsNeedDie", new string[] {
                                                                                    "PrepareDeath",
                                                                                    "Death_0_up",
                                                                                    "Death_0_mid",
                                                                                    "Death_0_down",
                                                                                    "Death_1_up",
                                                                                    "Death_1_mid",
                                                                                    "Death_1_down",
                                                                                   });

        //Win
        animatorScriptOnObject.AddAnimationInfo("Base Layer.male_char_power_up", "Win1");
        animatorScriptOnObject.AddAnimationInfo("Base Layer.male_char_casting", "Win2");

        // Update treats either win state as the end of the winner's part of the turn.
        animatorScriptOnObject.AddTrackedFlagToAnimation("IsNeedWin", new string[] {
                                                                                    "Win1",
                                                                                    "Win2"
                                                                                   });
    }

    // Use this for initialization
    void Start() {
        // Each fighter waits a random 2 to 12 seconds before its first idle swap; for example
        // Random.value 0.25 gives 2 + 2.5 = 4.5 seconds. Separate values let the two fighters
        // switch at different times.
        timeToChangeIdleAnimation[0] = 2.0F + Random.value * 10.0F;
        timeToChangeIdleAnimation[1] = 2.0F + Random.value * 10.0F;
    }

    /// <summary>
    /// Builds one fighter from the battle's skin data and registers its model, animator and script
    /// in the static slots for that player.
    /// </summary>
    public static void CreateCharacterModel(int playerIndex) {
        // Resetting to -1 makes the Updatet calls below treat the current durability level as new,
        // and their prev != -1 check keeps this first equip from spawning a shatter effect.
        lastCreatedShieldIndex[playerIndex] = -1;
        lastCreatedSwordIndex[playerIndex] = -1;

        ModelLoader model = ModelLoader.InstantiateModel(Battle.currentBattle.playersInBattle[playerIndex].skins.armorSkin, Battle.currentBattle.playersInBattle[playerIndex].skins.helmetSkin, playerIndex);

        playersModel[playerIndex] = model;

        model.SetWeaponSkin(Battle.currentBattle.playersInBattle[playerIndex].skins.weaponSkin);
        model.SetShieldSkin(Battle.currentBattle.playersInBattle[playerIndex].skins.shieldSkin);

        // Needs playersModel set just above, since both update methods return without equipping
        // when the model slot is null.
        UpdatetShieldUpgradeMaterials(playerIndex);

        UpdatetSwordUpgradeMaterials(playerIndex);

        model.ApplySkins();

        // Helmet and armour bundles are force-unloaded once ApplySkins has run; weapon and shield
        // bundles, which the Updatet methods equip from again when durability changes, are frozen
        // until HideCharacters unfreezes them.
        BundleManager.ForceUnloadAssetBundle(Battle.currentBattle.playersInBattle[playerIndex].skins.helmetSkin.GetBundleName());
        BundleManager.ForceUnloadAssetBundle(Battle.currentBattle.playersInBattle[playerIndex].skins.armorSkin.GetBundleName());

        Battle.currentBattle.playersInBattle[playerIndex].skins.weaponSkin.FreezeBundle();
        Battle.currentBattle.playersInBattle[playerIndex].skins.shieldSkin.FreezeBundle();

        // The AnimatorScript and Animator sit on a child of the model object; the script must be
        // filled by InitAnimationListForPlayer before its tracked flags are reset.
        charactersScripts[playerIndex] = model.modelObject.GetComponentInChildren<AnimatorScript>();
        InitAnimationListForPlayer(charactersScripts[playerIndex]);

        charactersScripts[playerIndex].ResetAllTrackedFlags(false);

        charactersAnimator[playerIndex] = model.modelObject.GetComponentInChildren<Animator>();
        charactersAnimator[playerIndex].gameObject.SetActive(true);
        // Starts the fighter heading to MainIdleState, which IsPlayingIdle and the idle timer rely
        // on.
        charactersAnimator[playerIndex].SetBool("IsCanGoToIdle", true);

        // Assigning transform.parent keeps the world pose, so the prefab's local position and
        // rotation are saved first and restored afterwards to place the model relative to this
        // object instead.
        Vector3 localPos = model.modelObject.transform.localPosition;

        Vector3 localRot = model.modelObject.transform.localEulerAngles;
        model.modelObject.transform.parent = CharacterAnimation.instance.transform;

        model.modelObject.transform.localPosition = localPos;

        model.modelObject.transform.localEulerAngles = localRot;

        charactersModels[playerIndex] = model.modelObject;
    }

    /// <summary>
    /// Builds both fighters, clears any leftover draft or turn state, then starts the camera's idle
    /// rotation and points it at point 0. isPlayersCreated gates everything in Update.
    /// </summary>
    public static void ShowCharacters() {
        CreateCharacterModel(0);
        CreateCharacterModel(1);

        isPlayersCreated = true;
        isDraft = false;
        isTurnAnimationStarted = false;

        CameraAnimator.StartIdleRotation();

        CameraTurnAnimation.TurnCameraToPoint(0);
    }

    /// <summary>
    /// Re-equips the shield when the player's shield durability level differs from the one last
    /// equipped and returns it, or returns null when nothing changed, the model is missing or the
    /// battle has finished. Example: last equipped 1, battle now reports 2, so level 2 is equipped
    /// and, since 1 is not -1 and 2 &gt; 0, a shatter effect is attached to the new shield. Moving
    /// to level 0 equips it without the effect.
    /// </summary>
    public static GameObject UpdatetShieldUpgradeMaterials(int playerIndex) {
        if (playersModel != null && playersModel[playerIndex] != null &&
            Battle.currentBattle != null && !Battle.currentBattle.isBattleFinished &&
            lastCreatedShieldIndex[playerIndex] != Battle.currentBattle.playersInBattle[playerIndex].currentShieldDurabilityLevel) {
            int prevBattleSheildLevel = lastCreatedShieldIndex[playerIndex];
            lastCreatedShieldIndex[playerIndex] = Battle.currentBattle.playersInBattle[playerIndex].currentShieldDurabilityLevel;

            GameObject shield = playersModel[playerIndex].EquipShield(lastCreatedShieldIndex[playerIndex], "Default");
            lastShield[playerIndex] = shield;

            if (prevBattleSheildLevel != -1 && lastCreatedShieldIndex[playerIndex] > 0) {
                //Add shatter anim
                GameObject destroyFX = (GameObject)GameObject.Instantiate(PrefabLoader.destroyShieldParticlePrefab);
                destroyFX.transform.parent = shield.transform;
                destroyFX.transform.localPosition = Vector3.zero;
                destroyFX.transform.localEulerAngles = Vector3.zero;
                Transform[] children = destroyFX.GetComponentsInChildren<Transform>();
                for (int i = 0; i < children.Length; ++i) {
                    children[i].gameObject.layer = LayerMask.NameToLayer("Interface");
                }
                GameObject.Destroy(destroyFX, 3.0F);
            }

            return shield;
        }

        return null;
    }

    /// <summary>
    /// Same flow as the shield method for the sword: compares currentSwordDurabilityLevel with the
    /// last equipped index, equips through EquipWeapon, stores the result in lastWeapon and adds
    /// the sword shatter effect when the previous index was not -1 and the new one is above 0.
    /// </summary>
    public static GameObject UpdatetSwordUpgradeMaterials(int playerIndex) {
        if (playersModel != null && playersModel[playerIndex] != null &&
            Battle.currentBattle != null && !Battle.currentBattle.isBattleFinished &&
            lastCreatedSwordIndex[playerIndex] != Battle.currentBattle.playersInBattle[playerIndex].currentSwordDurabilityLevel) {
            int prevBattleSheildLevel = lastCreatedSwordIndex[playerIndex];
            lastCreatedSwordIndex[playerIndex] = Battle.currentBattle.playersInBattle[playerIndex].currentSwordDurabilityLevel;

            GameObject weapon = playersModel[playerIndex].EquipWeapon(lastCreatedSwordIndex[playerIndex], "Default");
            lastWeapon[playerIndex] = weapon;

            if (prevBattleSheildLevel != -1 && lastCreatedSwordIndex[playerIndex] > 0) {
                //Add shatter anim
                GameObject destroyFX = (GameObject)GameObject.Instantiate(PrefabLoader.destroySwordParticlePrefab);
                destroyFX.transform.parent = weapon.transform;
                destroyFX.transform.localPosition = Vector3.zero;
                destroyFX.transform.localEulerAngles = Vector3.zero;
                Transform[] children = destroyFX.GetComponentsInChildren<Transform>();
                for (int i = 0; i < children.Length; ++i) {
                    children[i].gameObject.layer = LayerMask.NameToLayer("Interface");
                }
                GameObject.Destroy(destroyFX, 3.0F);
            }

            return weapon;
        }

        return null;
    }

    /// <summary>
    /// Destroys both fighter models when the first animator still exists, then releases bundles and
    /// resets the camera. Unity's overloaded null check makes a destroyed animator or GameObject
    /// count as null here.
    /// </summary>
    public static void HideCharacters() {
        if (charactersAnimator[0] != null && charactersAnimator[0].gameObject != null) {
            if (charactersModels[0] != null) {
                Destroy(charactersModels[0]);
            }
            if (charactersModels[1] != null) {
                Destroy(charactersModels[1]);
            }
        }
        isPlayersCreated = false;

        // Only with exactly two players: both players' weapon and shield bundles are unfrozen,
        // undoing CreateCharacterModel, and the second player's shield and weapon bundles are
        // force-unloaded.
        if (Battle.currentBattle != null && Battle.currentBattle.playersInBattle != null && Battle.currentBattle.playersInBattle.Count == 2) {
            Battle.currentBattle.playersInBattle[0].skins.weaponSkin.UnFreezeBundle();
            Battle.currentBattle.playersInBattle[0].skins.shieldSkin.UnFreezeBundle();

            Battle.currentBattle.playersInBattle[1].skins.weaponSkin.UnFreezeBundle();
            Battle.currentBattle.playersInBattle[1].skins.shieldSkin.UnFreezeBundle();

            BundleManager.ForceUnloadAssetBundle(Battle.currentBattle.playersInBattle[1].skins.shieldSkin.GetBundleName());
            BundleManager.ForceUnloadAssetBundle(Battle.currentBattle.playersInBattle[1].skins.weaponSkin.GetBundleName());
        }

        // The camera goes back to point 0, the same point ShowCharacters uses.
        CameraAnimator.ForceResetCameraAnimation();
        CameraTurnAnimation.TurnCameraToPoint(0);
    }

    public static void TakeDefendPosition() {
        if (charactersAnimator != null) {
        }
    }

    /// <summary>
    /// Both animator slots must already be filled by CreateCharacterModel, since the null check
    /// only covers the array, which Awake always allocates.
    /// </summary>
    public static void TakeIdlePosition() {
        if (charactersAnimator != null) {
            charactersAnimator[0].SetBool("IsCanGoToIdle", true);
            charactersAnimator[1].SetBool("IsCanGoToIdle", true);
        }
    }

    /// <summary>
    /// Folder of a character's inventory models under Inventory/Sword and Inventory/Shield, for
    /// example "Man/Skin_3".
    /// </summary>
    public static string GetPrefabPath(int skinId, int isMale) {
        return (isMale == 1 ? "Man" : "Woman") + "/Skin_" + skinId;
    }

    /// <summary>
    /// Plays the win animation for one fighter outside the turn flow, with WinIndex taken from
    /// playersBlockDamageIndex as in ApplyTurnAnimation; unlike the turn path, it sets nothing on
    /// the opponent.
    /// </summary>
    public static void ApplyWinAnimation(bool isFirstPlayer) {
        int playerIndex = isFirstPlayer ? 0 : 1;

        charactersAnimator[playerIndex].SetBool("IsNeedWin", true);
        charactersAnimator[playerIndex].SetInteger("WinIndex", playersBlockDamageIndex[playerIndex]);
    }

    /// <summary>
    /// Starts one fighter's part of the turn by setting animator parameters on both fighters; the
    /// states then play out and Update detects when they finish. A fighter with no attack zones is
    /// marked done at once and the turn passes to the other side.
    /// </summary>
    public static void ApplyTurnAnimation(bool isFirstPlayer, bool draftState) {
        BotSmileController.EndAnimation(isFirstPlayer);

        isCurrentPlayerAnimationFirst = isFirstPlayer;
        int playerIndex = isFirstPlayer ? 0 : 1;
        int secondPlayerIndex = isFirstPlayer ? 1 : 0;

        // The attacker needs at least one attack zone; only attackZones[0] is read, and the
        // defender is given the attacker's variant as EnemyAttackIndex.
        if (charactersAnimator != null && Battle.currentBattle.playersInBattle[playerIndex].attackZones.Count > 0) {
            charactersAnimator[playerIndex].SetBool("IsNeedAttack", true);
            charactersAnimator[playerIndex].SetInteger("AttackIndex", playersAttackIndex[playerIndex]);

            charactersAnimator[secondPlayerIndex].SetInteger("EnemyAttackIndex", playersAttackIndex[playerIndex]);

            Battle.currentBattle.ApplyShowingCards(playerIndex, BaseSkill.ShowingTime.OnStartAttackAnimation);

            // Folds the attack zone into three animator heights: 0 stays 0, 1 or 2 become 1, any
            // other value becomes 2. Example: attackZones[0] = 4 gives AttackZone 2.
            int attackZone = 0;
            if (Battle.currentBattle.playersInBattle[playerIndex].attackZones[0] == 0) {
                attackZone = 0;
            }
            else if (Battle.currentBattle.playersInBattle[playerIndex].attackZones[0] == 1 || Battle.currentBattle.playersInBattle[playerIndex].attackZones[0] == 2) {
                attackZone = 1;
            }
            else {
                attackZone = 2;
            }

            charactersAnimator[playerIndex].SetInteger("AttackZone", attackZone);

            // On a normal turn the defender gets the same zone as DefendZone and reacts; on a
            // draft turn both fighters attack with the attacker's variant and no reaction is set.
            if (!draftState) {
                charactersAnimator[secondPlayerIndex].SetInteger("DefendZone", attackZone);

                // A winning hit: the winner plays its win state and the defender dies, with
                // DieIndex 0 when the winner's playersBlockDamageIndex is 0 and 1 otherwise.
                if (isPlayerWin[playerIndex]) {
                    charactersAnimator[playerIndex].SetBool("IsNeedWin", true);
                    charactersAnimator[playerIndex].SetInteger("WinIndex", playersBlockDamageIndex[playerIndex]);

                    charactersAnimator[secondPlayerIndex].SetBool("IsNeedDie", true);

                    if (playersBlockDamageIndex[playerIndex] == 0) {
                        charactersAnimator[secondPlayerIndex].SetInteger("DieIndex", 0);
                    }
                    else {
                        charactersAnimator[secondPlayerIndex].SetInteger("DieIndex", 1);
                    }

                    //In this(!) case,play only player anim
                    isPlayerAnimationComplete[secondPlayerIndex] = true;
                    isPlayerAnimationStarted[secondPlayerIndex] = true;
                }
                else {
                    // Otherwise the defender takes the hit or blocks; blocking also shows the
                    // defender's OnStartDefendAnimation cards.
                    if (isPlayerHitSuccess[playerIndex]) {
                        charactersAnimator[secondPlayerIndex].SetBool("IsNeedReceiveDamage", true);
                    }
                    else {
                        charactersAnimator[secondPlayerIndex].SetBool("IsNeedBlockDamage", true);

                        Battle.currentBattle.ApplyShowingCards(secondPlayerIndex, BaseSkill.ShowingTime.OnStartDefendAnimation);
                    }
                }
            }
            else {
                charactersAnimator[secondPlayerIndex].SetBool("IsNeedAttack", true);
                charactersAnimator[secondPlayerIndex].SetInteger("AttackIndex", playersAttackIndex[playerIndex]);
            }
        }
        else {//player cant attack, and animation of this player is complete
            // Reached when this side cannot attack. It recurses into the other side only if that
            // side has not finished, which bounds the recursion: if neither has attack zones,
            // ApplyTurnAnimation(true) marks 0 done and calls ApplyTurnAnimation(false), which
            // marks 1 done and stops because 0 is already complete.
            isPlayerAnimationComplete[playerIndex] = true;
            isPlayerAnimationStarted[playerIndex] = true;

            if (!isPlayerAnimationComplete[secondPlayerIndex]) {
                ApplyTurnAnimation(!isFirstPlayer, draftState);
            }
        }
    }

    /// <summary>
    /// Begins a turn without touching the fighters: records the draft state, clears both players'
    /// started and complete flags and sets isCameraRotating, so Update waits for the camera before
    /// calling ApplyTurnAnimation.
    /// </summary>
    public static void StartTurnAnimation(bool isPlayerFirst, bool draftState) {
        isDraft = draftState;

        isTurnAnimationStarted = true;

        isPlayerAnimationComplete[0] = false;
        isPlayerAnimationComplete[1] = false;

        isPlayerAnimationStarted[0] = false;
        isPlayerAnimationStarted[1] = false;

        isCameraRotating = true;

        // In WoodScene a turn with a winner always uses camera point 3; otherwise a random point
        // from 0 to rotationArray.Length - 1 is picked, since the int Random.Range excludes its
        // upper bound.
        if (CameraTurnRotation.currentLoadedLevel == "WoodScene" && (isPlayerWin[0] || isPlayerWin[1])) {
            CameraTurnAnimation.TurnCameraToPoint(3);
        }
        else {
            CameraTurnAnimation.TurnCameraToPoint(Random.Range(0, CameraTurnAnimation.rotationArray.Length));
        }
    }

    /// <summary>
    /// Counts a fighter as idle only when it is in MainIdleState and none of the three action bools
    /// is still set, so a frame where an action has been requested but the animator has not yet
    /// left idle does not count as idle.
    /// </summary>
    public static bool IsPlayingIdle(int playerIndex) {
        if (charactersAnimator[playerIndex].GetBool("IsNeedAttack") ||
            charactersAnimator[playerIndex].GetBool("IsNeedBlockDamage") ||
            charactersAnimator[playerIndex].GetBool("IsNeedReceiveDamage")) {
            return false;
        }

        return charactersScripts[playerIndex].IsAnimationPlaying("MainIdleState");
    }

    /// <summary>
    /// True only in one of the six death states; PrepareDeath is not counted.
    /// </summary>
    public static bool IsPlayingDeathAnimation(int playerIndex) {
        if (charactersScripts[playerIndex].IsAnimationPlaying("Death_0_up") ||
            charactersScripts[playerIndex].IsAnimationPlaying("Death_0_mid") ||
            charactersScripts[playerIndex].IsAnimationPlaying("Death_0_down") ||
            charactersScripts[playerIndex].IsAnimationPlaying("Death_1_up") ||
            charactersScripts[playerIndex].IsAnimationPlaying("Death_1_mid") ||
            charactersScripts[playerIndex].IsAnimationPlaying("Death_1_down")) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Nothing runs until ShowCharacters has built both fighters. Within a turn the branches below
    /// take over across frames in order: camera wait, first attacker, second attacker, camera
    /// return, then the report to the battle.
    /// </summary>
    void Update() {
        if (isPlayersCreated) {
            if (isTurnAnimationStarted && !isCameraRotating) {
                if (!isDraft) {
                    // A fighter's part has two stages: first it must leave idle (started), then it
                    // is complete once both fighters are idle again, so the defender's reaction
                    // has also ended, or once it reaches a win or death state.
                    if (isCurrentPlayerAnimationFirst && !isPlayerAnimationComplete[0]) {
                        if (!isPlayerAnimationStarted[0]) {
                            if (!IsPlayingIdle(0)) {
                                isPlayerAnimationStarted[0] = true;
                            }
                        }
                        else if ((IsPlayingIdle(0) && IsPlayingIdle(1)) || (charactersScripts[0].IsAnimationPlaying("Win1") || charactersScripts[0].IsAnimationPlaying("Win2") || IsPlayingDeathAnimation(0))) {
                            isPlayerAnimationComplete[0] = true;
                            InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.PlayerAnimComplete);

                            // After player 0 finishes, the enemy's part starts only if its first
                            // attack zone is set and not -1; otherwise player 1 is marked complete
                            // straight away. ApplyTurnAnimation(false) also flips
                            // isCurrentPlayerAnimationFirst, so the next frame watches player 1 in
                            // the branch below.
                            if (Battle.currentBattle.enemy.attackZones.Count > 0 && Battle.currentBattle.enemy.attackZones[0] != -1) {
                                if (!isPlayerAnimationComplete[1]) {
                                    ApplyTurnAnimation(false, isDraft);
                                }
                            }
                            else if (Battle.currentBattle.enemy.attackZones.Count == 0 || (Battle.currentBattle.enemy.attackZones.Count > 0 && Battle.currentBattle.enemy.attackZones[0] == -1)) {
                                isPlayerAnimationComplete[1] = true;
                                InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.OpponentAnimComplete);
                            }
                        }
                    }
                    else if (!isCurrentPlayerAnimationFirst && !isPlayerAnimationComplete[1]) {
                        if (!isPlayerAnimationStarted[1]) {
                            if (!IsPlayingIdle(1)) {
                                isPlayerAnimationStarted[1] = true;
                            }
                        }
                        else if ((IsPlayingIdle(1) && IsPlayingIdle(0)) || charactersScripts[1].IsAnimationPlaying("Win1") || charactersScripts[1].IsAnimationPlaying("Win2") || IsPlayingDeathAnimation(1)) {
                            isPlayerAnimationComplete[1] = true;
                            InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.OpponentAnimComplete);

                            if (Battle.currentBattle.player.attackZones.Count > 0 && Battle.currentBattle.player.attackZones[0] != -1) {
                                if (!isPlayerAnimationComplete[0]) {
                                    ApplyTurnAnimation(true, isDraft);
                                }
                            }
                            else if (Battle.currentBattle.player.attackZones.Count == 0 || (Battle.currentBattle.player.attackZones.Count > 0 && Battle.currentBattle.player.attackZones[0] == -1)) {
                                isPlayerAnimationComplete[0] = true;
                                InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.PlayerAnimComplete);
                            }
                        }
                    }
                }
                else {//draft
                    // In a draft both fighters are tracked together. As soon as each leaves idle
                    // after its attack is requested, it is sent to death variant 0 with
                    // EnemyAttackIndex 1, and it is complete once idle, in a win state or dying.
                    for (int i = 0; i < 2; ++i) {
                        if (!isPlayerAnimationStarted[i]) {
                            if (!IsPlayingIdle(i)) {
                                isPlayerAnimationStarted[i] = true;

                                charactersAnimator[i].SetBool("IsNeedDie", true);
                                charactersAnimator[i].SetInteger("DieIndex", 0);
                                charactersAnimator[i].SetInteger("EnemyAttackIndex", 1);
                            }
                        }
                        else if (IsPlayingIdle(i) || charactersScripts[i].IsAnimationPlaying("Win1") || charactersScripts[i].IsAnimationPlaying("Win2") || IsPlayingDeathAnimation(i)) {
                            isPlayerAnimationComplete[i] = true;
                        }
                    }
                    // Both waits are released on every frame this draft branch runs, not only once
                    // the fighters finish.
                    InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.PlayerAnimComplete);
                    InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.OpponentAnimComplete);
                }

                // Both sides done: the camera is sent back to centre and the turn closes; the
                // battle is told only once that camera move has ended, below.
                if (isPlayerAnimationComplete[0] && isPlayerAnimationComplete[1]) {
                    isNeedReturnCamera = true;
                    CameraAnimator.TurnCenter(false);

                    isTurnAnimationStarted = false;
                }
            }
            else if (isTurnAnimationStarted && isCameraRotating) {
                // The camera has reached its turn point, so the side that pressed attack first
                // starts; ApplyTurnAnimation passes to the other side itself if that one cannot
                // attack.
                if (!CameraAnimator.IsCameraRotating()) {
                    isCameraRotating = false;

                    ApplyTurnAnimation(Battle.currentBattle.isPlayerFirstPressAttack, isDraft);
                }
            }
            else if (!isTurnAnimationStarted && !isCameraRotating && !isNeedReturnCamera && !isPlayerWin[0] && !isPlayerWin[1]) {
                for (int i = 0; i < 2; ++i) {
                    if (charactersScripts[i].IsAnimationPlaying("MainIdleState")) {
                        if (timeToChangeIdleAnimation[i] <= 0) {
                            charactersAnimator[i].SetBool("IsNeedChangeIdle", true);
                            // IdleIndex comes from 3 to 13, as Random.Range with ints excludes 14;
                            // the timer is then refilled with 2 to 12 seconds as in Start.
                            charactersAnimator[i].SetInteger("IdleIndex", Random.Range(3, 14));
                            timeToChangeIdleAnimation[i] = 2.0F + Random.value * 10.0F;
                        }
                        else {
                            timeToChangeIdleAnimation[i] -= Time.deltaTime;
                        }
                    }
                }
            }

            // Checked every frame a return is pending, including the frame it was set if the
            // camera is not rotating then. With a winner the BattleFinish wait is released before
            // OnTurnAnimationComplete, and clearing the flag makes the battle hear of the turn
            // only once.
            if (isNeedReturnCamera && !CameraAnimator.IsCameraRotating()) {
                if (isPlayerWin[0] || isPlayerWin[1]) {
                    InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.BattleFinish);
                }
                Battle.currentBattle.OnTurnAnimationComplete();
                isNeedReturnCamera = false;
            }
        }

    }
}
