/*
 * Keeps a queue of in-game notifications saved to an XML file and shows them one at a time. It
 * also contains the like, rate and feedback dialog chain used by the rate prompt. AddToQueue
 * appends an entry and, when nothing is on screen, calls ShowNextNotificationLoop. That loop takes
 * the first entry allowed in the current game state, removes it, shows it after 0.1 seconds and
 * saves the queue. Each shown popup calls the loop again when closed, so the chain advances.
 * Blocked entries are retried every 3 seconds, FinishWaiting releases waits, and an empty queue
 * runs the stored finish callback once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


// - Sistema de notificaciones en el juego (Se guardan en un fichero)
public class InGameNotifications
{
	// - VARIABLES -----------------------------
	[Serializable]
	public class NotificationList
	{
		[XmlElement("notifications")]
		public Notification[] notifications;
	}
	
	public class Notification
	{
		public Type type;
		public int id;
		public int level;
		
		/// <summary>
		/// Map point key. The mission types use it to look up the point and its post.
		/// </summary>
		public string key = string.Empty;
		
		/// <summary>
		/// Not written to the file, so an entry restored by Load waits for nothing.
		/// </summary>
		[XmlIgnore]
		public WaitFor waiting;
		
		/// <summary>
		/// Also not written, so loaded entries take the initializer value true. Entries added with
		/// false live only in memory because Save skips them.
		/// </summary>
		[XmlIgnore]
		public bool is_stored = true;
	}
	
	[Serializable]
	public enum Type
	{
		[XmlEnum("skill")] SkillUpgradeComplete,
		[XmlEnum("wpn")] WeaponUpgradeComplete,
		[XmlEnum("shld")] ShieldUpgradeComplete,
		[XmlEnum("arm")] ArmorUpgradeComplete,
		[XmlEnum("achv")] AchievementUnlocked,
		[XmlEnum("tit_p")] TitlePost,
		[XmlEnum("mode")] GameModeUnloked,
		[XmlEnum("rnd")] KnightMissionCompeted,
		[XmlEnum("trn")] TournamentMissionCompleted,
		[XmlEnum("mns")] MonsterMissionCompleted,
		[XmlEnum("dbpr")] DoublePrizeGained,
		[XmlEnum("dbpu")] DoublePurchase,
		[XmlEnum("rate")] RateItPrompt,
		[XmlEnum("np")] NeedEquipToWin
	}
	
	public enum WaitFor
	{
		Nothing,
		PlayerAnimHit,
		PlayerAnimComplete,
		OpponentAnimHit,
		OpponentAnimComplete,
		BattleFinish,
		
		All
	}

	const string FILE_NAME = "notifs.xml";
	/// <summary>
	/// Pending 3-second retry. It exists only while the queue holds entries none of which may be
	/// shown yet.
	/// </summary>
	static TimerUnit check_notifications_timer = null;
	
	/// <summary>
	/// Entries not yet shown. The entry on screen is removed from here and held in
	/// current_notification.
	/// </summary>
	static List<Notification> notifications_queue = new List<Notification>();
	static Notification current_notification = null;
	
	/// <summary>
	/// A single slot: a later CallWhenNotificationsFinished call replaces an earlier pending one.
	/// </summary>
	public static Action fin_delegate = null;

	public static MapCatalog.FbPost GetFbPostByNotifKey (string key)
	{

		return MapCatalog.fbPosts[key];
	}

	public static void Load()
	{	
		// The queue is cleared first so loading replaces entries instead of adding to them. The
		// entry on screen is left as is.
		notifications_queue.Clear();
		
		NotificationList nl = DataProduce.LoadDataFromXMLFile<NotificationList> (FILE_NAME);
		if(nl != null && nl.notifications != null)
		{
			for(int i=0; i<nl.notifications.Length; i++)
			{
				notifications_queue.Add(nl.notifications[i]);
			}
		}
	}
	
	public static void Save()
	{
		NotificationList nl = new NotificationList();
		
		if(notifications_queue != null)
		{
			List<Notification> array = new List<Notification>();
			foreach(Notification msg in notifications_queue)
			{
				if(msg.is_stored)
					array.Add(msg);
			}
			
			// Only stored entries are written. With none, an empty array is saved.
			nl.notifications = array.ToArray();
		}
		
		DataProduce.SaveDataToXMLFile (nl, FILE_NAME);
	}
	
	public static void CallWhenNotificationsFinished(Action _act)
	{
		// Runs the action immediately only when nothing is queued or on screen. Otherwise
		// ShowNextNotificationLoop calls it once it finds the queue empty.
		if(notifications_queue.Count == 0 && current_notification == null)
		{
			_act();
		}
		else
		{
			fin_delegate = _act;
		}
	}
	
	public static void AddToQueue(Type type, string key, int level=1)
	{
		AddToQueue(new Notification(){ type = type, key=key });
	}

	public static void AddToQueue(Type type, int id=0, int level=1, bool is_stored=true, WaitFor waiting=WaitFor.Nothing)
	{
		AddToQueue(new Notification(){ type = type, id = id, level=level, is_stored=is_stored, waiting=waiting });
	}

	private static void AddToQueue(Notification notification)
	{
		notifications_queue.Add(notification);

		// When idle, this tries to show the entry right away. The loop saves when it dequeues
		// something, so the Save here covers the case where nothing could be shown.
		if(current_notification == null)
		{
			ShowNextNotificationLoop();
			
			if(current_notification == null)
				Save();
		}
		else
		{
			Save();
		}
	}
	
	public static void RemoveFromQueue(Type type, int id=0, int level=1)
	{
		for(int i=0; i<notifications_queue.Count; i++)
		{
			// Only the first entry matching type, id and level is removed. The entry already on
			// screen is not in the queue, so it is unaffected.
			if(notifications_queue[i].type == type && 
			   notifications_queue[i].id == id && 
			   notifications_queue[i].level == level)
			{
				notifications_queue.Remove(notifications_queue[i]);
				break;
			}
		}
		
		Save();
	}
	
	public static void FinishWaiting(WaitFor waiting)
	{
		bool yeah = false;
		
		for(int i=0; i<notifications_queue.Count; i++)
		{
			// A wait is released on an exact match, when a Complete event arrives for the same
			// side's Hit wait, or for any wait when All is passed. For example,
			// FinishWaiting(PlayerAnimComplete) frees entries waiting on PlayerAnimComplete and on
			// PlayerAnimHit.
			if( notifications_queue[i].waiting == waiting ||
			   (notifications_queue[i].waiting == WaitFor.PlayerAnimHit && waiting == WaitFor.PlayerAnimComplete) ||
			   (notifications_queue[i].waiting == WaitFor.OpponentAnimHit && waiting == WaitFor.OpponentAnimComplete) ||
			   (notifications_queue[i].waiting != WaitFor.Nothing && waiting == WaitFor.All) )
			{
				notifications_queue[i].waiting = WaitFor.Nothing;
				yeah = true;
				Debug.Log("finish waiting "+waiting+": "+notifications_queue[i].id);
			}
		}
		
		// The loop resumes only when idle and something was freed. No save is needed because
		// waiting is never written.
		if(current_notification == null && yeah)
			ShowNextNotificationLoop();
	}
	
	public static void ShowNextNotificationLoop()
	{
		// Clearing this first marks the previous notification as finished. Every popup close path
		// comes back here.
		current_notification = null;
		
		// Cancels any pending retry so it does not fire on top of this pass.
		if(check_notifications_timer != null)
			Timer.Stop(ref check_notifications_timer);
		
		if(notifications_queue.Count == 0)
		{
			if(fin_delegate != null)
			{
				fin_delegate();
				// Cleared after the call so the finish action runs only once.
				fin_delegate = null;
			}
			return;
		}
		
		for(int i=0; i<notifications_queue.Count; i++)
		{
			bool showIt = true;

			// A waiting entry is skipped. Equipment upgrades are held while the battle layer is
			// displayed. Posts, mission results, the rate prompt and the equipment hint need the
			// start menu or a fully loaded map menu. Any other type may show at once. Skipped
			// entries keep their place.
			if(notifications_queue[i].waiting != WaitFor.Nothing)
				showIt = false;
			else if(notifications_queue[i].type == Type.SkillUpgradeComplete || 
			        notifications_queue[i].type == Type.WeaponUpgradeComplete || 
			        notifications_queue[i].type == Type.ShieldUpgradeComplete || 
			        notifications_queue[i].type == Type.ArmorUpgradeComplete)
				showIt = !BaseLayer.IsDisplayed<BattleLayer>();
			else if(notifications_queue[i].type == Type.TitlePost || 
			        notifications_queue[i].type == Type.KnightMissionCompeted || 
			        notifications_queue[i].type == Type.MonsterMissionCompleted || 
			        notifications_queue[i].type == Type.TournamentMissionCompleted || 
			        notifications_queue[i].type == Type.RateItPrompt || 
			        notifications_queue[i].type == Type.NeedEquipToWin)
				showIt = (BaseMenu.current_menu is StartMenu) || (BaseMenu.current_menu is BattleMapMenu && MapController.isMapLoadedFull);
			
			if(showIt)
			{
				current_notification = notifications_queue[i];
				notifications_queue.RemoveAt(i);
				
				// The lambda reads current_notification when the timer fires, not when it is
				// added.
				Timer.Add(0.1f, ()=>{ ShowNotification(current_notification); });
				
				Save();
				
				break;
			}
		}
		
		if(current_notification == null && notifications_queue.Count > 0)
		{
			// Nothing is eligible, so the loop tries again in 3 seconds. The timer clears its own
			// field before looping, so the Stop above does not target a timer that has already
			// fired.
			check_notifications_timer = Timer.Add(3f, ()=>{ check_notifications_timer=null; ShowNextNotificationLoop(); });
		}
	}
	
	private static void ShowNotification(Notification notification)
	{
		// Every branch must end in ShowNextNotificationLoop, either directly or through the
		// popup's close callback. Otherwise current_notification stays set and the queue stalls.
		switch(notification.type)
		{
		case Type.SkillUpgradeComplete:
			EquipmentData edSkill = EquipmentData.DataForSkill(notification.id);
			if(edSkill != null)
			{
				NotificationPopupLayer.ShowWithEquipment(edSkill, notification.level, ()=>ShowNextNotificationLoop());
			}
			else
				ShowNextNotificationLoop();
			break;
		case Type.WeaponUpgradeComplete:
			// For weapons, shields and armor, the id indexes the catalog to get the item level
			// that the popup data is built from.
			EquipmentData edWpn = EquipmentData.DataForSword(WeaponCatalog.catalog[notification.id].itemLevel);
			if(edWpn != null)
			{
				NotificationPopupLayer.ShowWithEquipment(edWpn, notification.level, ()=>ShowNextNotificationLoop());
			}
			else
				ShowNextNotificationLoop();
			break;
		case Type.ShieldUpgradeComplete:
			EquipmentData edShld = EquipmentData.DataForShield(ShieldCatalog.catalog[notification.id].itemLevel);
			if(edShld != null)
			{
				NotificationPopupLayer.ShowWithEquipment(edShld, notification.level, ()=>ShowNextNotificationLoop());
			}
			else
				ShowNextNotificationLoop();
			break;
		case Type.ArmorUpgradeComplete:
			EquipmentData edArm = EquipmentData.DataForArmor(ArmorCatalog.catalog[notification.id].itemLevel, 0);
			if(edArm != null)
			{
				NotificationPopupLayer.ShowWithEquipment(edArm, notification.level, ()=>ShowNextNotificationLoop());
			}
			else
				ShowNextNotificationLoop();
			break;
		case Type.TitlePost:
			DialogLayer.ShowForTitleGainedPublish(notification.level, ()=>ShowNextNotificationLoop());
			break;
		case Type.KnightMissionCompeted:
			DialogLayer.ShowForKnightMissionPublish(MapCatalog.GetPoint(notification.key), GetFbPostByNotifKey(notification.key), ()=>ShowNextNotificationLoop());
			break;
		case Type.TournamentMissionCompleted:
			DialogLayer.ShowForTournamentWinPublish(MapCatalog.GetPoint(notification.key), GetFbPostByNotifKey(notification.key), ()=>ShowNextNotificationLoop());
			break;
		case Type.MonsterMissionCompleted:
			DialogLayer.ShowForMonsterWinPublish(MapCatalog.GetPoint(notification.key), GetFbPostByNotifKey(notification.key), ()=>ShowNextNotificationLoop());
			break;
		case Type.DoublePrizeGained:
			// This type shows nothing and simply advances to the next entry.
			ShowNextNotificationLoop();
			break;
		case Type.DoublePurchase:
			DialogLayer.ShowForDoublePurchase((PurchaseHelper.GamePurchases)notification.id, string.Empty, ()=>ShowNextNotificationLoop());
			break;
		case Type.AchievementUnlocked:
			AchievementEntity achievEnt = Achievements.CreateAchievementEntityByAnum(notification.id);
			if(achievEnt != null)
			{
				// Reports the achievement's number to the social service and sets its progress to
				// the stored level before showing the popup.
				Achievements.SynchronizeWithSocial(new int[] {achievEnt.shape.anum});
				achievEnt.fulfillment = notification.level;
				NotificationPopupLayer.ShowWithAchievement(achievEnt, notification.level, ()=>ShowNextNotificationLoop());
			}
			else
				ShowNextNotificationLoop();
			break;
		case Type.GameModeUnloked:
			ShowNextNotificationLoop();
			break;
		case Type.NeedEquipToWin:
			// The first loss without equipment shows the guide with false and records state 1.
			// Later losses show it with true.
			if(PlayerData.preferences.guides.GetGuideState("first_loose_without_equip") == 0)
			{
				GuideGoToEquipShopLayer.ShowWithAction(()=> 
				                                       {  // switch on guide
					PlayerData.preferences.guides.SetGuideState("first_loose_without_equip", 1);
					ShowNextNotificationLoop();
				}, false);
			}
			else
			{
				GuideGoToEquipShopLayer.ShowWithAction(()=>ShowNextNotificationLoop(), true);
			}
			break;
		case Type.RateItPrompt:
			RateItDialog.ShowDoYouLikeDialog(()=>ShowNextNotificationLoop());
			break;
		default:
			ShowNextNotificationLoop();
			break;
		}
	}
	
	public static void CallNotificationLoop()
	{
		// Starts the loop only when idle, so calling this while a popup is open does nothing.
		if(current_notification == null)
			ShowNextNotificationLoop();
	}
}


// - Rate It Dialog para Android y iOS (Simil del de CrossPromo). Muestra mensajes de: Like -> Rate It - Feedback -----------------------------------
public class RateItDialog : MonoBehaviour
{
	public static string rate_link = string.Empty;
	
	public static void ShowDoYouLikeDialog (Action callBack)
	{
		Debug.Log("Show DoYouLike Dialog");

		// In the editor the dialogs are skipped and the callback runs at once.
		if (Application.isEditor)
		{
			callBack();
			return;
		}

		string headerTitle = string.Empty;
		string messageText = Localizations.GetString(LocalizationEnum.DoYouLikeTitle);
		string buttonYesText = Localizations.GetString(LocalizationEnum.DoYouLikeButtonYesText);
		string buttonNoText = Localizations.GetString(LocalizationEnum.DoYouLikeButtonNoText);
		
		BaseFunctions.ShowDialog (headerTitle, messageText, buttonYesText, buttonNoText, delegate (BaseFunctions.DialogResult clickResult) {
			Debug.Log("DoYouLike Dialog result: " + clickResult);
			// A positive answer leads to the rate prompt and a negative one to the feedback
			// prompt, and each reports 1 or 0 to statistics and analytics. callBack is passed
			// along, so the chain continues only when that second dialog closes with one of its
			// two handled results.
			if (clickResult == BaseFunctions.DialogResult.bPositive)
			{
				ShowAskRateItDialog (callBack);
				ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.RateLikeGame, 1);
				CustomAnalytics.LikeIt(true, GamePreferences.gamePreferences.gameRateCount);

			} else if (clickResult == BaseFunctions.DialogResult.bNegative) {
				ShowAskFeedbackDialog (callBack);
				ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.RateLikeGame, 0);
				CustomAnalytics.LikeIt(false, GamePreferences.gamePreferences.gameRateCount);
			}
		});
	}
	public static void ShowAskRateItDialog (Action callBack)
	{
		Debug.Log("Show AskRateIt Dialog");
		string messageText = Localizations.GetString(LocalizationEnum.AskRateItMessage);
		string buttonYesText = Localizations.GetString(LocalizationEnum.CrossPromoInstallButton);
		string buttonNoText = Localizations.GetString(LocalizationEnum.MessageCloseButton);
		BaseFunctions.ShowDialog (string.Empty, messageText, buttonYesText, buttonNoText, delegate (BaseFunctions.DialogResult clickResult) {
			if (clickResult == BaseFunctions.DialogResult.bPositive) {
				MakeRateIt();
				ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.RateItStore, 1);
				CustomAnalytics.RateIt(true, GamePreferences.gamePreferences.gameRateCount);
				callBack();
			} else if (clickResult == BaseFunctions.DialogResult.bNegative) {
				// Declining still saves preferences. The game is marked as rated only in
				// MakeRateIt.
				GamePreferences.SavePreferences();
				ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.RateItStore, 0);
				CustomAnalytics.RateIt(false, GamePreferences.gamePreferences.gameRateCount);
				callBack();
			}
		});
	}
	
	public static void ShowAskFeedbackDialog (Action callBack)
	{
		string messageText = Localizations.GetString(LocalizationEnum.AskFeedbackMessage);
		string buttonYesText = Localizations.GetString(LocalizationEnum.CrossPromoInstallButton);
		string buttonNoText = Localizations.GetString(LocalizationEnum.MessageCloseButton);
		BaseFunctions.ShowDialog (string.Empty, messageText, buttonYesText, buttonNoText, delegate (BaseFunctions.DialogResult clickResult) {
			if (clickResult == BaseFunctions.DialogResult.bPositive) {
				MakeEMail();
				ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.RateItMail, 1);
				CustomAnalytics.MailIt(true, GamePreferences.gamePreferences.gameRateCount);
				callBack();

			} else if (clickResult == BaseFunctions.DialogResult.bNegative) {
				ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.RateItMail, 0);
				CustomAnalytics.MailIt(false, GamePreferences.gamePreferences.gameRateCount);
				callBack();
			}
		});
	}

	public static void MakeRateIt ()
	{
		// Records that the game was rated and saves before the app hands off to the store page.
		PlayerData.preferences.guides["is_game_rated"] = 1;
		GamePreferences.SavePreferences();
		
		// The target depends on the configured store. It can be a market URI, a store deep link
		// built from the bundle name, a web review page, or the native rate call for the remaining
		// listed stores. Any other store opens nothing.
		if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
		{
			Application.OpenURL("market://details?id=" + BaseFunctions.GetBundleName());
		}
		else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.SamsungStore)
		{
			Application.OpenURL("samsungapps://ProductDetail/" + BaseFunctions.GetBundleName());
		}
		else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AppleStore)
		{
			Application.OpenURL("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&mt=8&id=APP_STORE_ID");
		}
		else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AmaznStore || PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.Xiaomi || PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexStore || PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexD)
		{
			BaseFunctions.rateIt();
		}
	}
	
	public static void MakeEMail ()
	{
		string email_string = "support@game-studio.example";
		string subject_string = Localizations.GetString(LocalizationEnum.SupportMailSubject);
		// Fills the [ID], [STORE] and [BUILD] placeholders of the localized subject with the
		// client token, the store name, and the client and bundle versions.
		subject_string = subject_string.Replace("[ID]", "" + ConnectionManager.ClientToken);
		subject_string = subject_string.Replace("[STORE]", "" + PluginParameters.pluginParameters.usedStoreName);
		subject_string = subject_string.Replace("[BUILD]", "c"+MainInterface.clientVersion+" - b"+BundleManager.clientAssetBundlesVersion);
		// EscapeURL encodes spaces as '+', which a mailto link would keep literally, so each is
		// swapped for %20. For example, "Bug report" becomes "Bug+report" and then "Bug%20report".
		subject_string = WWW.EscapeURL(subject_string).Replace("+", "%20");
		string body_string = string.Empty;
		body_string = WWW.EscapeURL(body_string).Replace("+", "%20");
		
		Application.OpenURL("mailto:" + email_string + "?subject=" + subject_string + "&body=" + body_string);
	}
}
