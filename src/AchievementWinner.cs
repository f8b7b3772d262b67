/*
 * Counts battles that finish with a "FirstPlayerWin" payload and reports progress toward 300 such
 * wins; GetJSONData serializes the id and counter as a string map.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementWinner : Achievements
{
	#region implemented abstract members of Achievements
	public override void InitAchievement ()
	{
		achievementId = (int)AchievementsList.Winner;
		displayName = Localizations.GetString(Localizations.StringsEnum.AchievementWinner);
	}
	public override void ProcessEvent (EventType eventType, string payloadData)
	{
		if(eventType == EventType.BattleFinish)
			if(payloadData == "FirstPlayerWin")
				mainCounter++;
	}
	#endregion
	
	public virtual int GetCompletePercent() {
		// Example: 150 wins gives 15000 / 300 = 50; the float cast keeps the division fractional
		// before rounding, and counts above 300 give more than 100.
		return Mathf.RoundToInt((float)mainCounter * 100 / 300);
	}
	
	public override string GetJSONData ()
	{
		Dictionary<string, string> achievementsData = new Dictionary<string, string>();
		achievementsData.Add("id", achievementId.ToString());
		achievementsData.Add("counter", mainCounter.ToString());
		return MiniJsonExtensions.toJson(achievementsData);
	}
}
