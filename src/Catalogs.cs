/*
 * Loads every game catalog from one server call and keeps the hashcodes sent with that call.
 * LoadFromServer sends the current hashcodes, obtained through GetHashcodes and adjusted by
 * AchievementsCatalog. It then passes each section of the response to that catalog's loader in a
 * fixed order. Hashcodes are stored through ParseAndSaveHashcodes and written to an XML file via
 * SerializedHashcodes when DataProduce allows caching. The Get*Field helpers let loaders read
 * decoded JSON dictionaries with defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class Catalogs
{
    public delegate void CatalogLoadDelegate(bool isLoadingSuccessful);

    private const string HASHCODE_FILE = "hashcodes.xml";

    /// <summary>
    /// Set only after a response loads completely; nothing here sets it back to false.
    /// </summary>
    public static bool is_loaded = false;

    public static void LoadFromServer(CatalogLoadDelegate loadDelegate)
    {
        Dictionary<string, string> hashcodesRequest = GetHashcodes();
        // Passed by ref, so AchievementsCatalog may change or replace the request dictionary
        // before it is encoded.
        AchievementsCatalog.LoadCachedCatalog(ref hashcodesRequest);
		string[] keys = new string[2]{ "hashcodes", "locale_files" };
        // The locale value is the source file names joined with commas, with "metadata" appended.
        string[] values = new string[2]{ MiniJSON_dortador.jsonEncode(hashcodesRequest), String.Join(",", Localizations.sourceFiles) + ",metadata" };
        ConnectionManager.CallServerApi("get_catalogs", keys, values, 
        (string result, bool success) =>
        {
            if (success && !string.IsNullOrEmpty(result))
            {
				// Sections missing from the response are skipped and keep their current data. The
				// first loader that fails reports false and returns, so sections loaded before it
				// stay replaced, is_loaded is unchanged and the hashcodes are not saved.
				IDictionary newCatalog = (IDictionary)MiniJSON_dortador.jsonDecode(result);

				if (newCatalog.Contains("levels")
					&& !LevelExpirience.LoadCatalog(newCatalog["levels"]))
				{
					loadDelegate(false);
					return;
				}

				if (newCatalog.Contains("weapons")
					&& !WeaponCatalog.LoadAllCatalog(newCatalog["weapons"]))
				{
					loadDelegate(false);
					return;
				}

				if (newCatalog.Contains("shields")
					&& !ShieldCatalog.LoadAllCatalog(newCatalog["shields"]))
				{
					loadDelegate(false);
					return;
				}

				if (newCatalog.Contains("armors")
					&& !ArmorCatalog.LoadAllCatalog(newCatalog["armors"]))
				{
					loadDelegate(false);
					return;
				}

				if (newCatalog.Contains("battle_parameters")
					&& !BattleCatalog.LoadAllCatalog(newCatalog["battle_parameters"]))
				{
					loadDelegate(false);
					return;
				}

				if (newCatalog.Contains("cards")
					&& !CardsCatalog.LoadCatalog(newCatalog["cards"]))
				{
					loadDelegate(false);
                    return;
				}

				if (newCatalog.Contains("currency")
					&& !CurrencyCatalog.LoadAllCatalog(newCatalog["currency"]))
				{
					loadDelegate(false);
					return;
				}

				if (newCatalog.Contains("main")
					&& !MainCatalog.LoadAllCatalog(newCatalog["main"]))
				{
					loadDelegate(false);
					return;
				}

				if (newCatalog.Contains("skins")
					&& !SkinCatalog.LoadAllCatalog(newCatalog["skins"]))
				{
					loadDelegate(false);
					return;
				}

				if (newCatalog.Contains("map") && !MapCatalog.LoadAllCatalog(newCatalog["map"]))
				{
					loadDelegate(false);
					return;
				}

				if (newCatalog.Contains("daily_rewards")
					&& !DailyRewardControl.LoadAllCatalog(newCatalog["daily_rewards"]))
				{
					loadDelegate(false);
					return;
				}

				if (newCatalog.Contains("clans")
					&& !ClanCatalog.LoadAllCatalog(newCatalog["clans"]))
				{
					loadDelegate(false);
					return;
				}
				if (newCatalog.Contains("achievements")
					&& !AchievementsCatalog.LoadAllCatalog((IList)newCatalog["achievements"]))
				{
					loadDelegate(false);
					return;
				}
				if (newCatalog.Contains("localization_strings")
                    && !Localizations.LoadDataFiles((IDictionary)newCatalog["localization_strings"], Localizations.sourceFiles))
					{
						loadDelegate(false);
                   		return;
					}
				if(newCatalog.Contains("multilanguage_localizations")
					&& !Localizations.LoadMultilanguageStrings((IDictionary)newCatalog["multilanguage_localizations"]))
				{
					loadDelegate(false);
					return;
				}
				// Hashcodes are stored last, so they change only after every section in the
				// response has loaded.
				if (newCatalog.Contains("hashcodes"))
				{
					ParseAndSaveHashcodes(newCatalog["hashcodes"]);
				}
				is_loaded = true;
				loadDelegate(true);
			}
			else
			{
				loadDelegate(false);
			}
		});
	}

	/// <summary>
	/// Null data or a missing key gives the default; a present value that is not a boxed double
	/// throws.
	/// </summary>
	public static int GetIntField(IDictionary data, string key, int defaultValue = 0)
	{
		if (data != null && data.Contains(key))
		{
			return (int)(double)data[key];
		}
		return defaultValue;
	}

	/// <summary>
	/// A present value that is not a string throws; a null value comes back as null, not as the
	/// default.
	/// </summary>
	public static string GetStringField(IDictionary data, string key, string defaultValue = "")
    {
        if (data != null && data.Contains(key))
        {
            return (string)data[key];
        }
        return defaultValue;
    }

	public static float GetFloatField(IDictionary data, string key, float defaultValue = 0)
	{
		if (data != null && data.Contains(key))
		{
			return (float)(double)data[key];
		}
		return defaultValue;
	}

	public static bool GetBoolField(IDictionary data, string key, bool defaultValue = false)
	{
		if (data != null && data.Contains(key))
		{
			return (bool)data[key];
		}
		return defaultValue;
	}
	/// <summary>
	/// Keeps the dictionary as two parallel arrays, because XmlSerializer cannot write
	/// dictionaries; the short element names become the XML tags.
	/// </summary>
	[System.Serializable]
	public class SerializedHashcodes
	{
		[XmlElement("hn")]
		public string[] hash_names;
		[XmlElement("hv")]
		public string[] hash_values;
		
		/// <summary>
		/// Index i in both arrays holds one key and its value, in the dictionary's enumeration
		/// order.
		/// </summary>
		public void SetValues(Dictionary<string, string> hashcodes)
		{
			hash_names = new string[hashcodes.Count];
			hash_values = new string[hashcodes.Count];
			int i = 0;
			foreach (string key in hashcodes.Keys)
			{
				hash_names[i] = key;
				hash_values[i] = hashcodes[key];
				i++;
			}
		}
		
		public Dictionary<string, string> GetValues()
		{
			Dictionary<string, string> hashcodes = new Dictionary<string, string>();
			if (hash_names != null && hash_values != null)
			{
				// Walks hash_names; if a name repeats, its last value wins.
				for (int i = 0; i < hash_names.Length; i++)
				{
					hashcodes[hash_names[i]] = hash_values[i];
				}
			}
			return hashcodes;
		}
	}

	/// <summary>
	/// Null until the first read or the first server response. GetHashcodes fills it once, and
	/// later calls return the same instance.
	/// </summary>
	public static Dictionary<string, string> hashcodes = null;

	public static Dictionary<string, string> GetHashcodes()
	{
		if (hashcodes == null)
		{
			SerializedHashcodes serializedHashcodes
					= DataProduce.IsCacheEnabled() ? DataProduce.LoadDataFromXMLFile<SerializedHashcodes>(HASHCODE_FILE) : null;
			if (serializedHashcodes != null)
			{
				hashcodes = serializedHashcodes.GetValues();
			}
			else
			{
				hashcodes = new Dictionary<string, string>();
			}
		}
		return hashcodes;
	}

	/// <summary>
	/// Replaces the in-memory hashcodes with the response's entries, and writes them to the cache
	/// file only when caching is enabled.
	/// </summary>
	public static void ParseAndSaveHashcodes(object catalogData)
	{
		hashcodes = new Dictionary<string, string>();
		IDictionary hashcodesResponse = (IDictionary)catalogData;
		foreach (string key in hashcodesResponse.Keys)
		{
			hashcodes[key] = (string)hashcodesResponse[key];
		}
		SerializedHashcodes serializedHashcodes = new SerializedHashcodes();
		serializedHashcodes.SetValues(hashcodes);
		if (DataProduce.IsCacheEnabled())
		{
			DataProduce.SaveDataToXMLFile(serializedHashcodes, HASHCODE_FILE);
		}
	}
}
