/*
 * Receives battle messages from the game activity and turns them into battle state.
 * MessageListener dispatches on battle_command_type. StartNewBattle configures a new battle from
 * server data and picks the scene to load. OnRoundDataReceived copies each round result into
 * CharacterAnimation and the current battle, then calls ProcessTurn. When the local player is the
 * server's index 1, isNeedInverseServerData is set at battle start and each later per-player list
 * is read mirrored with 1 - i, placing the local player at index 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
	public static void MessageListener(IDictionary messageData)
	{
		// Unknown command types are ignored, and a leave confirmation with no current battle is
		// dropped.
		string commandType = (string)messageData["battle_command_type"];
		switch (commandType)
		{
		case "new_battle":
			CharacterAnimation.HideCharacters();
			StartNewBattle((IDictionary)messageData["data"]);
			break;
		case "round_data":
			OnRoundDataReceived((IDictionary)messageData["data"]);
			break;
		case "leave_accepted":
			if (Battle.currentBattle != null)
			{
				Battle.currentBattle.LeaveConfirmedOnServer((IDictionary)messageData["data"]);
			}
			break;
		default:
			break;
		}
	}

	public static void StartNewBattle(IDictionary battleData)
	{
		// Numbers are unboxed as double before narrowing, because a boxed double cannot be unboxed
		// straight to int. Battle type 1 selects online initialisation.
		if ((int)(double)battleData["battle_type"] == 1)
		{
			BattleStarter.InitBattle(isOnlineBattle: true);
		}
		else
		{
			BattleStarter.InitBattle(isOnlineBattle: false);
		}
		// Test battles hand the data to TestMode and return, so none of the settings below are
		// applied.
		if (TestMode.isTestBattle)
		{
			TestMode.StartTestBatle(battleData);
			return;
		}
		Battle.currentBattle.battleType = (BattleType)(int)(double)battleData["battle_type"];
		Battle.currentBattle.battleLocation = (BattleLocations)(int)(double)battleData["battle_location"];
		Battle.currentBattle.isNeedShowFriendDialog = Catalogs.GetIntField(battleData, "need_friend_dialog", 0) == 1;
		// Only set to true here; other battle types leave the existing value.
		if (Battle.currentBattle.battleType == BattleType.CHAT_PEOPLE_BATTLE || Battle.currentBattle.battleType == BattleType.FRIEND_BATTLE || Battle.currentBattle.battleType == BattleType.RANDOM_PEOPLE_BATTLE)
		{
			Battle.currentBattle.isRealPlayer = true;
		}
		// Hit power settings are read only when this key exists. randValues is reallocated to the
		// length of power_states, and powerLimits to the length of limits.
		if (battleData.Contains("is_need_use_hit_power"))
		{
			Battle.currentBattle.isNeedUsePower = (bool)battleData["is_need_use_hit_power"];
			IDictionary powerData = (IDictionary)battleData["power_data"];
			IList powerStates = (IList)powerData["power_states"];
			Battle.currentBattle.minimalPower = (float)(double)powerData["minimal_power"];
			Battle.currentBattle.waveTime = (float)(double)powerData["wave_time"];
			Battle.currentBattle.randValues = new float[powerStates.Count];
			for (int i = 0; i < powerStates.Count; i++)
			{
				Battle.currentBattle.randValues[i] = (float)(double)powerStates[i];
			}
			IDictionary powerLabelData = (IDictionary)powerData["power_label_data"];
			Battle.currentBattle.powerLabelConstantValue = (float)(double)powerLabelData["constant_value"];
			Battle.currentBattle.powerLabelAdditionalValue = (float)(double)powerLabelData["additional_value"];
			Battle.currentBattle.powerLabelPostfix = (string)powerLabelData["label_postfix"];
			IList limitList = (IList)powerData["limits"];
			Battle.currentBattle.powerLimits = new AdvancedBattle.PowerLimit[limitList.Count];
			for (int j = 0; j < Battle.currentBattle.powerLimits.Length; j++)
			{
				Battle.currentBattle.powerLimits[j] = new AdvancedBattle.PowerLimit();
				IDictionary limitData = (IDictionary)limitList[j];
				Battle.currentBattle.powerLimits[j].minValue = (float)(double)limitData["min_value"];
				Battle.currentBattle.powerLimits[j].maxValue = (float)(double)limitData["max_value"];
				Battle.currentBattle.powerLimits[j].textKey = (string)limitData["text_key"];
			}
		}
		if (battleData.Contains("is_need_timer"))
		{
			Battle.currentBattle.isNeedShowTimer = (bool)battleData["is_need_timer"];
		}
		// Target percents are read from battleData itself, not from scenario_data. Without
		// scenario data, the scenarios become null and the guide is off, while the target values
		// and targetRoundsCount keep what they held.
		if (battleData.Contains("scenario_data"))
		{
			IDictionary scenarioData = (IDictionary)battleData["scenario_data"];
			IList playerScenarioList = (IList)scenarioData["player_scenario"];
			Battle.currentBattle.playerScenario = new int[playerScenarioList.Count];
			for (int k = 0; k < playerScenarioList.Count; k++)
			{
				Battle.currentBattle.playerScenario[k] = (int)(double)playerScenarioList[k];
			}
			IList enemyScenarioList = (IList)scenarioData["enemy_scenario"];
			Battle.currentBattle.enemyScenario = new int[enemyScenarioList.Count];
			for (int l = 0; l < enemyScenarioList.Count; l++)
			{
				Battle.currentBattle.enemyScenario[l] = (int)(double)enemyScenarioList[l];
			}
			IList playerTargetPercents = (IList)battleData["player_target_percents"];
			Battle.currentBattle.playerTargetValues = new int[playerTargetPercents.Count];
			for (int m = 0; m < playerTargetPercents.Count; m++)
			{
				Battle.currentBattle.playerTargetValues[m] = (int)(double)playerTargetPercents[m];
			}
			IList enemyTargetPercents = (IList)battleData["enemy_target_percents"];
			Battle.currentBattle.enemyTargetValues = new int[enemyTargetPercents.Count];
			for (int n = 0; n < enemyTargetPercents.Count; n++)
			{
				Battle.currentBattle.enemyTargetValues[n] = (int)(double)enemyTargetPercents[n];
			}
			Battle.currentBattle.targetRoundsCount = Catalogs.GetIntField(scenarioData, "target_rounds_count", 0);
			Battle.currentBattle.needShowTrainingGuide = Catalogs.GetIntField(scenarioData, "training", 0) == 1;
		}
		else
		{
			Battle.currentBattle.playerScenario = null;
			Battle.currentBattle.enemyScenario = null;
			Battle.currentBattle.needShowTrainingGuide = false;
		}
		IList playerList = (IList)battleData["players"];
		// When the server puts the local player at index 1, the two entries are passed swapped and
		// the inverse flag is set, so later round data is mirrored to match.
		if (Catalogs.GetIntField(battleData, "player_index", 0) == 1)
		{
			Battle.currentBattle.isNeedInverseServerData = true;
			BattleStarter.InitPlayers(BattlePlayer.GetPlayerFromDictionary((IDictionary)playerList[1]), BattlePlayer.GetPlayerFromDictionary((IDictionary)playerList[0]));
		}
		else
		{
			BattleStarter.InitPlayers(BattlePlayer.GetPlayerFromDictionary((IDictionary)playerList[0]), BattlePlayer.GetPlayerFromDictionary((IDictionary)playerList[1]));
		}
		// The round count is taken from the server when given; otherwise it is left as it was.
		if (battleData.Contains("current_round"))
		{
			Battle.currentBattle.roundCount = (int)(double)battleData["current_round"];
		}
		// Tournament locations beyond the two scene names fall back to index 0, so location 3
		// loads Tournament_0.
		if (Battle.currentBattle.battleType == BattleType.TOURNAMENT_BATTLE)
		{
			string[] tournamentScenes = new string[2] { "Tournament_0", "Tournament_1" };
			int locationIndex = (int)Battle.currentBattle.battleLocation;
			if (locationIndex >= tournamentScenes.Length)
			{
				locationIndex = 0;
			}
			BattleStarter.LoadScene(tournamentScenes[locationIndex]);
		}
		else if (Battle.currentBattle.battleType == BattleType.GUARDIAN_BATTLE || Battle.currentBattle.battleType == BattleType.CLAN_GUARDIAN_BATTLE)
		{
			BattleStarter.LoadScene("Tournament_1");
		}
		else if (Battle.currentBattle.battleType == BattleType.RANDOM_PEOPLE_BATTLE)
		{
			// A direct invite loads MainScene instead of the location's arena. The smile
			// controller is attached with the enemy's gender first and the player's second.
			if (battleData.Contains("is_direct_invite") && (bool)battleData["is_direct_invite"])
			{
				BattleStarter.LoadScene("MainScene");
			}
			else
			{
				BattleStarter.LoadScene(BattleStarter.arenaNames[(int)Battle.currentBattle.battleLocation]);
			}
			if (battleData.Contains("is_need_attach_smile_controller") && (bool)battleData["is_need_attach_smile_controller"])
			{
				BotSmileController.Attach(Battle.currentBattle.playersInBattle[1].gender, Battle.currentBattle.playersInBattle[0].gender);
			}
		}
		else
		{
			string levelName = BattleStarter.arenaNames[(int)Battle.currentBattle.battleLocation];
			BattleStarter.LoadScene(levelName);
		}
	}

	public static void OnRoundDataReceived(IDictionary roundData)
	{
		// Each per-player list below is read at 1 - i when inverted, so with the local player at
		// server index 1, entry 0 here reads the server's entry 1. is_first_player is flipped the
		// same way so it stays relative to the local player.
		bool isNeedInverseServerData = Battle.currentBattle.isNeedInverseServerData;
		Battle.currentBattle.isPlayerFirstPressAttack = (bool)roundData["is_first_player"];
		if (isNeedInverseServerData)
		{
			Battle.currentBattle.isPlayerFirstPressAttack = !Battle.currentBattle.isPlayerFirstPressAttack;
		}
		IList attackAnimations = (IList)roundData["attack_animations"];
		for (int i = 0; i < attackAnimations.Count; i++)
		{
			CharacterAnimation.playersAttackIndex[i] = (int)(double)attackAnimations[isNeedInverseServerData ? (1 - i) : i];
		}
		IList blockAnimations = (IList)roundData["block_animations"];
		for (int j = 0; j < blockAnimations.Count; j++)
		{
			CharacterAnimation.playersBlockDamageIndex[j] = (int)(double)blockAnimations[isNeedInverseServerData ? (1 - j) : j];
		}
		IList receiveDamageAnimations = (IList)roundData["receive_damage_animations"];
		for (int k = 0; k < receiveDamageAnimations.Count; k++)
		{
			CharacterAnimation.playersReceiveDamageIndex[k] = (int)(double)receiveDamageAnimations[isNeedInverseServerData ? (1 - k) : k];
		}
		// Zones are cleared and rebuilt from server data without redrawing, replacing the local
		// selection. skill_id gives the chosen skill, where -1 means none, as ProcessTurn checks.
		IList playerList = (IList)roundData["players"];
		for (int l = 0; l < playerList.Count; l++)
		{
			IDictionary playerData = (IDictionary)playerList[isNeedInverseServerData ? (1 - l) : l];
			Battle.currentBattle.playersInBattle[l].activatedSkillId = (int)(double)playerData["skill_id"];
			Battle.currentBattle.playersInBattle[l].defendZones.Clear();
			IList defendZones = (IList)playerData["defend_zones"];
			for (int m = 0; m < defendZones.Count; m++)
			{
				Battle.currentBattle.playersInBattle[l].AddDefendZone((int)(double)defendZones[m], isNeedRedrawZone: false);
			}
			Battle.currentBattle.playersInBattle[l].attackZones.Clear();
			IList attackZones = (IList)playerData["attack_zones"];
			for (int n = 0; n < attackZones.Count; n++)
			{
				Battle.currentBattle.playersInBattle[l].AddAttackZone((int)(double)attackZones[n], isNeedRedrawZone: false);
			}
		}
		IDictionary turnDumpData = (IDictionary)roundData["turn_dump"];
		IList hitSuccessList = (IList)turnDumpData["is_hit_success"];
		for (int successIndex = 0; successIndex < hitSuccessList.Count; successIndex++)
		{
			CharacterAnimation.isPlayerHitSuccess[successIndex] = (bool)hitSuccessList[isNeedInverseServerData ? (1 - successIndex) : successIndex];
		}
		IList playerWinList = (IList)turnDumpData["is_player_win"];
		for (int winIndex = 0; winIndex < playerWinList.Count; winIndex++)
		{
			CharacterAnimation.isPlayerWin[winIndex] = (bool)playerWinList[isNeedInverseServerData ? (1 - winIndex) : winIndex];
		}
		// This flag is updated only when present; otherwise an earlier value carries over.
		if (roundData.Contains("is_technical_win"))
		{
			Battle.currentBattle.isTechnicalWin = (bool)roundData["is_technical_win"];
		}
		// turnDump gets two fresh entries each round. The outer hits index is kept as sent, while
		// the per-player index inside is mirrored. Values are stored with ToString, so a boolean
		// comes back from GetTurnParameter as "True" or "False".
		IList hitsList = (IList)turnDumpData["hits"];
		Battle.currentBattle.turnDump = new TurnDump[2];
		Battle.currentBattle.turnDump[0] = new TurnDump();
		Battle.currentBattle.turnDump[1] = new TurnDump();
		for (int dumpIndex = 0; dumpIndex < hitsList.Count; dumpIndex++)
		{
			IList turnHits = (IList)hitsList[dumpIndex];
			for (int playerIndex = 0; playerIndex < turnHits.Count; playerIndex++)
			{
				IDictionary playerHitData = (IDictionary)turnHits[isNeedInverseServerData ? (1 - playerIndex) : playerIndex];
				foreach (DictionaryEntry hitEntry in playerHitData)
				{
					Battle.currentBattle.turnDump[dumpIndex].players[playerIndex].Add(hitEntry.Key.ToString(), hitEntry.Value.ToString());
				}
			}
		}
		// Each side's table is cleared before refilling, so Add meets no keys left from the
		// previous round.
		IList roundEndList = (IList)turnDumpData["on_round_end"];
		for (int endPlayerIndex = 0; endPlayerIndex < roundEndList.Count; endPlayerIndex++)
		{
			Battle.currentBattle.onRoundEndActions[endPlayerIndex].Clear();
			IDictionary roundEndData = (IDictionary)roundEndList[isNeedInverseServerData ? (1 - endPlayerIndex) : endPlayerIndex];
			foreach (DictionaryEntry actionEntry in roundEndData)
			{
				Battle.currentBattle.onRoundEndActions[endPlayerIndex].Add(actionEntry.Key.ToString(), actionEntry.Value.ToString());
			}
		}
		// ProcessTurn runs only after all round state above is set, since it reads the zones and
		// animation results written here.
		Battle.currentBattle.ProcessTurn();
	}

	/// <summary>
	/// Swaps the two array references held by the callers' variables and leaves the arrays'
	/// contents untouched.
	/// </summary>
	public static void SwapIntArrays(ref int[] arrayFirst, ref int[] arraySecond)
	{
		int[] oldFirst = arrayFirst;
		arrayFirst = arraySecond;
		arraySecond = oldFirst;
	}
}
