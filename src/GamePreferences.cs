/*
 * Holds the player's locally saved settings, linked-account flags, guide states and map progress
 * in one static instance. LoadPreferences reads that instance from an XML file and SavePreferences
 * writes it back. Two private five-slot arrays, indexed by ItemType, hold the content ids seen at
 * the last check and the ids still badged as new. They are persisted through the public av_ and
 * bd_ list properties. UpdateAvailableContent compares the catalogs with the stored ids and badges
 * the new ones, which the count methods and UpdateNewContentUIBadges expose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;

[XmlRoot("a")]
[Serializable]
public class GamePreferences
{
	private const string PREFS_FILE = "some.xml";

	/// <summary>
	/// Every static method here reads this instance, so LoadPreferences must run before any of
	/// them.
	/// </summary>
	public static GamePreferences gamePreferences;

	#region Fields which we save to file

	[XmlElement("q")]
	public bool isMusicEnable;

	[XmlElement("r")]
	public bool isSoundEnable;

	[XmlElement("sg")]
	public bool isFBAccountLinked;

	[XmlElement("sq")]
	public bool isVKAccountLinked;

	[XmlElement("ss")]
	public bool isOKAccountLinked;

	[XmlElement("gp_acc")]
	public bool isGPAccountLinked;

	[XmlElement("xbox")]
	public bool isXboxAccountLinked;

	[XmlElement("gcenter")]
	public bool isGameCenterLinked;

	[XmlElement("cu")]
	public ConnectionManager.LoginType loginTypeUsed = ConnectionManager.LoginType.Logout;

	[XmlElement("sj")]
	public bool isGameRated;

	[XmlElement("sf")]
	public int gameRateCount;

	[XmlElement("sk")]
	public int lastGameCountOnRateDialog;

	[XmlElement("sp")]
	public bool isQuestionaryShowed;

	[XmlElement("wwh")]
	public List<int> blackList;

	[XmlElement("wz")]
	public List<PurchaseHelper.GamePurchases> unprocessedPurchases;

	[XmlElement("wwj")]
	public int equipmentMenuGuideState;

	[XmlElement("wwk")]
	public int skillsMenuGuideState;

	[XmlElement("wwz")]
	public int equipmentMenuForceGuideState;

	[XmlElement("wwx")]
	public int purchaseMenuHealthGuideState;

	[XmlElement("wwv")]
	public int purchaseMenuCrystalsGuideState;

	[XmlElement("wwb")]
	public int wheelGuideState;

	[XmlElement("mps")]
	public bool isMonsterPresentedGuide;

	[XmlElement("spg")]
	public bool isSwordPurchaseGuideShowed;

	[XmlElement("tps")]
	public bool isTournamentPresentedGuide;

	[XmlElement("wds")]
	public int skillHelpGuideState;

	[XmlElement("egm")]
	public int endGameMessage;

	[XmlElement("wws")]
	public int friendMenuGuideState;

	[XmlElement("slev")]
	public int oldLevel;

	[XmlElement("connection_id")]
	public int client_connection_id;

	[XmlElement("map_points")]
	public List<string> map_points;

	[XmlElement("point_wins")]
	public List<int> point_wins;

	[XmlElement("sid")]
	public int server_id;

	/// <summary>
	/// This array is not serialized directly; the av_ properties below read and replace its slots.
	/// </summary>
	[XmlIgnore]
	private List<int>[] availableContentData = new List<int>[]
	{
		new List<int>(), new List<int>(), new List<int>(),
		new List<int>(), new List<int>()
	};

	[XmlIgnore]
	private List<int>[] badgesContentData = new List<int>[]
	{
		new List<int>(), new List<int>(), new List<int>(),
		new List<int>(), new List<int>()
	};

	#endregion

	/// <summary>
	/// Each property maps one ItemType slot. The setter replaces the whole list in that slot rather
	/// than copying items into it.
	/// </summary>
	[XmlElement("av_we")]
	public List<int> availableDataWeapons
	{
		get { return availableContentData[(int)ItemType.Weapon]; }
		set { SetAvailableContentData((int)ItemType.Weapon, value); }
	}
	[XmlElement("av_sh")]
	public List<int> availableDataShields
	{
		get { return availableContentData[(int)ItemType.Shield]; }
		set { SetAvailableContentData((int)ItemType.Shield, value); }
	}
	[XmlElement("av_ar")]
	public List<int> availableDataArmors
	{
		get { return availableContentData[(int)ItemType.Armor]; }
		set { SetAvailableContentData((int)ItemType.Armor, value); }
	}
	[XmlElement("av_sl")]
	public List<int> availableDataSkills
	{
		get { return availableContentData[(int)ItemType.Skill]; }
		set { SetAvailableContentData((int)ItemType.Skill, value); }
	}
	[XmlElement("av_sn")]
	public List<int> availableDataSkins
	{
		get { return availableContentData[(int)ItemType.Skin]; }
		set { SetAvailableContentData((int)ItemType.Skin, value); }
	}

	[XmlElement("bd_we")]
	public List<int> badgesDataWeapons
	{
		get { return badgesContentData[(int)ItemType.Weapon]; }
		set { SetBadgesContentData((int)ItemType.Weapon, value); }
	}
	[XmlElement("bd_sh")]
	public List<int> badgesDataShields
	{
		get { return badgesContentData[(int)ItemType.Shield]; }
		set { SetBadgesContentData((int)ItemType.Shield, value); }
	}
	[XmlElement("bd_ar")]
	public List<int> badgesDataArmors
	{
		get { return badgesContentData[(int)ItemType.Armor]; }
		set { SetBadgesContentData((int)ItemType.Armor, value); }
	}
	[XmlElement("bd_sl")]
	public List<int> badgesDataSkills
	{
		get { return badgesContentData[(int)ItemType.Skill]; }
		set { SetBadgesContentData((int)ItemType.Skill, value); }
	}
	[XmlElement("bd_sn")]
	public List<int> badgesDataSkins
	{
		get { return badgesContentData[(int)ItemType.Skin]; }
		set { SetBadgesContentData((int)ItemType.Skin, value); }
	}

	/// <summary>
	/// A fresh profile has audio on, no linked accounts, a logged-out login type, and reset guides
	/// and map progress. client_connection_id falls in 0 to 999999, because Random.Range excludes
	/// the upper int bound.
	/// </summary>
	public GamePreferences()
	{
		isGameRated = false;
		isFBAccountLinked = false;
		isVKAccountLinked = false;
		isGPAccountLinked = false;	
		isXboxAccountLinked = false;
		isGameCenterLinked = false;
        isOKAccountLinked = false;

        client_connection_id = UnityEngine.Random.Range(0, 1000000);

		gameRateCount = 0;
		lastGameCountOnRateDialog = 0;

		isMusicEnable = true;
		isSoundEnable = true;

		loginTypeUsed = ConnectionManager.LoginType.Logout;

		isQuestionaryShowed = false;

		blackList = new List<int>();

		unprocessedPurchases = new List<PurchaseHelper.GamePurchases>();

		ResetOptionalGuides();
		ResetMapProgressAnimationStates();
	}

	/// <summary>
	/// Each catalog id missing from the stored list of its slot gets a badge, then the stored lists
	/// are replaced. For example, stored weapons {1,2} and catalog {1,2,5} badge 5 and store
	/// {1,2,5}. On the first call, or after ClearAvailableContent, every available id is badged.
	/// </summary>
	public static void UpdateAvailableContent()
	{
		var availableContent = GetAvailableContentId();

		for (int i = 0; i < availableContent.Length; i++)
		{
			for (int j = 0; j < availableContent[i].Count; j++)
			{
				// Slot index i is cast back to ItemType, so the order in GetAvailableContentId
				// must match the ItemType indices the properties use.
				if (!gamePreferences.availableContentData[i].Contains(availableContent[i][j]))
					AddNewContent((ItemType)i, availableContent[i][j]);
			}
		}
		
		gamePreferences.availableContentData = availableContent;
	}

	public static void ClearAvailableContent()
	{
		gamePreferences.availableContentData = new List<int>[]
		{
			new List<int>(), new List<int>(), new List<int>(),
			new List<int>(), new List<int>()
		};
	}

	/// <summary>
	/// The skills slot is always an empty list, so this path never badges a skill.
	/// </summary>
	private static List<int>[] GetAvailableContentId()
	{
		return new List<int>[]{
			WeaponCatalog.GetAvailableWeaponIds(),
			ShieldCatalog.GetAvailableShieldsIds(),
			ArmorCatalog.GetAvailableArmorIds(),
			new List<int>(),
			SkinCatalog.GetAvailableSkinIds()
		};
	}

	/// <summary>
	/// Counts categories that have at least one badge, not badged items. Three new weapons and one
	/// new skin give 2.
	/// </summary>
	public static int NewContentCount()
	{
		int count = 0;

		for (int i = 0; i < gamePreferences.badgesContentData.Length; i++)
		{
			if (gamePreferences.badgesContentData[i].Count > 0)
				count++;
		}

		return count;
	}

	public static int NewContentCountFor(ItemType content_type)
	{
		return gamePreferences.badgesContentData[(int)content_type].Count;
	}

	/// <summary>
	/// An id is added only if it is not already badged, so this path adds no duplicates. The return
	/// value tells whether it was added.
	/// </summary>
	public static bool AddNewContent(ItemType content_type, int content_idx)
	{
		if (!IsNewContent(content_type, content_idx))
		{
			gamePreferences.badgesContentData[(int)content_type].Add(content_idx);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns false when the id has no badge.
	/// </summary>
	public static bool RemoveNewContent(ItemType content_type, int content_idx)
	{
		if (IsNewContent(content_type, content_idx))
		{
			gamePreferences.badgesContentData[(int)content_type].Remove(content_idx);
			return true;
		}

		return false;
	}

	public static bool IsNewContent(ItemType content_type, int content_idx)
	{
		return gamePreferences.badgesContentData[(int)content_type].Contains(content_idx);
	}

	/// <summary>
	/// Changes no data; it only asks the navigation and shop layers to redraw, passing -1 to each
	/// shop section.
	/// </summary>
	public static void UpdateNewContentUIBadges()
	{
		NavigationLayer.UpdateUIContent();
		ShopEntryLayer.UpdateUIContent();
		ShopSectionArmorLayer.UpdateEquipmentState(-1);
		ShopSectionShieldsLayer.UpdateEquipmentState(-1);
		ShopSectionSwordsLayer.UpdateEquipmentState(-1);
		ShopSectionSkinsLayer.UpdateSkinsState(-1);
	}

	/// <summary>
	/// server_id becomes -1 and both progress lists become empty.
	/// </summary>
	private void ResetMapProgressAnimationStates()
	{
		server_id = -1;
		map_points = new List<string>();
		point_wins = new List<int>();
	}

	public void ResetOptionalGuides()
	{
		equipmentMenuForceGuideState = 0;
		purchaseMenuHealthGuideState = 0;
		purchaseMenuCrystalsGuideState = 0;
		friendMenuGuideState = 0;
		wheelGuideState = 0;
		endGameMessage = 0;
		equipmentMenuGuideState = 0;
		skillsMenuGuideState = 0;
		skillHelpGuideState = 0;

		isMonsterPresentedGuide = false;
		isTournamentPresentedGuide = false;
		isSwordPurchaseGuideShowed = false;
	}

	/// <summary>
	/// A null load result falls back to a fresh default instance. In the editor, one specific
	/// device id turns music and sound off. An oldLevel above 1 sets PlayerData.isOldUserPrefs.
	/// </summary>
	public static void LoadPreferences()
	{
		gamePreferences = DataProduce.LoadDataFromXMLFile<GamePreferences>(PREFS_FILE);

		if (gamePreferences == null)
			gamePreferences = new GamePreferences();

		string deviceID = SystemInfo.deviceUniqueIdentifier;

		if (Application.isEditor && deviceID == "B02F017B-7BCD-58E8-928F-6DE595693676")
		{
			gamePreferences.isMusicEnable = false;
			gamePreferences.isSoundEnable = false;
		}

		if (gamePreferences.oldLevel > 1)
			PlayerData.isOldUserPrefs = true;
	}

	public static void SavePreferences()
	{
		DataProduce.SaveDataToXMLFile<GamePreferences>(gamePreferences, PREFS_FILE);
	}

	/// <summary>
	/// If the array is null, it is recreated with five empty slots before one slot is replaced by
	/// the given list.
	/// </summary>
	private void SetBadgesContentData(int index, List<int> list)
	{
		if (badgesContentData == null)
		{
			badgesContentData = new List<int>[]
			{
				new List<int>(), new List<int>(), new List<int>(),
				new List<int>(), new List<int>()
			};
		}

		badgesContentData[index] = list;
	}

	private void SetAvailableContentData(int index, List<int> list)
	{
		if (availableContentData == null)
		{
			availableContentData = new List<int>[]{
			new List<int>(), new List<int>(), new List<int>(),
			new List<int>(), new List<int>()};
		}

		availableContentData[index] = list;
	}
}
