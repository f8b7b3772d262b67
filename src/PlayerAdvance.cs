/*
 * Holds another player's public profile, fetched from the server by id. Load creates the object
 * and starts the request, then returns at once with is_loading set. The response callback fills
 * the fields and calls result_action only when the reply contains player_data. OwnData returns an
 * object already marked loaded, without any request.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerAdvance
{
	public AvatarData avatarData;
	public int level;
	public int xp;
	public int winCount;
	public int loseCount;
	public int winCountPerTitle;
	public int loseCountPerTitle;
	public int tournamentsCount;
	public int tournamentsWins;
	public int knightsCount;
	public int knightsWins;
	public int monstersCount;
	public int monstersWins;
	public int tournamentsWinCountPerTitle;
	public int tournamentsLoseCountPerTitle;
	public int boardScore;
	public int boardScorePertitle;
	public int flagId;
	public int flagColor;
	public int server_id;
	public string name;
    public IDictionary extendedSkin;
	public int[] campaignProgress;
	public IDictionary map_progress;
	public string achievementData;
	public AchievementEntity[] achievement_list;
    
	public bool is_loading;
	public bool is_loaded;
    public bool is_male =  true;
	public int clanId = -1;
	public string clanName = string.Empty;
    
	public ClanFlagData clanFlagData;
    
	public static PlayerAdvance Load(int serverId, Action<PlayerAdvance> result_action)
	{
		PlayerAdvance playerAdvance = new PlayerAdvance();
		playerAdvance.LoadData(serverId, result_action);
		return playerAdvance;
	}
    
	/// <summary>
	/// If the reply lacks player_data, nothing is filled, is_loading stays true, is_loaded stays
	/// false and result_action is never called.
	/// </summary>
	public void LoadData(int serverId, Action<PlayerAdvance> result_action)
	{
		is_loading = true;
		ServerOperations.CallUniversallCommand("get_another_player_info", new string[]
		                                       {
			"player_id"
		}, new string[]
		                                       {
			serverId.ToString()
		}, delegate(string serverResponse)
		                                       {
			IDictionary serverDict = (IDictionary)MiniJSON_dortador.jsonDecode(serverResponse);
			if (serverDict.Contains("player_data"))
			{
				IDictionary playerData = (IDictionary)serverDict["player_data"];
				avatarData = new AvatarData((IDictionary)playerData["avatar_data"]);
				// The JSON decoder yields numbers as boxed doubles, so each value is unboxed as
				// double and then truncated to int; a value of any other type makes the cast
				// throw.
				level = (int)((double)playerData["title_id"]);
				xp = (int)((double)playerData["title_xp"]);
				winCount = (int)((double)playerData["win_count"]);
				loseCount = (int)((double)playerData["defeat_count"]);
				winCountPerTitle = (int)((double)playerData["win_count_per_title"]);
				loseCountPerTitle = (int)((double)playerData["lose_count_per_title"]);
				tournamentsCount = (int)((double)playerData["tournament_count"]);
				tournamentsWins = (int)((double)playerData["tournament_win_count"]);
				tournamentsWinCountPerTitle = (int)((double)playerData["tournament_win_count_per_title"]);
				tournamentsLoseCountPerTitle = (int)((double)playerData["tournament_lose_count_per_title"]);
				boardScore = (int)((double)playerData["leader_board_score"]);
				boardScorePertitle = (int)((double)playerData["leader_board_score_per_title"]);
				flagId = (int)((double)playerData["flag_id"]);
                // Only a sex value of 1 gives is_male true; any other number gives false.
                is_male = (int)((double)playerData["sex"]) == 1;
				flagColor = (int)((double)playerData["flag_color"]);
				server_id = (int)((double)playerData["server_id"]);
				name = (string)playerData["nickname"];
				extendedSkin = (IDictionary)playerData["extended_skin"];
				IList campaignList = (IList)playerData["campaign_progress"];
				campaignProgress = new int[campaignList.Count];
				for (int i = 0; i < campaignList.Count; i++)
				{
					// Campaign entries arrive as strings and are each parsed with int.Parse.
					campaignProgress[i] = int.Parse((string)campaignList[i]);
				}
				// One entry is made for every catalog achievement, so players with no progress
				// still get a full campaignList.
				achievement_list = new AchievementEntity[AchievementsCatalog.shapes.Length];
				for (int j = 0; j < achievement_list.Length; j++)
				{
					achievement_list[j] = Achievements.CreateAchievementEntityByAid(AchievementsCatalog.shapes[j].aid);
				}
				if (playerData.Contains("achieve"))
				{
					Achievements.ParseUserProgress((string)playerData["achieve"], achievement_list);
				}
				// When map_progress is present, the monster, knight and tournament totals are
				// rebuilt from it. This replaces the tournament counts read from tournament_count
				// and tournament_win_count above.
				if (playerData.Contains("map_progress"))
				{
					map_progress = (IDictionary)playerData["map_progress"];
					monstersWins = 0;
					monstersCount = 0;
					knightsWins = 0;
					knightsCount = 0;
					tournamentsWins = 0;
					tournamentsCount = 0;
					foreach (string key in map_progress.Keys)
					{
						ParseProgressPoint(key);
					}
				}
				if (playerData.Contains("achievement_data"))
				{
					achievementData = (string)playerData["achievement_data"];
				}
				if (playerData.Contains("clan_id"))
				{
					// clanId keeps -1 when the reply has no clan_id.
					clanId = (int)((double)playerData["clan_id"]);
				}
				if (playerData.Contains("clan_flag_data"))
				{
					// clan_name is read only together with clan_flag_data; otherwise clanName
					// stays empty.
					clanFlagData = new ClanFlagData((IDictionary)playerData["clan_flag_data"]);
					clanName = (string)playerData["clan_name"];
				}
				is_loading = false;
				is_loaded = true;
				result_action(this);
			}
		});
	}
    
	/// <summary>
	/// Adds one map point's results to the matching category. Keys unknown to MapCatalog, and names
	/// with none of the three prefixes, are ignored. For win 3 and lose 2 on a Knight point,
	/// knightsWins grows by 3 and knightsCount by 5.
	/// </summary>
	private void ParseProgressPoint(string point)
	{
		if (MapCatalog.IsMapPointExist(point))
		{
			IDictionary pointData = map_progress[point] as IDictionary;
			int wins = (int)((double)pointData["win"]);
			int battles = wins + (int)((double)pointData["lose"]);
			if (point.StartsWith("Monster"))
			{
				monstersWins += wins;
				monstersCount += battles;
			}
			else if (point.StartsWith("Knight"))
			{
				knightsWins += wins;
				knightsCount += battles;
			}
			else if (point.StartsWith("Tournament"))
			{
				tournamentsWins += wins;
				tournamentsCount += battles;
			}
		}
	}
    
	/// <summary>
	/// Converts a decoded JSON number list to ints by truncating each double; every element must be
	/// a boxed double.
	/// </summary>
	public static int[] GetArrayFromList(IList sourceArray)
	{
		int[] values = new int[sourceArray.Count];
		for (int i = 0; i < sourceArray.Count; i++)
		{
			values[i] = (int)((double)sourceArray[i]);
		}
		return values;
	}
    
	/// <summary>
	/// Makes no request; the object is marked loaded with every stat at its default, is_male true
	/// and clanId -1.
	/// </summary>
	public static PlayerAdvance OwnData()
	{
		return new PlayerAdvance
		{
			is_loaded = true
		};
	}
}
