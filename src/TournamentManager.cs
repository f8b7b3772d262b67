/*
 * Runs the client side of a server-hosted tournament through static state shared by every caller.
 * RegisterInTournament asks the server for a tournament and seat, and StartTournament charges the
 * stake, builds the grid of TournamentPlayer components and publishes the local row. After that,
 * health changes go out through UpdateTournamentGrid, and TournamentMessageReceiver handles pushed
 * commands such as grid updates, bot games and the finish. OnTournamentWon pays the prize when the
 * server reports a win for this seat.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TournamentManager 
{
	/// <summary>
	/// Cast to int, the order indexes stakeSizes and prizeGoldCount and is sent as the tournament
	/// type: BigSize 0 costs 5000 and pays 30000, SmallSize 2 costs 1000 and pays 6000.
	/// </summary>
	public enum TournamentPrizeSize
	{
		BigSize, MeniudSize, SmallSize
	}
	
	public static int[] stakeSizes = new int[]{5000, 3000, 1000};
	public static int[] prizeGoldCount = new int[]{30000, 18000, 6000}; 
	
	public static TournamentManager.TournamentPrizeSize tournamentType;
	
	public static List<TournamentPlayer> players = new List<TournamentPlayer>();
	
	public static bool isTournamentStarted = false;
	public static bool isTournamentFinished = false;
	
	/// <summary>
	/// Server id of the current tournament, -1 until StartTournament sets it; sent with every grid,
	/// ready and finish call.
	/// </summary>
	private static int tournamentServerId = -1;
	/// <summary>
	/// Seat of the local player in players; set by StartTournament and replaced when the server
	/// pushes update_index.
	/// </summary>
	private static int playerIndex = 0;

	public static void RegisterInTournament (TournamentPrizeSize newTournamentType)
	{
		// The callback expects "Success;tournamentId;playerIndex"; an OperationFailed reply or any
		// other first field does nothing, so no stake is charged.
		ServerOperations.CallUniversallCommand("get_free_tournament_id", new string[] {"tournament_type"}, new string[] {((int)newTournamentType).ToString()}, delegate (string jsonString)
		                           {
		                               if (jsonString != "OperationFailed")
		                               {
		                                   string[] results = jsonString.Split(';');
		
		                                   if (results[0] == "Success")
		                                   {
		                                       StartTournament(int.Parse(results[1]), int.Parse(results[2]), newTournamentType);
		                                   }
		                               }
		                           });
	}

	public static void StartTournament (int serverId, int playerIndexOnServer, TournamentPrizeSize newTournamentPrizeSize)
	{
		tournamentServerId = serverId;
		playerIndex = playerIndexOnServer;
		tournamentType = newTournamentPrizeSize;

		isTournamentStarted = true;
		isTournamentFinished = false;

		/// <Подготовить менюшки к игре>
		ZeroLevelMenu.UpdateNotificationsButton ();
		
		// lastGold is read before the stake is deducted, so 12000 gold and a BigSize stake leave
		// lastGold 12000 and goldCount 7000.
		ZeroLevelMenu.lastGold = MainInterface.playerPreferences.goldCount;
		ZeroLevelMenu.playerGold.text = ZeroLevelMenu.lastGold.ToString ();
		ZeroLevelMenu.isNeedAnimateGold = true;
		ZeroLevelMenu.goldAnimationTimer = 2.61f;
		PlaySound.playSound ("gold coins 2", 1.0f, false, 1.0f);
					
		MainInterface.playerPreferences.goldCount -= stakeSizes[(int)newTournamentPrizeSize];
		MainInterface.SavePreferences ();
		ServerOperations.UpdateGoldOnServer (null);

		TournamentMenu.isLeaveQueryShowed = false;
		TournamentMenu.isNeedPlayFinishAnimation = false;
		TournamentMenu.finishAnimationTimer = 0.0f;

		/// <Создать объекты турнирной таблицы>
		players.Clear ();
		// Avatar objects must exist first, because players takes one TournamentPlayer per avatar
		// object in the same order, so list index equals grid seat.
		TournamentMenu.CreateAvatarObjects ();

		for (int i = 0; i < TournamentMenu.linesObjects.Length; i ++)
		{
			TournamentMenu.linesObjects[i].SetActive (true);
		}

		for (int i = 0; i < TournamentMenu.avatarsObjects.Length; i ++)
		{
			players.Add(TournamentMenu.avatarsObjects[i].GetComponent<TournamentPlayer>());
			players[i].ClearData ();
		}

		/// <Выставить данные локального игрока>
		players[playerIndex].SetParameters(MainInterface.playerPreferences.playerName, MainInterface.playerPreferences.avatarId, MainInterface.playerPreferences.isMale == 1 ? true:false, 15000);
		// Publishes the local row, filled from preferences with 15000 health, to the server before
		// the menu opens.
		UpdateTournamentGrid(playerIndex);

		MenuProcessor.AttachInterface (2, "TournamentMenu", false);
		TournamentMenu.ResetGridAlpha();
	}

	/// <summary>
	/// Sends one seat's avatar, health, sex flag, nick and a fixed max health of 15000; the
	/// optional delegate receives the raw reply, and without one the reply is dropped.
	/// </summary>
	public static void UpdateTournamentGrid (int updatedPlayer, ServerResponseDelegate responseDelegate = null)
	{
		ServerOperations.CallUniversallCommand("update_tournament_grid", 
		                           new string[] {"tournament_id", "player_index", "avatar_id", "health", "is_male", "nick", "max_health"}, 
		                           new string[] {tournamentServerId.ToString(), updatedPlayer.ToString(), players[updatedPlayer].avatarId.ToString(), players[updatedPlayer].currentHealth.ToString(), players[updatedPlayer].isMale ? "1":"0", players[updatedPlayer].playerNameMesh.text, 15000.ToString()}, 
		                           delegate (string serverResponse)
								   {
		                               	if (responseDelegate != null)
			                            {
				                            responseDelegate (serverResponse);
			                            }
								   });
	}

	public static void OnPlayerHealthChanged (int playerNumber, int newHealthValue)
	{
		// Calls before StartTournament or after the finish message change nothing.
		if ((isTournamentStarted) && (!isTournamentFinished))
		{
			// playerNumber 0 is the local player; any other value is the opponent, which only
			// updates the grid in tournament bot games.
			if (playerNumber == 0)
			{
				players[playerIndex].UpdateHealthBar(Mathf.Max(newHealthValue, 0));
				UpdateTournamentGrid(playerIndex);
			}
			else
			{
				if (Battle.startBattleType == Battle.StartBattleType.TournamentBot)
				{
					// The bot sits in the other seat of the local player's pair: seat 4 pairs with
					// 5, and seat 5 with 4.
					int botIndex = playerIndex + 1;

					if (playerIndex % 2 == 1)
					{
						botIndex = playerIndex - 1;
					}

					players[botIndex].UpdateHealthBar(Mathf.Max(newHealthValue, 0));
					UpdateTournamentGrid(botIndex);
				}
			}
		}
	}	

	public static void OnTournamentGridReceived (string jsonResponse)
	{
		IDictionary dictionaryResponse = (IDictionary)MiniJSON_dortador.jsonDecode(jsonResponse);

		if ((dictionaryResponse.Contains ("tournament_id")) && (dictionaryResponse.Contains ("players_data")))
		{
			IList playersData = (IList)dictionaryResponse["players_data"];

			// Fewer than eight entries shows the waiting label and the animated points; eight or
			// more stops and hides them.
			if (playersData.Count < 8)
			{
				TournamentMenu.pointsScript.gameObject.SetActive (true);
				TournamentMenu.waitLabel.SetActive (true);
				
				TournamentMenu.pointsScript.StartAnimation ();
			}
			else
			{
				TournamentMenu.pointsScript.StopAnimation ();
				
				TournamentMenu.waitLabel.SetActive (false);
				TournamentMenu.pointsScript.gameObject.SetActive (false);
			}
			
			for (int i = 0; i < playersData.Count; i ++)
			{
				IDictionary playerData = (IDictionary)playersData[i];
				
				int currIndex = (int)((double)playerData["index"]);
				
				players[currIndex].SetParameters((string)playerData["nick"], (int)((double)playerData["avatar_id"]), (bool)playerData["is_male"], (int)((double)playerData["health"]));

				// A rounds value of 0 marks a loss and 1 a win; any other value leaves both icon
				// flags as they were.
				int winStatus = (int)((double)playerData["rounds"]);

				if (winStatus == 0)
				{
					players[currIndex].isNeedShowLoseIcon = true;
				}
				else if (winStatus == 1)
				{
					players[currIndex].isNeedShowWinIcon = true;
				}

				players[currIndex].UpdateGraphics();
			}
			
			UpdateSwords();
		}
		else
		{
			Debug.Log("Error while parsing tournament grid");
		}
	}

	public static void UpdateSwords ()
	{
		// Walks seats in pairs (0,1), (2,3) and so on. Pair i/2 shows its sword only while the
		// tournament is started, both seats have an avatar and neither has a win or loss icon.
		for (int i = 0; i < (players.Count - 1); i += 2)
		{
			if ((isTournamentStarted) && (players[i].avatarId != -1) && (players[i + 1].avatarId != -1)
			    				  		&& (!players[i].isNeedShowLoseIcon) && (!players[i].isNeedShowWinIcon)
			    						&& (!players[i + 1].isNeedShowLoseIcon) && (!players[i + 1].isNeedShowWinIcon))
			{
				TournamentMenu.swordsObjects[i / 2].SetActive (true);
			}
			else
			{
				TournamentMenu.swordsObjects[i / 2].SetActive (false);
			}
		}
	}

	public static void OnTournamentGameFinished (bool isGameWon)
	{
		ServerOperations.CallUniversallCommand("finish_tournament_game", 
		                           new string[] {"tournament_id", "player_index", "win_result"}, 
		                           new string[] {tournamentServerId.ToString(), playerIndex.ToString(), isGameWon ? "1":"0"}, 
		                           delegate (string serverResponse)
								   {
								   });
	}

	public static void SendReadyStatus ()
	{
		ServerOperations.CallUniversallCommand("ready_to_tournament_game", 
		                           new string[] {"tournament_id", "player_index"}, 
		                           new string[] {tournamentServerId.ToString(), playerIndex.ToString()}, 
		                           delegate (string serverResponse)
								   {
								   });
	}

	public static void DetachPlayerFromTournament ()
	{
		// The detach command is sent only when a tournament was started, but both flags are
		// cleared either way.
		if (isTournamentStarted)
		{
			ServerOperations.CallUniversallCommand("detach_player_from_tournament", 
			                           new string[] {}, 
			                           new string[] {}, 
			                           null);
		}

		isTournamentStarted = false;
		isTournamentFinished = false;
	}

	public static void TournamentMessageReceiver (string commandType, string jsonMessage)
	{
		if (commandType == "update_grid")
		{
			OnTournamentGridReceived(jsonMessage);
		}
		else if (commandType == "start_game_with_bot_new")
		{
			IDictionary jsonResult = (IDictionary)MiniJSON_dortador.jsonDecode(jsonMessage);
			// bot_index is read outside the try, so a failure there is not caught by the fallback
			// below.
			int botIndex = (int)((double)jsonResult["bot_index"]);

			try
			{
				int weaponLevel = (int)((double)jsonResult["weapon_level"]);
				int shieldLevel = (int)((double)jsonResult["shield_level"]);
				IList botSkills = (IList)jsonResult["skills"];
				int[] playerSkills = new int[botSkills.Count];

				for (int i = 0; i < botSkills.Count; i ++)
				{
					playerSkills[i] = (int)((double)botSkills[i]);
				}
				
				Battle.StartTournamentGameWithBot(botIndex, weaponLevel, shieldLevel, playerSkills);
			}
			catch
			{
				// If any bot detail is missing or malformed, the game still starts, with -1 levels
				// and three zero skill ids.
				Battle.StartTournamentGameWithBot(botIndex, -1, -1, new int[3]);
			}
		}
		else if (commandType == "update_index")
		{
			playerIndex = int.Parse(jsonMessage);
		}
		else if (commandType == "gong")
		{
			PlaySound.playSound ("menu/OpponentFind", 1.0f, false, 1.0f);
		}
		else if (commandType == "tournament_finished")
		{
			IDictionary jsonResult = (IDictionary)MiniJSON_dortador.jsonDecode(jsonMessage);
			int currPlayerIndex = (int)((double)jsonResult["player_index"]);
			int currTournamentId = (int)((double)jsonResult["tournament_id"]);

			// Messages for other tournaments are ignored. A matching one always plays the finish
			// animation and marks the tournament finished, but only a win result for this seat
			// pays the prize.
			if (currTournamentId == tournamentServerId)
			{
				if (currPlayerIndex == playerIndex)
				{
					if ((jsonResult.Contains ("result")) && ((string)jsonResult["result"] == "win"))
					{
						OnTournamentWon((TournamentManager.TournamentPrizeSize)((int)((double)jsonResult["type"])));
					}
				}
				
				TournamentMenu.PlayFinishAnimation ();
				isTournamentFinished = true;
			}
		}
		else if (commandType == "get_new_bot")
		{
			// sex 1 picks a male name and avatar 0–19, sex 0 a female name and avatar 300–319,
			// since the integer Random.Range excludes its upper bound.
			int sex = UnityEngine.Random.Range(0, 2);
			int avatarId = 0;
			string name = string.Empty;

			if (sex == 1)
			{
				avatarId = UnityEngine.Random.Range(0, 20);
				name = AiNameList.GetRandomMaleName();
			}
			else
			{
				avatarId = UnityEngine.Random.Range(300, 320);
				name = AiNameList.GetRandomFemaleName();
			}

			ServerOperations.CallUniversallCommand("add_tournament_bot", 
			                                       new string[] {"tournament_id", "nick", "avatar_id", "is_male", "health"},
			                                       new string[] {tournamentServerId.ToString(), name, avatarId.ToString(), sex.ToString(), 15000.ToString()},
			                                       delegate (string serverResponse)
			                                       {
			});
		}
	}

	public static void OnTournamentWon (TournamentPrizeSize prizeType)
	{
		// As in StartTournament, lastGold is read before the balance changes, so 7000 gold and a
		// BigSize prize leave lastGold 7000 and goldCount 37000.
		ZeroLevelMenu.lastGold = MainInterface.playerPreferences.goldCount;
		ZeroLevelMenu.playerGold.text = ZeroLevelMenu.lastGold.ToString ();
		ZeroLevelMenu.isNeedAnimateGold = true;
		ZeroLevelMenu.goldAnimationTimer = 2.61f;
		PlaySound.playSound ("gold coins 2", 1.0f, false, 1.0f);

		MainInterface.playerPreferences.goldCount += prizeGoldCount[(int)tournamentType];
		// The win count is saved locally together with the gold, then gold and statistics are
		// pushed to the server.
		MainInterface.playerPreferences.tournament_wins +=1;
		
		MainInterface.SavePreferences();
		ServerOperations.UpdateGoldOnServer (null);
		ServerOperations.UpdateStatisticsOnServer();
	}
}
