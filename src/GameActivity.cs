/*
 * Routes commands that arrive as nested dictionaries to menus, battle layers and player data, and
 * sends commands back over the same server channel. MessageListener reads command_type and
 * dispatches on it. Some branches call ApplyAwards first, so currency, lives, title and step are
 * updated before any menu opens. Numbers arrive boxed as doubles, so they are unboxed as double
 * before being narrowed to int or float.
 */
using System.Collections;
using System.Collections.Generic;

public class GameActivity
{
	/// <summary>
	/// messageData must hold a command_parameters dictionary with a string command_type. A
	/// command_type that matches no case is ignored.
	/// </summary>
	public static void MessageListener(IDictionary messageData)
	{
		IDictionary commandParameters = (IDictionary)messageData["command_parameters"];
		string commandType = (string)commandParameters["command_type"];

		switch (commandType)
		{
			case "chest_menu":
				ChestMenu.OpenMenu((IDictionary)commandParameters["data"]);
				break;
			case "battle_result_menu":
				BattleResultMenu.OpenMenu((IDictionary)commandParameters["data"]);
				break;
			// Awards are written to player data before OnAwardApplied runs, so the layer sees the
			// new values.
			case "award_applied_on_guardian_mode":
				UnityEngine.Debug.Log("Try apply award");
				ApplyAwards(commandParameters);
				GuardianGridLayer.OnAwardApplied();
				break;
			case "back_to_main_menu":
				ApplyAwards(commandParameters);
				bool goToMultiplayer = false;
				bool exitFromGuardianBattle = false;
				bool goToShop = false;
				bool needReturnToClanQuests = false;
				float exitDelay = 0f;

				if (commandParameters.Contains("data"))
				{
					IDictionary data = (IDictionary)commandParameters["data"];

					if (data.Contains("back_to_multiplayer"))
						goToMultiplayer = (bool)data["back_to_multiplayer"];

					if (data.Contains("is_need_return_to_clan_quets"))
						needReturnToClanQuests = (bool)data["is_need_return_to_clan_quets"];

					// go_to_shop is read only when is_exit_from_guardian_battle is present, and
					// then it must be present too or the cast fails.
					if (data.Contains("is_exit_from_guardian_battle"))
					{
						exitFromGuardianBattle = (bool)data["is_exit_from_guardian_battle"];
						goToShop = (bool)data["go_to_shop"];
					}

					if (data.Contains("is_need_present_guardians") && (bool)data["is_need_present_guardians"])
						PlayerData.preferences.guides.SetGuideState(Guides.guardianPresentation, 1);

					if (data.Contains("is_need_present_random_mode") && (bool)data["is_need_present_random_mode"])
						PlayerData.preferences.guides.SetGuideState(Guides.randomModePresentation, 1);

					if (data.Contains("is_need_present_tournament_mode") && (bool)data["is_need_present_tournament_mode"])
						PlayerData.preferences.guides.SetGuideState(Guides.tournamentModePresentation, 1);

					// A rate prompt, an equip prompt or either guide request clears this flag.
					// With is_need_rate and is_need_show_interstitial both true, only the rate
					// prompt is queued.
					bool allowShowInterstitial = true;

					if (data.Contains("is_need_rate") && (bool)data["is_need_rate"])
					{
						InGameNotifications.AddToQueue(InGameNotifications.Type.RateItPrompt);
						allowShowInterstitial = false;
					}

					if (data.Contains("is_need_equip_to_win") && (bool)data["is_need_equip_to_win"])
					{
						InGameNotifications.AddToQueue(InGameNotifications.Type.NeedEquipToWin);
						allowShowInterstitial = false;
					}

					if (data.Contains("need_show_multiplayer_guide") && (bool)data["need_show_multiplayer_guide"])
					{
						// The indexer goes through SetGuideState, which also reports the change to
						// the server.
						PlayerData.preferences.guides[Guides.multiplayerGuideName] = 1;
						allowShowInterstitial = false;
					}

					if (data.Contains("need_show_chat_guide") && (bool)data["need_show_chat_guide"])
					{
						PlayerData.preferences.guides[Guides.chatGuideName] = 1;
						allowShowInterstitial = false;
					}

					if (allowShowInterstitial && data.Contains("is_need_show_interstitial") && (bool)data["is_need_show_interstitial"])
						BannerManager.ShowInterstitial();

					// A zero or negative exit_delay keeps the immediate exit path.
					if (data.Contains("exit_delay"))
						exitDelay = (float)(double)data["exit_delay"];
				}

				// Destinations are checked in a fixed order: multiplayer, clan daily quests,
				// guardian exit, delayed map, then immediate map. If back_to_multiplayer and
				// is_exit_from_guardian_battle are both true, the multiplayer menu opens and no
				// bundles are unloaded.
				if (goToMultiplayer)
					BaseMenu.ShowGround<MultiplayerMenu>();
				else if (needReturnToClanQuests)
					ClanMenu.ShowClan(PlayerData.preferences.clanId, ClanMenu.MenuType.DailyQuest, true);
				else if (exitFromGuardianBattle)
				{
					BundleManager.ForceUnloadAllBundlesForLow();
					BaseMenu.ClearStack();

					if (goToShop)
						BaseMenu.AsyncShowWithLoader<ShopSectionMoneyMenu>("LoaderScene", null);
					else
						BaseMenu.AsyncShowWithLoader<BattleMapMenu>("LoaderScene", null);
				}
				else if (exitDelay > 0f)
					Timer.Add(exitDelay, () => BaseMenu.ShowGround<BattleMapMenu>());
				else
					BaseMenu.ShowGround<BattleMapMenu>();

				// Runs on every exit path, including the delayed one, so it is requested before a
				// delayed map menu appears.
				InGameNotifications.CallNotificationLoop();
				PlayerData.preferences.GetWinStatistic();
				break;
			case "start_tournament":
				TournamentMenuNew.ShowGrid((IDictionary)commandParameters["data"]);
				break;
			case "start_guardian_battle":
				GuardianMenu.ShowGrid((IDictionary)commandParameters["data"]);
				break;
			case "update_enemy_avatar":
				RandomBattleGridLayer.UpdateEnemyAvatar((IDictionary)commandParameters["data"]);
				break;
			case "start_multiplayer_layer":
			case "back_to_wheel_layer":
				RandomBattleMenu.ShowGrid((IDictionary)commandParameters["data"]);
				break;
			case "update_lives":
				PlayerData.preferences.ParseLiveData((IDictionary)commandParameters["live_data"]);
				break;
			case "show_smile":
				// The command is ignored when no battle layer exists.
				if (BattleLayer.instance != null)
					BattleLayer.instance.smileComponent.DrawBigSmile(false, (int)(double)commandParameters["data"]);
				break;
			case "leave_from_tournament":
				BundleManager.ForceUnloadAllBundlesForLow();
				BaseMenu.ClearStack();
				// Low-RAM devices wait 1 before the loader starts; other devices use 0.
				Timer.Add(BundleManager.isLowRamDevice ? 1 : 0, () => BaseMenu.AsyncShowWithLoader<BattleMapMenu>("LoaderScene", null));
				break;
			case "exit_from_random_grid_without_lives":
				// Unlike leave_from_tournament, this path unloads no bundles and skips the loader
				// scene.
				BaseMenu.ClearStack();
				BaseMenu.Show<BattleMapMenu>();
				break;
		}
	}

	/// <summary>
	/// Each award key is handled only if present, so a partial award changes only those values.
	/// </summary>
	private static void ApplyAwards(IDictionary commandParameters)
	{
		if (commandParameters == null)
			return;

		// Применить награды, которые пришли на вход
		if (commandParameters.Contains("data"))
		{
			IDictionary data = (IDictionary)commandParameters["data"];

			if (data.Contains("gold"))
			{
				IDictionary gold = (IDictionary)data["gold"];

				// The panel animates from old_value to new_value, then the stored count is set to
				// new_value. For example, old 100 and new 150 animate from 100 to 150 and store
				// 150.
				MoneyPanelLayer.SetGoldAnimated((int)(double)gold["old_value"], true, (int)(double)gold["new_value"]);
				PlayerData.preferences.goldCount = (int)(double)gold["new_value"];
			}

			if (data.Contains("crystals"))
			{
				IDictionary crystals = (IDictionary)data["crystals"];

				MoneyPanelLayer.SetCrystalsAnimated((int)(double)crystals["old_value"], true, (int)(double)crystals["new_value"]);
				PlayerData.preferences.crystallsCount = (int)(double)crystals["new_value"];
			}

			if (data.Contains("live_data"))
				PlayerData.preferences.ParseLiveData((IDictionary)data["live_data"]);

			if (data.Contains("title_id"))
			{
				// The current level is passed as the third argument. The level is stored and
				// OnTitleIncreased fires only when the result differs from it.
				int title_id = Catalogs.GetIntField(data, "title_id", PlayerData.preferences.level);

				if (title_id != PlayerData.preferences.level)
				{
					PlayerData.preferences.level = title_id;

					PlayerData.OnTitleIncreased();
				}
			}

			if (data.Contains("step"))
			{
				// Follows the title_id pattern: the step is stored before OnStepIncreased, and
				// only when it changes.
				int step = Catalogs.GetIntField(data, "step", PlayerData.preferences.step);

				if (step != PlayerData.preferences.step)
				{
					PlayerData.preferences.step = step;

					PlayerData.OnStepIncreased();
				}
			}
		}
	}

	/// <summary>
	/// message defaults to an empty string, and the server response is discarded.
	/// </summary>
	public static void SendMessageToGameActivity(string commandType, string message = "")
	{
		ServerOperations.CallUniversallCommand("send_message_to_game_activity",
			new[] { "command_type", "data" },
			new[] { commandType, message },
			response => { });
	}
}
