/*
 * Sets up a battle in three steps. InitBattle creates a fresh AdvancedBattle in
 * Battle.currentBattle and resets its counters and flags. InitPlayers installs two players at
 * indices 0 and 1. LoadScene opens the battle menu scene and starts the fight once loading
 * finishes. InitPlayers and the LoadScene callback dereference Battle.currentBattle, so a battle
 * must exist first.
 */
using UnityEngine;
using System.Collections;

public class BattleStarter
{
	public static string[] arenaNames = new string[10]{"WoodScene",
														"Bull_arena",
														"OrcArena",
														"BoneScene",
														"Egipt_Arena",
														"Swamp_arena",
														"Stone_arena",
														"Lich_arena",
														"EagleArena",
														"MagmaScene",};
	
	public static System.Collections.IDictionary tempBotData = null;
    /// <summary>
    /// Starts as the literal "not_set" rather than null.
    /// </summary>
    public static string lastActivatedMapPoint = "not_set";

    /// <summary>
    /// Replaces any previous battle object, discarding its state. The turn timer starts at
    /// BattleCatalog.turnTimerMax, and the availability status is sent only while connected to the
    /// server.
    /// </summary>
    public static void InitBattle(bool isOnlineBattle)
    {
        MainInterface.lastOpenedInterface = "MainMenu";
        Battle.currentBattle = new AdvancedBattle();
        Battle.currentBattle.isOnLineBattle = isOnlineBattle;
        Battle.currentBattle.roundCount = 0;
        Battle.currentBattle.allBattleTime = 0;
        Battle.currentBattle.disconnectTimer = 0;
        Battle.currentBattle.turnTimer = BattleCatalog.turnTimerMax;
        Battle.currentBattle.isBattleFinished = false;
        Battle.currentBattle.isBattleStarted = true;
        Battle.currentBattle.isPlayerExitFormBattle = false;
        Battle.currentBattle.isOpponentLeaveFromBattle = false;
        Battle.currentBattle.isBattleDisconnected = false;
        Battle.currentBattle.isNotSkilled = false;
        Battle.currentBattle.isNotEquipped = false;
        Battle.currentBattle.turnDictionary.Clear();
        FinishBattleMenu.isGoingToMainMenuStarted = false;
        CharacterAnimation.isNeedReturnCamera = false;
        if(MainInterface.isConnectedToServer) ServerOperations.ChangeAvailabilityStatus(AvailabilityStatus.InGame);
    }
	
	/// <summary>
	/// Sets playerIndex to match each list position, which BattlePlayer uses to find itself in
	/// playersInBattle and in the CharacterAnimation arrays. IndependedTime skills are processed
	/// only once both players are in place.
	/// </summary>
	public static void InitPlayers(BattlePlayer firstPlayer, BattlePlayer secondPlayer)
	{
		Battle.currentBattle.playersInBattle.Clear();
		Battle.currentBattle.playersInBattle.Add(firstPlayer);
        Battle.currentBattle.playersInBattle.Add(secondPlayer);
        Battle.currentBattle.playersInBattle[0].playerIndex = 0;
        Battle.currentBattle.playersInBattle[1].playerIndex = 1;
		Battle.currentBattle.ProcessSkills(BaseSkill.ContitionTime.IndependedTime);
    }
	
	public static void LoadScene(string sceneName)
    {
        // The localized win label bundle is chosen here so the sprite cleanup below keeps the
        // right one.
        string winLabelBundleName = Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian ? "newui_winlabelatlas" : "newui_winlabelatlas_en";
        // Preloading is scheduled 0.75 seconds ahead only for an existing, unfinished battle.
        if (Battle.currentBattle != null && !Battle.currentBattle.isBattleFinished)
        {
            Timer.Add(0.75f, delegate ()
            {
                Battle.PreloadSomeTexturesAndResources();
            });
        }
        GoogleAnalytics.StartTimingEvent("interface", "battle");
        BaseMenu.AsyncShowWithLoader<BattleMenuUI>(sceneName, delegate ()
        {
            // Runs after the scene loads. Unloads sprites outside the listed bundles, shows the
            // characters in defend pose, and clears isReadyToFight before StartBattle. Ends the
            // timing event opened above.
            BundleSprite.RemoveWithExclude(new string[] { "newui_titles", "newui_icons", "newui_itemicons_skills", "newui_battlemenu", winLabelBundleName, "newui_gold_digits", "newui_navigation_panel_atlas", "newui_help_hand" });
            BundleManager.ForceUnloadAllBundlesForLow();
            CharacterAnimation.ShowCharacters();
            CharacterAnimation.TakeDefendPosition();
            Battle.isReadyToFight = false;
            Battle.currentBattle.StartBattle();
            GoogleAnalytics.EndTimingEvent("interface", "battle", string.Empty);
        });
    }
}
