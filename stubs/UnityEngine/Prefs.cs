// Part of the plain stand-in for the Unity engine: PlayerPrefs as a key/value store kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static readonly object gate = new object();

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = Read();
				}
				return s_Values;
			}
		}

		internal static void Reload()
		{
			lock (gate)
			{
				s_Values = null;
			}
		}

		static string Escape(string s)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
		}

		static string Unescape(string s)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(s));
		}

		static Dictionary<string, object> Read()
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path))
			{
				return values;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				switch (parts[0])
				{
					case "i":
						values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
						break;
					case "f":
						values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
						break;
					default:
						values[key] = Unescape(parts[2]);
						break;
				}
			}
			return values;
		}

		public static void Save()
		{
			lock (gate)
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, object> kv in Values)
				{
					if (kv.Value is int)
					{
						sb.Append("i\t").Append(Escape(kv.Key)).Append('\t').Append(((int)kv.Value).ToString(CultureInfo.InvariantCulture)).Append('\n');
					}
					else if (kv.Value is float)
					{
						sb.Append("f\t").Append(Escape(kv.Key)).Append('\t').Append(((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)).Append('\n');
					}
					else
					{
						sb.Append("s\t").Append(Escape(kv.Key)).Append('\t').Append(Escape((string)kv.Value)).Append('\n');
					}
				}
				File.WriteAllText(FilePath, sb.ToString());
			}
		}

		/// <summary>
		/// Every set writes the whole file at once, while Unity keeps changes in memory until Save
		/// is called or the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			lock (gate)
			{
				Values[key] = value;
			}
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			lock (gate)
			{
				return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
			}
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			lock (gate)
			{
				return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
			}
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			lock (gate)
			{
				return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
			}
		}

		public static bool HasKey(string key)
		{
			lock (gate)
			{
				return Values.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (gate)
			{
				Values.Remove(key);
			}
			Save();
		}

		/// <summary>
		/// DeleteKey and DeleteAll also rewrite the file right away, while Unity waits for Save or
		/// quitting to persist the removal.
		/// </summary>
		public static void DeleteAll()
		{
			lock (gate)
			{
				Values.Clear();
			}
			Save();
		}
	}
}
