using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
	/// <summary>
	/// Sends each server battle command to its handler. Unknown command types are ignored.
	/// </summary>
	public static void MessageListener(IDictionary messageData)
	{
		string text = (string)messageData["battle_command_type"];
		switch (text)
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

	/// <summary>
	/// Numbers from the JSON arrive as double, so every int or enum goes through (int)(double).
	/// </summary>
	public static void StartNewBattle(IDictionary battleData)
	{
		// Battle type 1 starts the two-power setup. The type value is then reused as the
		// BattleType enum below.
		if ((int)(double)battleData["battle_type"] == 1)
		{
			BattleStarter.InitBattle(isOnlineBattle: true);
		}
		else
		{
			BattleStarter.InitBattle(isOnlineBattle: false);
		}
		if (TestMode.isTestBattle)
		{
			TestMode.StartTestBatle(battleData);
			return;
		}
		Battle.currentBattle.battleType = (BattleType)(int)(double)battleData["battle_type"];
		Battle.currentBattle.battleLocation = (BattleLocations)(int)(double)battleData["battle_location"];
		Battle.currentBattle.isNeedShowFriendDialog = Catalogs.GetIntField(battleData, "need_friend_dialog", 0) == 1;
		// Only these three types count as a fight against a real person.
		if (Battle.currentBattle.battleType == BattleType.CHAT_PEOPLE_BATTLE || Battle.currentBattle.battleType == BattleType.FRIEND_BATTLE || Battle.currentBattle.battleType == BattleType.RANDOM_PEOPLE_BATTLE)
		{
			Battle.currentBattle.isRealPlayer = true;
		}
		// The power settings replace the defaults on AdvancedBattle. The number of randValues and
		// limits follows the server lists.
		if (battleData.Contains("is_need_use_hit_power"))
		{
			Battle.currentBattle.isNeedUsePower = (bool)battleData["is_need_use_hit_power"];
			IDictionary iDictionary = (IDictionary)battleData["power_data"];
			IList iList = (IList)iDictionary["power_states"];
			Battle.currentBattle.minimalPower = (float)(double)iDictionary["minimal_power"];
			Battle.currentBattle.waveTime = (float)(double)iDictionary["wave_time"];
			Battle.currentBattle.randValues = new float[iList.Count];
			for (int i = 0; i < iList.Count; i++)
			{
				Battle.currentBattle.randValues[i] = (float)(double)iList[i];
			}
			IDictionary iDictionary2 = (IDictionary)iDictionary["power_label_data"];
			Battle.currentBattle.powerLabelConstantValue = (float)(double)iDictionary2["constant_value"];
			Battle.currentBattle.powerLabelAdditionalValue = (float)(double)iDictionary2["additional_value"];
			Battle.currentBattle.powerLabelPostfix = (string)iDictionary2["label_postfix"];
			IList iList2 = (IList)iDictionary["limits"];
			Battle.currentBattle.powerLimits = new AdvancedBattle.PowerLimit[iList2.Count];
			for (int j = 0; j < Battle.currentBattle.powerLimits.Length; j++)
			{
				Battle.currentBattle.powerLimits[j] = new AdvancedBattle.PowerLimit();
				IDictionary iDictionary3 = (IDictionary)iList2[j];
				Battle.currentBattle.powerLimits[j].minValue = (float)(double)iDictionary3["min_value"];
				Battle.currentBattle.powerLimits[j].maxValue = (float)(double)iDictionary3["max_value"];
				Battle.currentBattle.powerLimits[j].textKey = (string)iDictionary3["text_key"];
			}
		}
		if (battleData.Contains("is_need_timer"))
		{
			Battle.currentBattle.isNeedShowTimer = (bool)battleData["is_need_timer"];
		}
		if (battleData.Contains("scenario_data"))
		{
			IDictionary iDictionary4 = (IDictionary)battleData["scenario_data"];
			IList iList3 = (IList)iDictionary4["player_scenario"];
			Battle.currentBattle.playerScenario = new int[iList3.Count];
			for (int k = 0; k < iList3.Count; k++)
			{
				Battle.currentBattle.playerScenario[k] = (int)(double)iList3[k];
			}
			IList iList4 = (IList)iDictionary4["enemy_scenario"];
			Battle.currentBattle.enemyScenario = new int[iList4.Count];
			for (int l = 0; l < iList4.Count; l++)
			{
				Battle.currentBattle.enemyScenario[l] = (int)(double)iList4[l];
			}
			IList iList5 = (IList)battleData["player_target_percents"];
			Battle.currentBattle.playerTargetValues = new int[iList5.Count];
			for (int m = 0; m < iList5.Count; m++)
			{
				Battle.currentBattle.playerTargetValues[m] = (int)(double)iList5[m];
			}
			IList iList6 = (IList)battleData["enemy_target_percents"];
			Battle.currentBattle.enemyTargetValues = new int[iList6.Count];
			for (int n = 0; n < iList6.Count; n++)
			{
				Battle.currentBattle.enemyTargetValues[n] = (int)(double)iList6[n];
			}
			// A missing target_rounds_count falls back to 0, and training counts only when it
			// equals exactly 1.
			Battle.currentBattle.targetRoundsCount = Catalogs.GetIntField(iDictionary4, "target_rounds_count", 0);
			Battle.currentBattle.needShowTrainingGuide = Catalogs.GetIntField(iDictionary4, "training", 0) == 1;
		}
		else
		{
			Battle.currentBattle.playerScenario = null;
			Battle.currentBattle.enemyScenario = null;
			Battle.currentBattle.needShowTrainingGuide = false;
		}
		IList iList7 = (IList)battleData["players"];
		// player_index 1 means the server lists the local player second. The pair is swapped so
		// slot 0 is always the local player, and every round message is then mirrored through
		// isNeedInverseServerData.
		if (Catalogs.GetIntField(battleData, "player_index", 0) == 1)
		{
			Battle.currentBattle.isNeedInverseServerData = true;
			BattleStarter.InitPlayers(BattlePlayer.GetPlayerFromDictionary((IDictionary)iList7[1]), BattlePlayer.GetPlayerFromDictionary((IDictionary)iList7[0]));
		}
		else
		{
			BattleStarter.InitPlayers(BattlePlayer.GetPlayerFromDictionary((IDictionary)iList7[0]), BattlePlayer.GetPlayerFromDictionary((IDictionary)iList7[1]));
		}
		if (battleData.Contains("current_round"))
		{
			Battle.currentBattle.roundCount = (int)(double)battleData["current_round"];
		}
		if (Battle.currentBattle.battleType == BattleType.TOURNAMENT_BATTLE)
		{
			string[] array = new string[2] { "Tournament_0", "Tournament_1" };
			int num = (int)Battle.currentBattle.battleLocation;
			// A location past the two tournament scenes falls back to the first one, for example
			// location 5 loads "Tournament_0".
			if (num >= array.Length)
			{
				num = 0;
			}
			BattleStarter.LoadScene(array[num]);
		}
		else if (Battle.currentBattle.battleType == BattleType.GUARDIAN_BATTLE || Battle.currentBattle.battleType == BattleType.CLAN_GUARDIAN_BATTLE)
		{
			BattleStarter.LoadScene("Tournament_1");
		}
		else if (Battle.currentBattle.battleType == BattleType.RANDOM_PEOPLE_BATTLE)
		{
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
				// The enemy's gender goes first, then the local player's.
				BotSmileController.Attach(Battle.currentBattle.playersInBattle[1].gender, Battle.currentBattle.playersInBattle[0].gender);
			}
		}
		else
		{
			string levelName = BattleStarter.arenaNames[(int)Battle.currentBattle.battleLocation];
			BattleStarter.LoadScene(levelName);
		}
	}

	/// <summary>
	/// Every per-player list is read at index 1 - i when inverting, which assumes exactly two
	/// entries. After the swap, index 0 is always the local player.
	/// </summary>
	public static void OnRoundDataReceived(IDictionary roundData)
	{
		bool isNeedInverseServerData = Battle.currentBattle.isNeedInverseServerData;
		// The server gives this flag from its first player's view, so it is flipped when the
		// players are swapped.
		Battle.currentBattle.isPlayerFirstPressAttack = (bool)roundData["is_first_player"];
		if (isNeedInverseServerData)
		{
			Battle.currentBattle.isPlayerFirstPressAttack = !Battle.currentBattle.isPlayerFirstPressAttack;
		}
		IList iList = (IList)roundData["attack_animations"];
		for (int i = 0; i < iList.Count; i++)
		{
			CharacterAnimation.playersAttackIndex[i] = (int)(double)iList[isNeedInverseServerData ? (1 - i) : i];
		}
		IList iList2 = (IList)roundData["block_animations"];
		for (int j = 0; j < iList2.Count; j++)
		{
			CharacterAnimation.playersBlockDamageIndex[j] = (int)(double)iList2[isNeedInverseServerData ? (1 - j) : j];
		}
		IList iList3 = (IList)roundData["receive_damage_animations"];
		for (int k = 0; k < iList3.Count; k++)
		{
			CharacterAnimation.playersReceiveDamageIndex[k] = (int)(double)iList3[isNeedInverseServerData ? (1 - k) : k];
		}
		IList iList4 = (IList)roundData["players"];
		for (int l = 0; l < iList4.Count; l++)
		{
			IDictionary iDictionary = (IDictionary)iList4[isNeedInverseServerData ? (1 - l) : l];
			// The zones are cleared and rebuilt from the server data. stylize: false adds them
			// without the visual styling.
			Battle.currentBattle.playersInBattle[l].activatedSkillId = (int)(double)iDictionary["skill_id"];
			Battle.currentBattle.playersInBattle[l].defendZones.Clear();
			IList iList5 = (IList)iDictionary["defend_zones"];
			for (int m = 0; m < iList5.Count; m++)
			{
				Battle.currentBattle.playersInBattle[l].AddDefendZone((int)(double)iList5[m], isNeedRedrawZone: false);
			}
			Battle.currentBattle.playersInBattle[l].attackZones.Clear();
			IList iList6 = (IList)iDictionary["attack_zones"];
			for (int n = 0; n < iList6.Count; n++)
			{
				Battle.currentBattle.playersInBattle[l].AddAttackZone((int)(double)iList6[n], isNeedRedrawZone: false);
			}
		}
		IDictionary iDictionary2 = (IDictionary)roundData["turn_dump"];
		IList iList7 = (IList)iDictionary2["is_hit_success"];
		for (int num = 0; num < iList7.Count; num++)
		{
			CharacterAnimation.isPlayerHitSuccess[num] = (bool)iList7[isNeedInverseServerData ? (1 - num) : num];
		}
		IList iList8 = (IList)iDictionary2["is_player_win"];
		for (int num2 = 0; num2 < iList8.Count; num2++)
		{
			CharacterAnimation.isPlayerWin[num2] = (bool)iList8[isNeedInverseServerData ? (1 - num2) : num2];
		}
		if (roundData.Contains("is_technical_win"))
		{
			Battle.currentBattle.isTechnicalWin = (bool)roundData["is_technical_win"];
		}
		IList iList9 = (IList)iDictionary2["hits"];
		// A new dump is made each round, so the Add calls below never meet keys left over from an
		// earlier round.
		Battle.currentBattle.turnDump = new TurnDump[2];
		Battle.currentBattle.turnDump[0] = new TurnDump();
		Battle.currentBattle.turnDump[1] = new TurnDump();
		for (int num3 = 0; num3 < iList9.Count; num3++)
		{
			IList iList10 = (IList)iList9[num3];
			for (int num4 = 0; num4 < iList10.Count; num4++)
			{
				IDictionary iDictionary3 = (IDictionary)iList10[isNeedInverseServerData ? (1 - num4) : num4];
				foreach (DictionaryEntry item in iDictionary3)
				{
					Battle.currentBattle.turnDump[num3].players[num4].Add(item.Key.ToString(), item.Value.ToString());
				}
			}
		}
		IList iList11 = (IList)iDictionary2["on_round_end"];
		for (int num5 = 0; num5 < iList11.Count; num5++)
		{
			// Cleared before filling, because Add would throw on a key kept from the previous
			// round.
			Battle.currentBattle.onRoundEndActions[num5].Clear();
			IDictionary iDictionary4 = (IDictionary)iList11[isNeedInverseServerData ? (1 - num5) : num5];
			foreach (DictionaryEntry item2 in iDictionary4)
			{
				Battle.currentBattle.onRoundEndActions[num5].Add(item2.Key.ToString(), item2.Value.ToString());
			}
		}
		// Runs only after all round data is stored, because ProcessTurn reads the hit, win and
		// dump data.
		Battle.currentBattle.ProcessTurn();
	}

	public static void SwapIntArrays(ref int[] arrayFirst, ref int[] arraySecond)
	{
		int[] array = arrayFirst;
		arrayFirst = arraySecond;
		arraySecond = array;
	}
}
