// Part of the plain stand-in for the Unity engine: Resources and AssetBundle handing out blank placeholders, since no assets exist.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string m_Text;
		byte[] m_Bytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			m_Text = text ?? "";
		}

		internal TextAsset(byte[] bytes, string text)
		{
			m_Bytes = bytes;
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}

		public byte[] bytes
		{
			get { return m_Bytes ?? System.Text.Encoding.UTF8.GetBytes(m_Text); }
		}

		public override string ToString()
		{
			return m_Text;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset
		{
			get { return m_Asset; }
		}
	}

	public static class Resources
	{
		public static string dataFolder;

		static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ResetAll()
		{
			cache.Clear();
			AssetBundle.s_Loaded.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>
		/// Gives a cached or newly made placeholder when no asset matches, unlike Unity, which
		/// returns null for a path with no asset.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
			{
				return null;
			}
			Object held = AssetBundle.LoadHeld(path, systemTypeInstance);
			if ((object)held != null)
			{
				return held;
			}
			string key = systemTypeInstance.FullName + "|" + path;
			Object found;
			if (cache.TryGetValue(key, out found) && Object.IsAlive(found))
			{
				return found;
			}
			found = Placeholder(path, systemTypeInstance);
			if ((object)found != null)
			{
				cache[key] = found;
			}
			return found;
		}

		/// <summary>
		/// Always gives an empty array, unlike Unity, which returns every asset found under the
		/// folder.
		/// </summary>
		public static Object[] LoadAll(string path)
		{
			return new Object[0];
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			return (Object[])Array.CreateInstance(systemTypeInstance, 0);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[0];
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync(path, typeof(Object));
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return LoadAsync(path, typeof(T));
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// The request holds its asset as soon as it is made, whereas in Unity the load runs
			// asynchronously.
			ResourceRequest r = new ResourceRequest();
			r.m_Asset = Load(path, type);
			return r;
		}

		/// <summary>
		/// Unloads nothing here, whereas Unity frees the assets that no object references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		/// <summary>
		/// Empty body: the asset stays, whereas Unity unloads it from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		static string LastPart(string path)
		{
			string n = path.Replace('\\', '/');
			int slash = n.LastIndexOf('/');
			return slash < 0 ? n : n.Substring(slash + 1);
		}

		internal static Object Placeholder(string path, Type type)
		{
			string n = LastPart(path);
			if (type == typeof(Object) && (n.Contains("Material") || path.Contains("Materials/")))
			{
				type = typeof(Material);
			}
			if (type == typeof(Object) && path.StartsWith("Sounds/", StringComparison.Ordinal))
			{
				type = typeof(AudioClip);
			}
			if (type == typeof(Object) && path.StartsWith("Fonts/", StringComparison.Ordinal))
			{
				type = typeof(Font);
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = MakePrefab(n, type);
				if (typeof(Component).IsAssignableFrom(type))
				{
					return go.GetComponent(type);
				}
				return go;
			}
			if (type == typeof(TextAsset))
			{
				TextAsset ta = ReadTextAsset(path);
				ta.name = n;
				return ta;
			}
			Object asset;
			if (type == typeof(Texture) || type == typeof(Texture2D))
			{
				asset = new Texture2D(2, 2);
			}
			else if (type == typeof(Sprite))
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.name = n;
				asset = Sprite.Create(tex, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
			}
			else if (type == typeof(Material))
			{
				asset = new Material(Shader.Find("Standard"));
			}
			else if (type == typeof(Shader))
			{
				asset = Shader.Find(path);
			}
			else if (type.IsAbstract)
			{
				return null;
			}
			else
			{
				try
				{
					asset = (Object)Activator.CreateInstance(type, true);
				}
				catch (MissingMethodException)
				{
					return null;
				}
			}
			asset.name = n;
			return asset;
		}

		static TextAsset ReadTextAsset(string path)
		{
			if (dataFolder != null)
			{
				foreach (string ext in new string[] { "", ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" })
				{
					string file = Path.Combine(dataFolder, path + ext);
					if (File.Exists(file))
					{
						byte[] bytes = File.ReadAllBytes(file);
						return new TextAsset(bytes, File.ReadAllText(file));
					}
				}
			}
			return new TextAsset("");
		}

		internal static GameObject MakePrefab(string n, Type asked)
		{
			bool saved = GameObject.creatingAsset;
			GameObject.creatingAsset = true;
			try
			{
				GameObject go = new GameObject(n, typeof(RectTransform));
				Type t = EngineLoop.FindType(n);
				if (t != null && t.Name == n && !t.IsAbstract && !t.ContainsGenericParameters)
				{
					Fill(go.AddComponent(t), 0);
				}
				string companion;
				if (PrefabCompanions.TryGetValue(n, out companion))
				{
					Fill(go.AddComponent(EngineLoop.FindType(companion)), 0);
				}
				if (typeof(Component).IsAssignableFrom(asked) && !asked.IsAbstract && go.GetComponent(asked) == null)
				{
					Fill(go.AddComponent(asked), 0);
				}
				return go;
			}
			finally
			{
				GameObject.creatingAsset = saved;
			}
		}

		internal static void Fill(Component c, int depth)
		{
			if ((object)c == null)
			{
				return;
			}
			// A part that renders carries a blank material, as missing art is a blank placeholder.
			if (c is Renderer && ((Renderer)c).material == null)
			{
				((Renderer)c).material = new Material(Shader.Find("Standard"));
			}
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || PrefabEmptyFields.Contains(t.Name + "." + f.Name))
					{
						continue;
					}
					Type ft = f.FieldType;
					if (f.GetValue(c) != null && !(ft.IsArray && (((Array)f.GetValue(c)).Length == 0 || (!ft.GetElementType().IsValueType && Array.IndexOf((Array)f.GetValue(c), null) >= 0))))
					{
						continue;
					}
					if (ft == typeof(string))
					{
						f.SetValue(c, "");
					}
					else if (ft.IsArray)
					{
						f.SetValue(c, BlankArray(c, f.Name, ft.GetElementType(), depth));
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						f.SetValue(c, Activator.CreateInstance(ft));
					}
					else if (ft == typeof(GameObject))
					{
						GameObject child = new GameObject(PartName(t, f), typeof(RectTransform));
						child.m_Transform.SetParent(c.transform, false);
						f.SetValue(c, child);
					}
					else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters)
					{
						// The part wakes once its own parts are filled, as a loaded prefab's parts do.
						GameObject child = new GameObject(PartName(t, f), typeof(RectTransform));
						child.SetActive(false);
						child.m_Transform.SetParent(c.transform, false);
						Component added = child.AddComponent(ft);
						f.SetValue(c, added);
						// A blank label reads as a zero count, as the number labels of the screens start.
						if (added is UI.Text)
						{
							((UI.Text)added).text = "0";
						}
						if (depth < 3 && added.GetType() != c.GetType())
						{
							Fill(added, depth + 1);
						}
						child.SetActive(true);
					}
				}
			}
		}

		// A prefab's arrays of parts (buttons, labels, tabs) hold as many blank parts as the screens index.
		const int BlankArrayLength = 9;

		// Arrays whose prefab holds another number of parts, as the screens' own tables for them say.
		static readonly Dictionary<string, int> PrefabArrayLengths = new Dictionary<string, int>
		{
			{ "BattleMapLayer.mapScrollImages", 3 },
			{ "TournamentGridLayer.playersName", 15 },
			{ "TournamentGridLayer.avatars", 15 },
			{ "TournamentGridLayer.winIcons", 15 },
			{ "TournamentGridLayer.loseIcons", 15 },
			{ "GuardianGridLayer.guardianFlags", 10 },
			{ "BattlePlayerUIComponent.playerSkills", 3 },
			{ "SkillsSlotsLayer.buttonSlots", 3 },
			{ "SkillsSlotsLayer.skill_rtransforms", 3 },
			{ "SkillsSlotsLayer.skill_main_imageLoaders", 3 },
			{ "SkillsSlotsLayer.skill_bottom_imageLoaders", 3 },
			{ "SkillsSlotsLayer.skill_level", 3 },
			{ "SkillsSlotsLayer.skill_description", 3 },
		};

		// Arrays whose parts carry their own place in the array, as the screens index them by it:
		// the battle screen's second panel is the enemy's.
		static readonly Dictionary<string, string> PrefabArrayIndexFields = new Dictionary<string, string>
		{
			{ "BattleLayer.playersUI", "playerIndex" },
		};

		// Parts that the screens' code finds by a name of their own.
		static readonly Dictionary<string, string> PrefabPartNames = new Dictionary<string, string>
		{
			{ "BattleLayer.leaveButtonTransform", "LeaveButton" },
		};

		static string PartName(Type t, FieldInfo f)
		{
			string name;
			return PrefabPartNames.TryGetValue(t.Name + "." + f.Name, out name) ? name : f.Name;
		}

		// Components that a prefab carries beside the one its name gives, as the code that finds them needs:
		// the map scene's prefab holds the visual effects that MapController.Show turns with the wheel.
		static readonly Dictionary<string, string> PrefabCompanions = new Dictionary<string, string>
		{
			{ "MapController", "VisualEffectsController" },
		};

		// The values that prefabs set on a part beside another component, from the placeholder data
		// prefab_parts.txt: "Owner Part.field value" a line.
		static Dictionary<string, string> prefabPartValues;

		internal static void SetPartValues(Component part)
		{
			if (prefabPartValues == null)
			{
				prefabPartValues = new Dictionary<string, string>();
				using (StreamReader reader = new StreamReader(typeof(Resources).Assembly.GetManifestResourceStream("UnityEngine.prefab_parts.txt")))
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						string[] row = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						if (row.Length == 3 && !row[0].StartsWith("#", StringComparison.Ordinal))
						{
							prefabPartValues[row[0] + " " + row[1]] = row[2];
						}
					}
				}
			}
			foreach (Component owner in part.gameObject.GetComponents<Component>())
			{
				foreach (FieldInfo f in part.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					string value;
					if (f.FieldType == typeof(string) && prefabPartValues.TryGetValue(owner.GetType().Name + " " + part.GetType().Name + "." + f.Name, out value))
					{
						f.SetValue(part, value);
					}
				}
			}
		}

		// Fields that a prefab leaves empty, since the screen's own code sets them.
		static readonly HashSet<string> PrefabEmptyFields = new HashSet<string>
		{
			"PlayerModelLayer.playerModel",
			"PlayerModelInMainMenuLayer.playerModel",
			"ScrollElement.owner",
			"ScrollComponent.selected",
		};

		static Array BlankArray(Component c, string name, Type element, int depth)
		{
			bool parts = element == typeof(GameObject) || (typeof(Component).IsAssignableFrom(element) && !element.IsAbstract && !element.ContainsGenericParameters);
			int length;
			if (!PrefabArrayLengths.TryGetValue(c.GetType().Name + "." + name, out length))
			{
				length = BlankArrayLength;
			}
			Array array = Array.CreateInstance(element, parts && depth < 2 ? length : 0);
			for (int i = 0; i < array.Length; i++)
			{
				GameObject child = new GameObject(name + i, typeof(RectTransform));
				child.m_Transform.SetParent(c.transform, false);
				if (element == typeof(GameObject))
				{
					array.SetValue(child, i);
					continue;
				}
				child.SetActive(false);
				Component added = child.AddComponent(element);
				array.SetValue(added, i);
				string indexField;
				if (PrefabArrayIndexFields.TryGetValue(c.GetType().Name + "." + name, out indexField))
				{
					element.GetField(indexField).SetValue(added, i);
				}
				if (added.GetType() != c.GetType())
				{
					Fill(added, depth + 1);
				}
				child.SetActive(true);
			}
			return array;
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset
		{
			get { return m_Asset; }
		}

		public Object[] allAssets
		{
			get { return (object)m_Asset == null ? new Object[0] : new Object[] { m_Asset }; }
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;

		public AssetBundle assetBundle
		{
			get { return m_Bundle; }
		}
	}

	public class AssetBundle : Object
	{
		// A placeholder bundle file holds only the paths of its assets, one a line; a blank file names none.
		// An animator controller's lines follow its path, indented.
		string[] m_AssetNames = new string[0];
		Dictionary<string, Object> m_Held = new Dictionary<string, Object>();
		internal static List<AssetBundle> s_Loaded = new List<AssetBundle>();

		public Object mainAsset
		{
			get { return null; }
		}

		/// <summary>
		/// Reads the bytes as text lines of asset paths, whereas Unity expects its binary bundle
		/// format and gives null for data it cannot read.
		/// </summary>
		static AssetBundle Read(string name, byte[] binary)
		{
			AssetBundle b = new AssetBundle();
			b.name = name;
			List<string> names = new List<string>();
			Dictionary<string, string> texts = new Dictionary<string, string>();
			foreach (string line in System.Text.Encoding.UTF8.GetString(binary ?? new byte[0]).Split('\n'))
			{
				string n = line.Trim();
				if (line.StartsWith("\t", StringComparison.Ordinal) && names.Count > 0)
				{
					texts[names[names.Count - 1]] += n + "\n";
				}
				else if (n.Length > 0 && n.IndexOf('\0') < 0)
				{
					names.Add(n);
					texts[n] = "";
				}
			}
			foreach (string n in names)
			{
				if (n.EndsWith(".controller", StringComparison.Ordinal))
				{
					b.m_Held[AssetPath(n)] = new RuntimeAnimatorController(texts[n]);
				}
			}
			b.m_AssetNames = names.ToArray();
			if (b.m_Held.Count > 0)
			{
				s_Loaded.Add(b);
			}
			return b;
		}

		// An asset that a loaded bundle holds, asked for by the end of its path.
		internal static Object LoadHeld(string path, Type type)
		{
			string end = "/" + path.ToLowerInvariant();
			s_Loaded.RemoveAll(b => b.m_Destroyed);
			foreach (AssetBundle b in s_Loaded)
			{
				foreach (KeyValuePair<string, Object> held in b.m_Held)
				{
					if (held.Key.EndsWith(end, StringComparison.Ordinal) && type.IsInstanceOfType(held.Value))
					{
						return held.Value;
					}
				}
			}
			return null;
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			return Read("bundle", binary);
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			r.m_Bundle = LoadFromMemory(binary);
			return r;
		}

		// A missing bundle file loads as a blank bundle, as missing art does.
		public static AssetBundle LoadFromFile(string path)
		{
			// Unity returns null for a file that does not exist.
			return Read(Path.GetFileName(path), File.Exists(path) ? File.ReadAllBytes(path) : null);
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			r.m_Bundle = LoadFromFile(path);
			return r;
		}

		/// <summary>
		/// Always false here, whereas Unity reports whether the bundle holds the named asset.
		/// </summary>
		public bool Contains(string name)
		{
			return false;
		}

		public string[] GetAllAssetNames()
		{
			return (string[])m_AssetNames.Clone();
		}

		// An asset of a bundle is named by its file without the extension, as an asset of Resources is.
		static string AssetPath(string name)
		{
			return name == null ? null : Path.ChangeExtension(name, null);
		}

		/// <summary>
		/// Loads the path through Resources rather than from this bundle's contents, so a name the
		/// bundle does not hold still gives a placeholder, where Unity returns null.
		/// </summary>
		public Object LoadAsset(string name)
		{
			return Resources.Load(AssetPath(name));
		}

		public Object LoadAsset(string name, Type type)
		{
			return Resources.Load(AssetPath(name), type);
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return Resources.Load<T>(AssetPath(name));
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.m_Asset = Resources.Load(AssetPath(name), type);
			return r;
		}

		public AssetBundleRequest LoadAssetAsync(string name)
		{
			return LoadAssetAsync(name, typeof(Object));
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			return LoadAssetAsync(name, typeof(T));
		}

		public Object[] LoadAllAssets()
		{
			return LoadAllAssets(typeof(Object));
		}

		public Object[] LoadAllAssets(Type type)
		{
			Object[] all = (Object[])Array.CreateInstance(type, m_AssetNames.Length);
			for (int i = 0; i < all.Length; i++)
			{
				all[i] = Resources.Load(AssetPath(m_AssetNames[i]), type);
			}
			return all;
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			return (T[])LoadAllAssets(typeof(T));
		}

		/// <summary>
		/// Ignores its argument, whereas Unity, when it is true, also destroys the objects loaded
		/// from the bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Destroyed = true;
		}
	}
}
