/*
 * Prepares and tears down the resources a fight needs, using static state that every caller
 * shares. ActionAfterLoadingLevel destroys the old effect objects. It then either queues the
 * scene, lightmap and both fighters' skin bundles (while a battle is running) or unloads the
 * opponent's skins (once it has finished), and hands the queue to RecursiveLoadBundles. That
 * method loads the bundles one at a time, places the camera and runs the caller's callback.
 * PreloadSomeTexturesAndResources warms atlases, prefabs, sounds, effect objects and skill effects
 * for currentBattle. Update accumulates fight time, and BattleInvitationListener accepts or
 * declines invitations depending on isReadyToFight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every member except Update is static, so its state is shared by all instances and by code that
/// never touches the component.
/// </summary>
public class Battle : MonoBehaviour
{
    public enum StartBattleType
    {
        BattleWithBot,
        TrainingBattle,
        RandomBattle,
        BattleWithFriend,
        TournamentBot,
        CampaignBot,
        TournamentRandomPeople,
        FirstRandomBot,
        BattleWithLoserBot,
        BattleWithChatRandomPeople,
        BattleWithLord
    }

    /// <summary>
    /// A null value means there is no battle, and bundle loading and unloading then skip all
    /// battle-specific bundles.
    /// </summary>
    public static AdvancedBattle currentBattle;
    public static StartBattleType startBattleType;

    public static int enemyServerId;

    public static GameObject loadingSprite;
    public static GameObject loadingBackground;

    public static Action invite_accept_delegate;

    public static GameObject hitParticle;
    static GameObject particleObject;
    public static GameObject newBlood;
    public static GameObject newBlood2;

    /// <summary>
    /// This is the only condition BattleInvitationListener checks before accepting an invitation.
    /// </summary>
    public static bool isReadyToFight = false;

    public static bool CALCULATOR_MODE = false;
    public static int durabilityLevelDifference = 100;
    public static int weaponUpgradeStep = 100;

    /// <summary>
    /// This is a FIFO queue that RecursiveLoadBundles consumes from index 0.
    /// ActionAfterLoadingLevel clears it first, so a new call drops anything left over from an
    /// earlier one.
    /// </summary>
    public static List<string> bundlesForLoad = new List<string>();

    public static void ActionAfterLoadingLevel(Action newDelegate)
    {
        // The previous effect objects are destroyed here so they do not survive into the new
        // level; PreloadSomeTexturesAndResources recreates them.
        Destroy(hitParticle);
        Destroy(newBlood);
        Destroy(newBlood2);
        Destroy(particleObject);
        bundlesForLoad.Clear();
        if (SceneLoader.instance.isNeedLoadFromAssetBundle)
        {
            // During a running battle ten bundles are queued in load order: the scene, its
            // lightmaps, then armor, helmet, weapon and shield for fighter 0 and fighter 1. For
            // example, a scene bundle "arena" with a quality that prints as "High" yields
            // "arena_lightmaps_high".
            if (currentBattle != null && !currentBattle.isBattleFinished)
            {
                bundlesForLoad.Add(SceneLoader.instance.sceneBundleName);
                bundlesForLoad.Add(SceneLoader.instance.sceneBundleName + "_lightmaps_" + MapWheelLightmapLoader.GetLighmapQuality().ToString().ToLower());
                bundlesForLoad.Add(currentBattle.playersInBattle[0].skins.armorSkin.GetBundleName());
                bundlesForLoad.Add(currentBattle.playersInBattle[0].skins.helmetSkin.GetBundleName());
                bundlesForLoad.Add(currentBattle.playersInBattle[0].skins.weaponSkin.GetBundleName());
                bundlesForLoad.Add(currentBattle.playersInBattle[0].skins.shieldSkin.GetBundleName());
                bundlesForLoad.Add(currentBattle.playersInBattle[1].skins.armorSkin.GetBundleName());
                bundlesForLoad.Add(currentBattle.playersInBattle[1].skins.helmetSkin.GetBundleName());
                bundlesForLoad.Add(currentBattle.playersInBattle[1].skins.weaponSkin.GetBundleName());
                bundlesForLoad.Add(currentBattle.playersInBattle[1].skins.shieldSkin.GetBundleName());
            }
            else if (currentBattle != null)
            {
                // After a finished battle only the skins of the fighter at index 1 are
                // force-unloaded, so the fighter at index 0 keeps theirs. Sprites are then removed
                // from every atlas except the four listed.
                BundleManager.ForceUnloadAssetBundle(currentBattle.playersInBattle[1].skins.armorSkin.GetBundleName());
                BundleManager.ForceUnloadAssetBundle(currentBattle.playersInBattle[1].skins.helmetSkin.GetBundleName());
                BundleManager.ForceUnloadAssetBundle(currentBattle.playersInBattle[1].skins.weaponSkin.GetBundleName());
                BundleManager.ForceUnloadAssetBundle(currentBattle.playersInBattle[1].skins.shieldSkin.GetBundleName());
                BundleSprite.RemoveWithExclude(new string[] { "newui_icons", "newui_gold_digits", "newui_navigation_panel_atlas", "newui_titles" });
            }
        }
        // This runs after the destroys and unloads above so that their assets can actually be
        // released.
        Resources.UnloadUnusedAssets();
        RecursiveLoadBundles(newDelegate);
    }

    public static void RecursiveLoadBundles(Action newDelegate)
    {
        // This is the base case, reached once every queued bundle has loaded. The callback runs
        // whether or not bundle loading is enabled.
        if (bundlesForLoad.Count == 0)
        {
            CameraPosition.SetPositionForScene(Application.loadedLevelName);
            if (SceneLoader.instance.isNeedLoadFromAssetBundle)
            {
                if (currentBattle != null && !currentBattle.isBattleFinished)
                {
                    // In LoaderScene no scene prefab is loaded and the callback runs immediately.
                    // Elsewhere it runs only after LoadScenePrefab completes.
                    if (SceneManager.GetActiveScene().name != "LoaderScene")
                    {
                        SceneLoader.instance.LoadScenePrefab(() =>
                        {
                            if (newDelegate != null)
                            {
                                newDelegate();
                            }
                        });
                    }
                    else if (newDelegate != null)
                    {
                        newDelegate();
                    }
                }
                else if (newDelegate != null)
                {
                    newDelegate();
                }
            }
            else if (newDelegate != null)
            {
                newDelegate();
            }
        }
        else
        {
            // Each completion removes the finished bundle and recurses, so bundles load strictly
            // one after another. Ten queued bundles mean ten sequential async loads, then the base
            // case.
            BundleManager.GetAssetBundleAsync(bundlesForLoad[0], () =>
            {
                bundlesForLoad.RemoveAt(0);
                RecursiveLoadBundles(newDelegate);
            });
        }
    }

    public enum CommandType
    {
        Unknown = 0,
        NewBattle = 1
    }

    public static void PreloadSomeTexturesAndResources()
    {
        if (!SpriteCreator.IsAtlaInfoLoaded("Atlases/BloodParticle"))
        {
            SpriteCreator.LoadAtlasInfo("Atlases/BloodParticle", false);
        }

        if (!SpriteCreator.IsAtlaInfoLoaded("Atlases/BloodParticleGreen"))
        {
            SpriteCreator.LoadAtlasInfo("Atlases/BloodParticleGreen", false);
        }
        // Loads inventory prefabs for both fighters' skin index and gender.
        if (currentBattle != null)
        {
            PrefabLoader.LoadInventoryPrefabs(currentBattle.player.skinIndex, currentBattle.player.gender, currentBattle.enemy.skinIndex, currentBattle.enemy.gender);
        }
        PrefabLoader.LoadHitsAndDestroyParticles();

        PlaySound.PreloadSound("Equipment/Wooden/Udar v schit");
        PlaySound.PreloadSound("Equipment/Wooden/Udar v derevo_02");

        PlaySound.PreloadSound("Equipment/sword shield 1");
        PlaySound.PreloadSound("Equipment/sword shield 2");
        PlaySound.PreloadSound("Equipment/sword shield 3");

        PlaySound.PreloadSound("shouts/protection/Man/voice protect_1");
        PlaySound.PreloadSound("shouts/protection/Man/voice protect_2");
        PlaySound.PreloadSound("shouts/protection/Man/voice protect_3");

        PlaySound.PreloadSound("shouts/protection/Woman/voice protect_1");
        PlaySound.PreloadSound("shouts/protection/Woman/voice protect_2");
        PlaySound.PreloadSound("shouts/protection/Woman/voice protect_3");

        PlaySound.PreloadSound("shouts/injury/Man/voice hurt_1");
        PlaySound.PreloadSound("shouts/injury/Man/voice hurt_2");
        PlaySound.PreloadSound("shouts/injury/Man/voice hurt_3");

        PlaySound.PreloadSound("shouts/injury/Woman/voice hurt_1");
        PlaySound.PreloadSound("shouts/injury/Woman/voice hurt_2");
        PlaySound.PreloadSound("shouts/injury/Woman/voice hurt_3");
        PlaySound.PreloadSound("shouts/injury/Woman/voice hurt_4");
        PlaySound.PreloadSound("shouts/injury/Woman/voice hurt_5");

        // Old instances are destroyed before new ones are made, so repeated calls do not pile up
        // effect objects.
        Destroy(hitParticle);
        Destroy(newBlood);
        Destroy(newBlood2);
        Destroy(particleObject);
        hitParticle = Instantiate(Resources.Load("Character_new/EffectModels/hitEffect4Base_new") as GameObject);
        particleObject = SpriteCreator.createTexturedSprite("Shield_", new Vector2(0.5f, 0.5f), Resources.Load("Character_new/Materials/ShieldSplash") as Material, false, new Vector2(0.5f, 0.5f), false, false);
        newBlood = SpriteCreator.CreateSpriteFromAtlas("Spawn", "Atlases/BloodParticle", "blood_01.png", 0.25f);
        newBlood2 = SpriteCreator.CreateSpriteFromAtlas("Spawn", "Atlases/BloodParticleGreen", "blood_01.png", 0.25f);

        // These instances are created without being stored, so nothing here destroys them later.
        Instantiate(PrefabLoader.destroyShieldParticlePrefab);
        Instantiate(PrefabLoader.destroySwordParticlePrefab);


        if (currentBattle != null)
        {
            // The player has three active skill slots, and empty slots are skipped. Because this
            // method is static, the coroutines run on UIBase.instance.
            for (int i = 0; i < 3; ++i)
            {
                if (currentBattle.player.activeSkills[i].skillId != BaseSkill.SkillsNames.BaseSkill)
                {
                    UIBase.instance.StartCoroutine(currentBattle.player.activeSkills[i].PreloadEffect());
                }
            }
        }

        GameObject cardFailEffect = Instantiate(Resources.Load("SkillEffects/prefab/card_fail")) as GameObject;
        GameObject starEmitter = Instantiate(Resources.Load("Prefabs/star_emitter")) as GameObject;
    }


    /// <summary>
    /// Takes a stored push message of the form "type;data" and hands the data to the listener of
    /// that type.
    /// </summary>
    public static void MessageReceiver(string message)
    {
        int separatorIndex = message.IndexOf(';');
        string messageType = separatorIndex < 0 ? message : message.Substring(0, separatorIndex);
        string messageData = separatorIndex < 0 ? string.Empty : message.Substring(separatorIndex + 1);
        if (messageType == "BattleInviteNotifiction")
        {
            BattleInvitationListener(messageData);
        }
    }

    /// <summary>
    /// A player still waiting for an opponent when the matchmaking time runs out fights a bot.
    /// </summary>
    public static void StartOfflineBattleTimer()
    {
        Timer.Add(BattleCatalog.maxWaitOnlineBattleTimer, delegate ()
        {
            if (isReadyToFight && (currentBattle == null || currentBattle.isBattleFinished))
            {
                isReadyToFight = false;
                if (MainInterface.isConnectedToServer)
                {
                    ServerOperations.SendToServerReadyToBattleStatus(false, null);
                }
                int location = UnityEngine.Random.Range(0, BattleStarter.arenaNames.Length);
                StartOfflineBattle(false, BattleStarter.arenaNames[location], UnityEngine.Random.Range(0, SkinCatalog.catalog.Length), "Bot", location, PlayerData.preferences.level);
            }
        });
    }

    public static void StartOfflineBattle(bool isCampaignBattle, string sceneName, int botSkinIndex, string botName, int stageIndex, int botLevel)
    {
        startBattleType = isCampaignBattle ? StartBattleType.CampaignBot : StartBattleType.BattleWithBot;
        BattleStarter.InitBattle(false);
        currentBattle.battleType = isCampaignBattle ? BattleType.MONSTER_BATTLE : BattleType.RANDOM_BOT_BATTLE;
        int location = Array.IndexOf(BattleStarter.arenaNames, sceneName);
        currentBattle.battleLocation = (BattleLocations)(location < 0 ? 0 : location);
        BattlePlayer bot = new BattlePlayer(botName);
        bot.skinIndex = botSkinIndex;
        bot.experienceLevel = botLevel;
        bot.algorithms.characterAlgorithm = BattlePlayer.CharacterAlgorithm.RandomBot;
        if (isCampaignBattle)
        {
            foreach (BattlePlayer.CharacterAlgorithm algorithm in Enum.GetValues(typeof(BattlePlayer.CharacterAlgorithm)))
            {
                bot.algorithms.characterAlgorithm = algorithm;
                if (bot.IsMonster() && bot.GetMonsterIndex() == (int)currentBattle.battleLocation)
                {
                    break;
                }
            }
        }
        BattleStarter.InitPlayers(CreateMainPlayer(), bot);
        BattleStarter.LoadScene(sceneName);
    }

    public static void StartTournamentGameWithBot(int botIndex, int weaponLevel, int shieldLevel, int[] botSkills)
    {
        startBattleType = StartBattleType.TournamentBot;
        BattleStarter.InitBattle(false);
        currentBattle.battleType = BattleType.TOURNAMENT_BATTLE;
        BattlePlayer bot = new BattlePlayer(botIndex < TournamentManager.players.Count ? TournamentManager.players[botIndex].playerNameMesh.text : "Bot");
        bot.algorithms.characterAlgorithm = BattlePlayer.CharacterAlgorithm.TournamentBot;
        bot.currentSwordDurabilityLevel = Mathf.Max(weaponLevel, 0);
        bot.currentShieldDurabilityLevel = Mathf.Max(shieldLevel, 0);
        for (int i = 0; i < botSkills.Length; i++)
        {
            bot.activeSkills.Add(BaseSkill.CreateSkill((BaseSkill.SkillsNames)botSkills[i]));
        }
        BattleStarter.InitPlayers(CreateMainPlayer(), bot);
        BattleStarter.LoadScene("Tournament_0");
    }

    static BattlePlayer CreateMainPlayer()
    {
        PlayerData preferences = PlayerData.preferences;
        BattlePlayer mainPlayer = new BattlePlayer(preferences.playerName);
        mainPlayer.avatarData = preferences.avatarData;
        mainPlayer.flagIndex = preferences.flagId;
        mainPlayer.gender = preferences.isMale == 1 ? 1 : 0;
        mainPlayer.experienceLevel = preferences.level;
        mainPlayer.skins = preferences.skins;
        mainPlayer.currentSwordDurabilityLevel = preferences.weaponDurabilityLevel;
        mainPlayer.currentShieldDurabilityLevel = preferences.shieldDurabilityLevel;
        for (int i = 0; i < preferences.activeSkills.Length; i++)
        {
            mainPlayer.activeSkills.Add(BaseSkill.CreateSkill((BaseSkill.SkillsNames)preferences.activeSkills[i]));
        }
        return mainPlayer;
    }

    public static void BattleInvitationListener(string serverData)
    {
        // When there is no connection to the server, no reply is sent at all.
        if (MainInterface.isConnectedToServer)
        {
            if (isReadyToFight)
            {
                // The accept callback runs before the acceptance is sent to the server.
                if (invite_accept_delegate != null)
                {
                    invite_accept_delegate();
                }
                ServerOperations.SendBattleInvitationConfirm(true);
            }
            else
            {
                ServerOperations.SendBattleInvitationConfirm(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A disconnected battle freezes the timer.
        if (currentBattle != null && currentBattle.isBattleDisconnected)
        {
            return;
        }

        // Time counts only between start and finish, summing frame deltas in seconds; for example,
        // sixty frames of 0.0167 add about one second.
        if (currentBattle != null && currentBattle.isBattleStarted &&
            !currentBattle.isBattleFinished)
        {
            currentBattle.allBattleTime += Time.deltaTime;
        }
    }
}
