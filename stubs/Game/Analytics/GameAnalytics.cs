// Stand-in for the GameAnalytics SDK: each design and business event is written to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public class GameAnalytics
	{
		public static void NewDesignEvent(string eventName)
		{
			Debug.Log("GameAnalytics design event: " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Debug.Log("GameAnalytics design event: " + eventName + " " + eventValue);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Debug.Log("GameAnalytics business event: " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
		}
	}
}
