/*
 * Holds the state of one battle and drives each round on the client. The local player sends a turn
 * with MadeTurn. When the round result arrives, BattleManager fills zones, animation indices,
 * turnDump and onRoundEndActions, then calls ProcessTurn, which runs start-of-turn skills and
 * starts the animation. OnTurnAnimationComplete runs end-of-turn skills, and once shown cards are
 * cleared OnEndTurn advances the round and either finishes the battle or starts the next turn.
 * Index 0 of playersInBattle is read as player and index 1 as enemy, and the two-entry arrays here
 * follow that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class AdvancedBattle
{
	/// <summary>
	/// One entry of the server's power_data limits list: a range from minValue to maxValue paired
	/// with a text key.
	/// </summary>
	public class PowerLimit
	{
		public float minValue;

		public float maxValue;

		public string textKey;
	}

	/// <summary>
	/// Two entries are expected, since player reads index 0 and enemy reads index 1; both
	/// properties throw until the list holds them.
	/// </summary>
	public List<BattlePlayer> playersInBattle = new List<BattlePlayer>();

	public int[] playerScenario;

	public int[] enemyScenario;

	public int[] playerTargetValues;

	public int[] enemyTargetValues;

	public int targetRoundsCount;

	public bool needShowTrainingGuide;

	public BattleType battleType;

	public BattleLocations battleLocation;

	public int enemyTurnAlgorithm;

	/// <summary>
	/// Outgoing turn fields that MadeTurn rebuilds and OnEndTurn clears. Values are JSON array text
	/// or invariant-culture numbers stored as strings.
	/// </summary>
	public Dictionary<string, string> turnDictionary = new Dictionary<string, string>();

	public string turnData = string.Empty;

	public string battlePoint = "not_set";

	public bool isNotEquipped;

	public bool isNotSkilled;

	public bool isCanUseRageInBattle;

	public float allBattleTime;

	public float disconnectTimer;

	public bool isOnLineBattle;

	public bool isPlayerFirstPressAttack;

	public bool isBattleFinished;

	public bool isBattleStarted;

	public string winnerName;

	/// <summary>
	/// Default power states, replaced by the server's power_states list when hit power data is
	/// sent; the new array takes that list's length.
	/// </summary>
	public float[] randValues = new float[4] { 0.25f, 0.5f, 0.75f, 1f };

	public float waveTime = 1f;

	public float minimalPower = 0.5f;

	public float powerLabelConstantValue = 100f;

	public float powerLabelAdditionalValue = 50f;

	public string powerLabelPostfix = "%";

	public float turnTimer;

	public bool isTurnSendedToOpponent;

	public int roundCount;

	public bool isPlayerExitFormBattle;

	public bool isOpponentLeaveFromBattle;

	public bool isBattleDisconnected;

	public DateTime fightButtonShowTime = DateTime.Now;

	public bool isTimeOutAndNeedHelp;

	public bool isNeedUseRoundLimit;

	public bool isTechnicalWin;

	public bool isNeedShowFriendDialog;

	public bool isNeedShowTimer;

	public bool isNeedInverseServerData;

	public bool isRealPlayer;

	public bool isNeedUsePower;

	public PowerLimit[] powerLimits;

	/// <summary>
	/// Two dumps rebuilt for every round from round data. GetTurnParameter chooses one by which
	/// side attacked first.
	/// </summary>
	public TurnDump[] turnDump;

	/// <summary>
	/// One action table per side, index 0 for player and 1 for enemy. They are refilled from
	/// on_round_end each round and applied in OnEndTurn.
	/// </summary>
	public Dictionary<string, string>[] onRoundEndActions = new Dictionary<string, string>[2]
	{
		new Dictionary<string, string>(),
		new Dictionary<string, string>()
	};

	public BattlePlayer player => playersInBattle[0];

	public BattlePlayer enemy => playersInBattle[1];

	public string GetTurnParameter(int targetPlayer, int playerIndex, string parameterKey)
	{
		string text = string.Empty;
		int num = 0;
		// Picks dump 1 when targetPlayer is the side that attacked first, otherwise dump 0. With
		// isPlayerFirstPressAttack true, targetPlayer 0 reads turnDump[1] and targetPlayer 1 reads
		// turnDump[0]; when it is false, the mapping flips.
		if (targetPlayer == 0 && isPlayerFirstPressAttack || targetPlayer == 1 && !isPlayerFirstPressAttack)
		{
			num = 1;
		}
		// A missing key yields an empty string. turnDump must already have been set by round data.
		if (turnDump[num].players[playerIndex].ContainsKey(parameterKey))
		{
			text = turnDump[num].players[playerIndex][parameterKey];
		}
		return text;
	}

	public void ApplyEndRoundActions()
	{
		// Table i is applied to playersInBattle[i], and keys other than the three below are
		// ignored. Each value must parse as an integer, or int.Parse throws.
		for (int i = 0; i < onRoundEndActions.Length; i++)
		{
			foreach (KeyValuePair<string, string> item in onRoundEndActions[i])
			{
				if (item.Key == "weapon_repair")
				{
					playersInBattle[i].ApplyItemRepair(isWeapon: true, int.Parse(item.Value));
				}
				else if (item.Key == "shield_repair")
				{
					playersInBattle[i].ApplyItemRepair(isWeapon: false, int.Parse(item.Value));
				}
				else if (item.Key == "heal")
				{
					playersInBattle[i].ApplyHealEffect(int.Parse(item.Value));
				}
			}
		}
	}

	public void MadeTurn()
	{
		// Each field is added or overwritten, so a repeated call within a turn sends the latest
		// zones and power.
		if (!turnDictionary.ContainsKey("defend_zones"))
		{
			turnDictionary.Add("defend_zones", ArrayToJson(player.defendZones.ToArray()));
		}
		else
		{
			turnDictionary["defend_zones"] = ArrayToJson(player.defendZones.ToArray());
		}
		if (!turnDictionary.ContainsKey("attack_zones"))
		{
			turnDictionary.Add("attack_zones", ArrayToJson(player.attackZones.ToArray()));
		}
		else
		{
			turnDictionary["attack_zones"] = ArrayToJson(player.attackZones.ToArray());
		}
		if (!turnDictionary.ContainsKey("attack_power"))
		{
			turnDictionary.Add("attack_power", BattleLayer.instance.currentPower.ToString(CultureInfo.InvariantCulture));
		}
		else
		{
			turnDictionary["attack_power"] = BattleLayer.instance.currentPower.ToString(CultureInfo.InvariantCulture);
		}
		// seconds holds the milliseconds elapsed since the fight button time, so 2.5 s of waiting
		// gives "2500".
		if (!turnDictionary.ContainsKey("seconds"))
		{
			turnDictionary.Add("seconds", (DateTime.Now - fightButtonShowTime).TotalMilliseconds.ToString(CultureInfo.InvariantCulture));
		}
		else
		{
			turnDictionary["seconds"] = (DateTime.Now - fightButtonShowTime).TotalMilliseconds.ToString(CultureInfo.InvariantCulture);
		}
		// Restarting the clock here makes the next turn's seconds value count from this send.
		fightButtonShowTime = DateTime.Now;
		GameActivity.SendMessageToGameActivity("turn_data", MiniJSON_maxnick.jsonEncode(turnDictionary));
		// OnEndTurn resets this flag for the next round.
		isTurnSendedToOpponent = true;
	}

	/// <summary>
	/// Builds JSON array text from the ints: {2,4} gives "[2,4]" and an empty array gives "[]".
	/// MadeTurn uses it for the zone lists.
	/// </summary>
	public static string ArrayToJson(int[] array)
	{
		string text = "[";
		for (int i = 0; i < array.Length; i++)
		{
			text += array[i];
			if (i + 1 < array.Length)
			{
				text += ",";
			}
		}
		text += "]";
		return text;
	}

	public void ProcessTurn()
	{
		BattleLayer.HideWaitBar();
		BattleLayer.instance.playersUI[0].ShowSkills(0.75f);
		BattleLayer.instance.playersUI[1].ShowSkills(0.75f);
		foreach (BattlePlayer item in playersInBattle)
		{
			item.PrepareCurrentTurn();
		}
		// Only the opponent's chosen skill is activated here. For the local player, the chosen
		// skill is only reported as a statistics event.
		if (enemy.activatedSkillId != -1)
		{
			enemy.activeSkills[enemy.activatedSkillId].ActivateSkill(Battle.currentBattle.enemy);
		}
		if (player.activatedSkillId != -1)
		{
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.UseActiveSkill, player.activeSkills[player.activatedSkillId].GetSkillId());
		}
		// Start-of-turn skills run before the health checks below, so the zone resets see health
		// as the skills left it.
		ProcessSkills(BaseSkill.ContitionTime.OnProcessTurnStart);
		ApplyShowingCards(0, BaseSkill.ShowingTime.OnTurnStart);
		ApplyShowingCards(1, BaseSkill.ShowingTime.OnTurnStart);
		// A side at zero health has its zones reset. When both sides are down, the side that did
		// not attack first is reset: isPlayerFirstPressAttack true resets enemy, and false resets
		// player.
		if (player.health <= 0 && enemy.health > 0)
		{
			player.actual_turn.ResetZones();
		}
		else if (player.health <= 0 && enemy.health <= 0)
		{
			if (isPlayerFirstPressAttack)
			{
				enemy.actual_turn.ResetZones();
			}
			else
			{
				player.actual_turn.ResetZones();
			}
		}
		else if (player.health > 0 && enemy.health <= 0)
		{
			enemy.actual_turn.ResetZones();
		}
		// Turns are recorded after the resets, so the history holds the reset zones.
		foreach (BattlePlayer item2 in playersInBattle)
		{
			item2.turns.Add(item2.actual_turn);
		}
		CharacterAnimation.StartTurnAnimation(isPlayerFirstPressAttack, false);
		// The smile controller gets the enemy's health fraction; 30 of 120 gives 0.25.
		BotSmileController.OnRoundProcess(CharacterAnimation.isPlayerHitSuccess[0], CharacterAnimation.isPlayerHitSuccess[1], CharacterAnimation.playersAttackIndex[0], CharacterAnimation.playersAttackIndex[1], (float)enemy.health / (float)enemy.maxHelth);
	}

	public void ProcessSkills(BaseSkill.ContitionTime conditionTime)
	{
		// The first pass lets each skill check its conditions, with its owner passed first and the
		// opponent second. Missing players and null slots are skipped.
		for (int i = 0; i < 2; i++)
		{
			if (playersInBattle.Count <= i || playersInBattle[i] == null)
			{
				continue;
			}
			for (int j = 0; j < playersInBattle[i].activeSkills.Count; j++)
			{
				if (playersInBattle[i].activeSkills[j] != null)
				{
					playersInBattle[i].activeSkills[j].CheckSkillConditions(conditionTime, (i == 0) ? player : enemy, (i == 0) ? enemy : player);
				}
			}
		}
		// Effects then apply in four ordered stages, k from 0 to 3. Within a stage, player skills
		// run before enemy skills, so every stage-0 effect of both sides lands before any stage-1
		// effect.
		for (int k = 0; k < 4; k++)
		{
			for (int l = 0; l < 2; l++)
			{
				// Like the condition loop above, this loop skips empty skill slots.
				for (int m = 0; m < playersInBattle[l].activeSkills.Count; m++)
				{
					if (playersInBattle[l].activeSkills[m] != null)
					{
						playersInBattle[l].activeSkills[m].ApplySkillEffect(k, (l == 0) ? player : enemy, (l == 0) ? enemy : player);
					}
				}
			}
		}
	}

	public void ApplyShowingCards(int playerIndex, BaseSkill.ShowingTime currentShowTime)
	{
		// UI slot i matches skill index i. One skill can both grow and drop its card in the same
		// call, and growing comes first.
		for (int i = 0; i < playersInBattle[playerIndex].activeSkills.Count; i++)
		{
			if (playersInBattle[playerIndex].activeSkills[i].IsNeedShowAppliedCard(currentShowTime, (playerIndex == 0) ? player : enemy, (playerIndex == 0) ? enemy : player))
			{
				BattleLayer.instance.playersUI[playerIndex].IncreaseSlot(i);
			}
			if (playersInBattle[playerIndex].activeSkills[i].IsNeedDropAppliedCard(currentShowTime))
			{
				BattleLayer.instance.playersUI[playerIndex].DropDownSlot(i);
			}
		}
	}

	public void OnTurnAnimationComplete()
	{
		// End-of-turn skills and card updates run first. OnEndTurn is passed as the callback that
		// runs once the shown cards are cleared.
		ProcessSkills(BaseSkill.ContitionTime.OnProcessTurnEnd);
		ApplyShowingCards(0, BaseSkill.ShowingTime.OnTurnEnd);
		ApplyShowingCards(1, BaseSkill.ShowingTime.OnTurnEnd);
		CardShower.ClearAllShowedCards(OnEndTurn);
	}

	public void OnEndTurn()
	{
		roundCount++;
		player.SetControlHealth();
		enemy.SetControlHealth();
		// Per-turn limits go back to one attack zone and two defend zones for both sides, with no
		// chosen skill.
		player.activatedSkillId = -1;
		player.availableAttackZones = 1;
		player.availableDefendZones = 2;
		enemy.activatedSkillId = -1;
		enemy.availableAttackZones = 1;
		enemy.availableDefendZones = 2;
		turnDictionary.Clear();
		// End-round actions run after the control health is set and before the local zone lists
		// are cleared.
		ApplyEndRoundActions();
		player.attackZones.Clear();
		player.defendZones.Clear();
		// Health decides a technical win, and only a strictly higher player health wins. On a tie,
		// such as 40 against 40, player health becomes 0 and the enemy wins.
		if (isTechnicalWin)
		{
			if (player.health > enemy.health)
			{
				enemy.health = 0;
				CharacterAnimation.isPlayerWin[0] = true;
				CharacterAnimation.ApplyWinAnimation(isFirstPlayer: true);
			}
			else
			{
				player.health = 0;
				CharacterAnimation.isPlayerWin[1] = true;
				CharacterAnimation.ApplyWinAnimation(isFirstPlayer: false);
			}
		}
		isTurnSendedToOpponent = false;
		// The enemy's flag is checked first, so if both flags are set the enemy is named winner.
		if (CharacterAnimation.isPlayerWin[1])
		{
			winnerName = enemy.alias;
			FinishBattle();
		}
		else if (CharacterAnimation.isPlayerWin[0])
		{
			winnerName = player.alias;
			FinishBattle();
		}
		else
		{
			// With no winner yet, the turn timer restarts half a second above its maximum and the
			// disconnect timer is zeroed.
			turnTimer = BattleCatalog.turnTimerMax + 0.5f;
			disconnectTimer = 0f;
			BattleLayer.OnTurnComplete();
		}
	}

	public void OnMainPlayerWantLeaveFromBattle()
	{
		GameActivity.SendMessageToGameActivity("player_want_leave", string.Empty);
	}

	/// <summary>
	/// win_players is in server order and is mirrored into isPlayerWin as the round data is. The
	/// loser's health is set to zero so the result screen shows a defeat.
	/// </summary>
	public void LeaveConfirmedOnServer(IDictionary finishData)
	{
		IList iList = (IList)finishData["win_players"];
		for (int i = 0; i < iList.Count; i++)
		{
			CharacterAnimation.isPlayerWin[i] = (bool)iList[isNeedInverseServerData ? (1 - i) : i];
		}
		// Any result where index 0 has not won, including both flags false, is shown as the
		// enemy's win.
		if (CharacterAnimation.isPlayerWin[0])
		{
			Battle.currentBattle.winnerName = Battle.currentBattle.player.alias;
			Battle.currentBattle.enemy.health = 0;
			Battle.currentBattle.isPlayerExitFormBattle = true;
		}
		else
		{
			Battle.currentBattle.winnerName = Battle.currentBattle.enemy.alias;
			Battle.currentBattle.player.health = 0;
			Battle.currentBattle.isPlayerExitFormBattle = true;
		}
		Battle.currentBattle.FinishBattle();
	}

	public void StartBattle()
	{
		// Only random-opponent battles show the flags, expanded for four seconds and then
		// collapsed by a timer.
		if (battleType == BattleType.RANDOM_PEOPLE_BATTLE)
		{
			BattleLayer.instance.playersUI[0].flagComponent.Expand();
			BattleLayer.instance.playersUI[1].flagComponent.Expand();
			Timer.Add(4f, delegate
			{
				BattleLayer.instance.playersUI[0].flagComponent.Collapse();
				BattleLayer.instance.playersUI[1].flagComponent.Collapse();
			});
		}
	}

	public void FinishBattle()
	{
		TestMode.EndBattle();
		isBattleStarted = false;
		isBattleFinished = true;
		BotSmileController.Detouch();
		BattleLayer.instance.playersUI[0].flagComponent.isFlagClickable = false;
		BattleLayer.instance.playersUI[0].flagComponent.Collapse();
		BattleLayer.instance.playersUI[1].flagComponent.isFlagClickable = false;
		BattleLayer.instance.playersUI[1].flagComponent.Collapse();
		// A player who left sees the result after 0.1 s instead of 2 s. The win flag comes from
		// the last round data or the leave confirmation.
		if (isPlayerExitFormBattle)
		{
			BattleLayer.ShowWinner(CharacterAnimation.isPlayerWin[0], 0.1f);
		}
		else
		{
			BattleLayer.ShowWinner(CharacterAnimation.isPlayerWin[0], 2f);
		}
		GamePreferences.SavePreferences();
	}

	public void GoToResultMenu()
	{
		// The status change needs a server connection, but battle_finished is sent either way.
		if (MainInterface.isConnectedToServer)
		{
			ServerOperations.ChangeAvailabilityStatus(AvailabilityStatus.Online);
		}
		GameActivity.SendMessageToGameActivity("battle_finished", string.Empty);
	}

	public void LoadingProcess()
	{
		CharacterAnimation.HideCharacters();
		if (MainInterface.isConnectedToServer)
		{
			ServerOperations.UpdateItemsOnServer();
		}
	}
}
