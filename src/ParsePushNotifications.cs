/*
 * Schedules and cancels push notifications through the ParseComponent cloud functions "sendPush"
 * and "cancelPush". Daily-quest and come-back reminders are queued in delayedPushes and sent one
 * per second by a chained Timer, so only one send timer is pending at a time. SendSheduled chooses
 * a sound by message type unless delivery falls at night, and passes the type id as the
 * cancellation id so Cancel can target it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParsePushNotifications
{
    private const string goldSound = "gold.wav";
    private const string crystalsSound = "crystals.wav";
    private const string hornSound = "horn.wav";
    private const string anvilSound = "anvil.wav";
    private const string gongSound = "gong.wav";
    private const string messageSound = "message_sound.wav";
    /// <summary>
    /// These ids double as cancellation ids, so a later push with the same id can be cancelled
    /// along with earlier ones.
    /// </summary>
    public const int livesNotification = 202;
    public const int chestRestoreNotification = 203;
    public const int goldRestoreNotification = 204;
    public const int crystalRestoreNotification = 205;
    public const int wheelRestoreNotification = 206;
    public const int dailyRewardRestoreNotification = 207;
    public const int sendToEnemyNotification = 208;
    public const int newMessageNotification = 209;
	public const int come_back_24 = 24;
	public const int come_back_48 = 48;
	public const int come_back_72 = 72;

	public static class NotifyType
	{
		/// <summary>
		/// NotifyType.Message has the same value as wheelRestoreNotification.
		/// </summary>
		public const int Message = 206;
	}

	/// <summary>
	/// Paired by index with dayOffset, so both arrays must stay the same length. The offsets are in
	/// seconds: 0 through 6 days, then 7, 14 and 28 days.
	/// </summary>
	public static int[] canGetDailyQuest = new int[]{210, 211, 212, 213, 214, 215, 216, 217, 218, 219};
	public static int[] dayOffset = new int[]{ 0, 86400, 172800, 259200, 345600, 432000, 518400,  604800, 1209600, 2419200 };

	private class PushData{
		public string message;
		public int id;
		public int delay;

		public PushData(string _message, int _id, int _delay)
		{
			message = _message;
			id = _id;
			delay = _delay;
		}
	}
	private static List<PushData> delayedPushes = new List<PushData>();
	/// <summary>
	/// Non-null while a send is pending; RecursiveSendPush uses it to avoid starting a second
	/// chain.
	/// </summary>
	private static TimerUnit currentSendPushTimer = null;

	public static void RegisterParseClientId(int serverId)
    {
        ParseComponent.SetInstallationKey("serverid", serverId.ToString());
        ServerOperations.SendDeviceStatistics(AssetBundleLoaderMenu.deviceId, 1, 5);
    }
	
	public static void UpdateDailyQuestPushes(int baseTimeDelay)
	{
		if (IsCanSendPushes())
		{
			string message = Localizations.GetString(LocalizationEnum.Get_Next_Daily_Quest);

			for (int i = 0; i < canGetDailyQuest.Length; i++)
			{
				// Calling this again queues another full set with the same ids.
				delayedPushes.Add(new PushData(message, canGetDailyQuest[i], baseTimeDelay+dayOffset[i]));
			}

			RecursiveSendPush();
		}
	}

	/// <summary>
	/// Sends the head of the queue after one second, then re-arms. Three queued pushes go out at
	/// about 1, 2 and 3 seconds, and each push's delay is counted from its own send time.
	/// </summary>
	public static void RecursiveSendPush()
	{
		if (delayedPushes.Count > 0 && currentSendPushTimer == null)
		{
			currentSendPushTimer = Timer.Add(1, ()=>{
				SendLocalPush(delayedPushes[0].message, delayedPushes[0].id, delayedPushes[0].delay);
				delayedPushes.RemoveAt(0);
				currentSendPushTimer = null;
				RecursiveSendPush();
			});
		}
	}

	public static void UpdateComeBackPushes()
	{
		if (IsCanSendPushes())
		{
			// 60*60*24 is 86400 seconds, so the three reminders fall 1, 2 and 3 days out.
			delayedPushes.Add(new PushData(Localizations.GetString(LocalizationEnum.Come_Back_1), come_back_24, 60*60*24*1));//24
			delayedPushes.Add(new PushData(Localizations.GetString(LocalizationEnum.Come_Back_2), come_back_48, 60*60*48*1));//48
			delayedPushes.Add(new PushData(Localizations.GetString(LocalizationEnum.Come_Back_3), come_back_72, 60*60*72*1));//72
			
			RecursiveSendPush();
		}
	}

    /// <summary>
    /// Sends immediately (delay 0) to another destination, with an optional payload.
    /// </summary>
    public static void Send(string destinationId, string text, int messageTypeId, string payload = "")
    {
        SendSheduled(destinationId, "Sword vs Sword", text, messageTypeId, 0, payload);
    }

    public static void SendLocalPush(string text, int messageTypeId, int seconds)
    {
        // Local pushes target this client's own token.
        SendSheduled(ConnectionManager.ClientToken.ToString(), "Sword vs Sword", text, messageTypeId, seconds);
    }

    public static void SendSheduled(string destinationId, string title, string text,
                                    int messageTypeId, int seconds, string payload = "")
    {
        ParseComponent.RegisterPushNotification();
        // Night is judged on device local time at delivery, not at send. For example, a
        // 7200-second delay sent at 20:00 lands at 22:00, so it gets an empty sound.
        System.DateTime sendDateTime = System.DateTime.Now + System.TimeSpan.FromSeconds(seconds);
        bool isReseiveOnNight = false;

        if (sendDateTime.Hour >= 21)
        {
            isReseiveOnNight = true;
        }
        else if (sendDateTime.Hour < 9)
        {
            isReseiveOnNight = true;
        }
            
        string soundName = GetNotificationSoundName(messageTypeId, isReseiveOnNight);
        
        var parameters = new Dictionary<string, string>()
        {
            { "message", text},
            { "title", title},
            { "sound", soundName},
            { "cancelationId", messageTypeId.ToString()},
            { "destinationId", destinationId},
            {"delay", seconds.ToString()},
            {"data", payload}
        };
        
        ParseComponent.CallParseFunction("sendPush", parameters, null);
    }

    public static void Cancel(string text, int messageTypeId)
    {
        // Cancellation targets this client's token by type id only.
        var parameters = new Dictionary<string, string>()
        {
            { "cancelationId", messageTypeId.ToString() },
            { "destinationId",  ConnectionManager.ClientToken.ToString()}
        };
        
        ParseComponent.CallParseFunction("cancelPush", parameters, null);
    }

    private static string GetNotificationSoundName(int messageTypeId, bool isReseiveOnNight)
    {
        if (!isReseiveOnNight)
        {
            // The literal cases 210 to 219 match canGetDailyQuest. Ids not listed, such as 206,
            // fall through to the anvil sound.
            switch(messageTypeId)
            {
            case livesNotification:
            case sendToEnemyNotification:
            case 210:
            case 211:
            case 212:
            case 213:
            case 214:
            case 215:
            case 216:
            case 217:
            case 218:
            case 219:
            case come_back_24:
            case come_back_48:
            case come_back_72:
                return hornSound;
                
            case newMessageNotification:
                return messageSound;
                
            case chestRestoreNotification:
            case wheelRestoreNotification:
                return gongSound;
                
            case goldRestoreNotification:
                return goldSound;

            case crystalRestoreNotification:
            case dailyRewardRestoreNotification:
                return crystalsSound;
            }

            return anvilSound;
        }
        else
        {
            return string.Empty;
        }
    }

	public static bool IsCanSendPushes()
	{
		// Blocks pushes on iOS for level-1 players whose "skill_guide" value is 0.
		if (Application.platform == RuntimePlatform.IPhonePlayer && PlayerData.preferences.level == 1 && PlayerData.preferences.guides["skill_guide"] == 0)
		{
			return false;
		}

		return true;
	}

    public static void TryAskAboutIosPush()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer && IsCanSendPushes())
        {
            // Registration on iOS is deferred 1.5 seconds through Timer.
            Timer.Add(1.5f, ()=>{ParseComponent.RegisterPushNotification();});
        }
    }
}
