/*
 * Holds the static table of achievement definitions (shapes), each with exactly three tiers of
 * thresholds, params, timeouts, rewards and platform ids. LoadCachedCatalog fills the table from a
 * local XML cache, and LoadAllCatalog replaces it with parsed server entries, rewrites the cache,
 * then calls Achievements.Initialize. Lookups by aid or anum scan the shared static array.
 * Localized text comes from keys built from the aid and a 1-based tier number.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine;

public class AchievementsCatalog : object
{
	/// <summary>
	/// One achievement definition; every per-tier array is allocated with length 3 so tiers 0 to 2
	/// can be indexed even when server data lists fewer values.
	/// </summary>
	[Serializable]
	public class AchievementShape : object
	{
		public string aid;

		public int anum;

		public int[] thresholds;

		public int[] aparams;

		public int[] timeouts;

		public int[] rewards;

		public string[] fb_ogid;

		public string[] gp_ach_id;

		public string[] gcenter_aid;

		public AchievementShape()
		{
			this.thresholds = new int[3];
			this.aparams = new int[3];
			this.timeouts = new int[3];
			this.rewards = new int[3];
			this.fb_ogid = new string[3];
			this.gp_ach_id = new string[3];
			this.gcenter_aid = new string[3];
		}

		[XmlIgnore]
		public string name
		{
			get
			{
				return Localizations.GetString("Achv_" + this.aid + "_Name", 0, true);
			}
		}

		/// <summary>
		/// The tier index is 0-based but keys are 1-based: _lvl 2 looks up
		/// "Achv_&lt;aid&gt;_Cond3", with the Cond1 key passed as the fallback, and "%D" becomes
		/// thresholds[2].
		/// </summary>
		public string TitleQuest(int _lvl)
		{
			return Localizations.GetStringOrDefault("Achv_" + this.aid + "_Cond" + (_lvl + 1), "Achv_" + this.aid + "_Cond1").Replace("%D", this.thresholds[_lvl].ToString());
		}

		public bool IsTitleRelativeExist()
		{
			return Localizations.IsKeyExist("Achv_" + this.aid + "CondRel");
		}

		/// <summary>
		/// Uses the key "Achv_&lt;aid&gt;CondRel" and substitutes the caller's threshold, not a
		/// stored one.
		/// </summary>
		public string TitleRelativeQuest(int threshold)
		{
			return Localizations.GetString("Achv_" + this.aid + "CondRel", 0, true).Replace("%D", threshold.ToString());
		}

		/// <summary>
		/// Same tier-to-key mapping as TitleQuest, using the Desc keys.
		/// </summary>
		public string TitleComplete(int _lvl)
		{
			return Localizations.GetStringOrDefault("Achv_" + this.aid + "_Desc" + (_lvl + 1), "Achv_" + this.aid + "_Desc1").Replace("%D", this.thresholds[_lvl].ToString());
		}
	}

	public const bool IS_ACHIEVEMENTS_ENABLED = true;

	public const int ACHIEVEMENT_LEVELS_CNT = 3;

	/// <summary>
	/// Starts empty rather than null, so the lookups below can run before any load.
	/// </summary>
	public static AchievementsCatalog.AchievementShape[] shapes = new AchievementsCatalog.AchievementShape[0];

	public const string CACHE_FILE = "achievement_shapes.xml";

	public const string HASH_FIELD = "achievements";

	[Serializable]
	public class SerializableXMLShapeData : object
	{
		[XmlElement("shapes")]
		public AchievementsCatalog.AchievementShape[] shapes;
	}

	/// <summary>
	/// When the cache is disabled or has no shapes, the previous table is kept; if that table is
	/// empty too, an existing "achievements" hash entry is set to "-1". Missing keys are not added.
	/// </summary>
	public static void LoadCachedCatalog(ref Dictionary<string, string> hashcodes)
	{
		AchievementsCatalog.SerializableXMLShapeData serializableXMLShapeData = (!DataProduce.IsCacheEnabled()) ? null : DataProduce.LoadDataFromXMLFile<AchievementsCatalog.SerializableXMLShapeData>("achievement_shapes.xml");
		if (serializableXMLShapeData != null && serializableXMLShapeData.shapes != null)
		{
			AchievementsCatalog.shapes = serializableXMLShapeData.shapes;
		}
		if (AchievementsCatalog.shapes == null || AchievementsCatalog.shapes.Length == 0)
		{
			Debug.Log("No achievement shapes in cache");
			if (hashcodes.ContainsKey("achievements"))
			{
				hashcodes["achievements"] = "-1";
			}
		}
	}

	/// <summary>
	/// An empty list leaves shapes and the cache untouched but still returns true. Any exception,
	/// including a non-numeric value or a field that is not a list, returns false before shapes is
	/// replaced and skips Achievements.Initialize.
	/// </summary>
	public static bool LoadAllCatalog(IList achvList)
	{
		try
		{
			if (achvList.Count > 0)
			{
				List<AchievementsCatalog.AchievementShape> list = new List<AchievementsCatalog.AchievementShape>();
				foreach (IDictionary dictionary in achvList)
				{
					string aid = string.Empty;
					if (dictionary.Contains("aid") && dictionary["aid"] != null)
					{
						aid = dictionary["aid"].ToString();
					}
					// Entries with no aid, or the aids "invincible" or "blacksmith", are dropped.
					if (!(aid == string.Empty) && !(aid == "invincible") && !(aid == "blacksmith"))
					{
						// "friendly" is dropped for the Xiaomi and Huawei stores and in Lansato
						// mode.
						if (aid == "friendly" && (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.Xiaomi || PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.Huawei || LansatoLogic.IsLansatoMode()))
						{
							continue;
						}
						AchievementsCatalog.AchievementShape achievementShape = new AchievementsCatalog.AchievementShape();
						if (dictionary.Contains("aid") && dictionary["aid"] != null)
						{
							achievementShape.aid = aid;
						}
						if (dictionary.Contains("anum") && dictionary["anum"] != null)
						{
							achievementShape.anum = int.Parse(dictionary["anum"].ToString());
						}
						if (dictionary.Contains("thresholds") && dictionary["thresholds"] != null)
						{
							IList thresholdValues = (IList)dictionary["thresholds"];
							// At most three values are read; extras are ignored and missing ones
							// stay 0, e.g. [5, 10] gives thresholds {5, 10, 0}.
							int thresholdCount = Mathf.Min(3, thresholdValues.Count);
							for (int i = 0; i < thresholdCount; i++)
							{
								achievementShape.thresholds[i] = int.Parse(thresholdValues[i].ToString());
							}
						}
						if (dictionary.Contains("aparam") && dictionary["aparam"] != null)
						{
							IList paramValues = (IList)dictionary["aparam"];
							int paramCount = Mathf.Min(3, paramValues.Count);
							for (int j = 0; j < paramCount; j++)
							{
								achievementShape.aparams[j] = int.Parse(paramValues[j].ToString());
							}
						}
						if (dictionary.Contains("timeouts") && dictionary["timeouts"] != null)
						{
							IList timeoutValues = (IList)dictionary["timeouts"];
							int timeoutCount = Mathf.Min(3, timeoutValues.Count);
							for (int k = 0; k < timeoutCount; k++)
							{
								achievementShape.timeouts[k] = int.Parse(timeoutValues[k].ToString());
							}
						}
						if (dictionary.Contains("rewards") && dictionary["rewards"] != null)
						{
							IList rewardValues = (IList)dictionary["rewards"];
							int rewardCount = Mathf.Min(3, rewardValues.Count);
							for (int l = 0; l < rewardCount; l++)
							{
								achievementShape.rewards[l] = int.Parse(rewardValues[l].ToString());
							}
						}
						if (dictionary.Contains("ogids") && dictionary["ogids"] != null)
						{
							IList ogidValues = (IList)dictionary["ogids"];
							int ogidCount = Mathf.Min(3, ogidValues.Count);
							for (int m = 0; m < ogidCount; m++)
							{
								// "as string" stores null for any non-string value instead of
								// throwing.
								achievementShape.fb_ogid[m] = (ogidValues[m] as string);
							}
						}
						if (dictionary.Contains("gp_ach_id") && dictionary["gp_ach_id"] != null)
						{
							IList gpIdValues = (IList)dictionary["gp_ach_id"];
							int gpIdCount = Mathf.Min(3, gpIdValues.Count);
							for (int n = 0; n < gpIdCount; n++)
							{
								achievementShape.gp_ach_id[n] = (gpIdValues[n] as string);
							}
						}
						if (dictionary.Contains("gcenter_aid") && dictionary["gcenter_aid"] != null)
						{
							IList gcenterIdValues = (IList)dictionary["gcenter_aid"];
							int gcenterIdCount = Mathf.Min(3, gcenterIdValues.Count);
							for (int p = 0; p < gcenterIdCount; p++)
							{
								achievementShape.gcenter_aid[p] = (gcenterIdValues[p] as string);
							}
						}
						list.Add(achievementShape);
					}
				}
				// The table is replaced only after every entry parsed, so a failure leaves the old
				// table in place.
				AchievementsCatalog.shapes = list.ToArray();
				if (DataProduce.IsCacheEnabled())
				{
					DataProduce.SaveDataToXMLFile<AchievementsCatalog.SerializableXMLShapeData>(new AchievementsCatalog.SerializableXMLShapeData
					{
						shapes = AchievementsCatalog.shapes
					}, "achievement_shapes.xml");
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("AchievementsCatalog load error:" + ex.Message);
			return false;
		}
		// Runs after shapes is set, and also when the list was empty.
		Achievements.Initialize();
		return true;
	}

	/// <summary>
	/// Linear scan returning the first match, or null if no shape has this aid.
	/// </summary>
	public static AchievementsCatalog.AchievementShape ShapeByAId(string _aid)
	{
		for (int i = 0; i < AchievementsCatalog.shapes.Length; i++)
		{
			if (AchievementsCatalog.shapes[i].aid == _aid)
			{
				return AchievementsCatalog.shapes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Same as ShapeByAId, but matches anum; duplicates resolve to the earliest entry.
	/// </summary>
	public static AchievementsCatalog.AchievementShape ShapeByANum(int _anum)
	{
		for (int i = 0; i < AchievementsCatalog.shapes.Length; i++)
		{
			if (AchievementsCatalog.shapes[i].anum == _anum)
			{
				return AchievementsCatalog.shapes[i];
			}
		}
		return null;
	}
}
