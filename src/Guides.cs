/*
 * Keeps each guide's progress as an integer state keyed by guide name, reading 0 for names it has
 * no entry for. ParseData fills the states from server data. Changes made through SetGuideState,
 * the indexer or MainGuide are stored locally and then sent to the server as update_guide_data.
 * Setting a value the guide already has sends nothing. MainGuide also emits statistics and
 * analytics events when the main guide's state changes.
 */
using System.Collections;
using System.Collections.Generic;


public class Guides
{
	public const string mainGuideName = "main_guide";
	public const string chestGuideName = "chest_guide";
	public const string skillGuideName = "skill_guide";
	public const string crixusAlertGuideName = "crixus_alert";
	public const string multiplayerGuideName = "multiplayer";
	public const string chatGuideName = "chat";
	public const string equipSkillGuideName = "equipSkill";
	public const string achievementGuideName = "achievement";
	public const string profileSettingsGuideName = "profileSettings";
	public const string guardianPresentation = "GuardianPresentation";
	public const string randomModePresentation = "RandomModePresentation";
	public const string tournamentModePresentation = "TournamentModePresentation";
	public const string loseWithoutEquip = "first_loose_without_equip";
	public const string isGameRated = "is_game_rated";
	public const string clanGuideName = "clan_guide";

	/// <summary>
	/// NotViewed is 0, the same state returned for unknown names.
	/// </summary>
	public const int NotViewed = 0;
	public const int NotPlayed = 2;
	public const int Played = 3;

	private Dictionary<string, int> guideData = new Dictionary<string, int>();

	public bool IsGuideStateEqual(string guideName, int guideState)
	{
		// An unknown name counts as state 0, as in GetGuideState.
		return GetGuideState(guideName) == guideState;
	}

	/// <summary>
	/// Replaces all states at once. Each value must be boxed as a double, or the cast throws.
	/// </summary>
	public void ParseData(IDictionary guideDictionary)
	{
		guideData.Clear();

		foreach (var key in guideDictionary.Keys)
		{
			guideData.Add((string)key, (int)(double)guideDictionary[key]);
		}
	}

	public int this[string guideName]
	{
		get { return GetGuideState(guideName); }
		set { SetGuideState(guideName, value); }
	}

	public int GetGuideState(string guideName)
	{
		if (guideData.ContainsKey(guideName))
		{
			return guideData[guideName];
		}
		else
			return 0;
	}

	/// <summary>
	/// Returns before the server call when the stored state already equals guideState. A new name
	/// is added and then sent.
	/// </summary>
	public void SetGuideState(string guideName, int guideState)
	{
		if (guideData.ContainsKey(guideName))
		{
			if (guideData[guideName] == guideState)
				return;
			else
				guideData[guideName] = guideState;
		}
		else
		{
			guideData.Add(guideName, guideState);
		}

		ServerOperations.CallUniversallCommand("update_guide_data",
			new string[] { "guide_name", "guide_state" },
			new string[] { guideName, guideState.ToString() }, serverResponse => { });
	}

	public MainState MainGuide
	{
		get { return (MainState)GetGuideState(mainGuideName); }
		// Events fire only when the state changes. Started begins the main guide timing event and
		// Ended closes it. SetGuideState is still called, but it returns early when the value is
		// unchanged.
		set
		{
			if ((int)value != GetGuideState(mainGuideName))
			{
				ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideMain, (int)value);
				GooglePlayServiceEvents.OnGuideIncrease();

				if (value == MainState.Started)
					GoogleAnalytics.StartTimingEvent("game", mainGuideName);

				if (value == MainState.Ended)
					GoogleAnalytics.EndTimingEvent("game", mainGuideName);
			}

			SetGuideState(mainGuideName, (int)value);
		}
	}

	public enum MainState
	{
		NotStarted = 0,
		StartedOld = 1,
		/// <summary>
		/// Values count on from StartedOld, so Started is 2 and Ended is 8.
		/// </summary>
		Started,
		EndGuideBattle,
		GoToShop,
		GoToSkillSection,
		StartEquipSkill,
		SkillEquipped,
		Ended
	}
}
