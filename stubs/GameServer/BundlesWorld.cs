// The bundle files of the server stand-in: the art bundles the client downloads, each a blank file of
// the size that the client's bundle manifest (embedded from data/PluginParams) gives for it, or, for an
// atlas listed in bundle_assets.txt, a placeholder holding only the paths of the sprites it names, and for
// a character bundle that animator_controllers.txt names, the placeholder animator controllers it holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
	internal sealed partial class GameWorld
	{
		private static readonly Lazy<Dictionary<string, long>> bundleSizes = new Lazy<Dictionary<string, long>>(ReadBundleManifest);
		private static readonly Lazy<Dictionary<string, string>> bundleAssets = new Lazy<Dictionary<string, string>>(ReadBundleAssets);
		private static readonly Lazy<List<KeyValuePair<Regex, StringBuilder>>> bundleControllers = new Lazy<List<KeyValuePair<Regex, StringBuilder>>>(ReadBundleControllers);

		// Each line "bundle sprite sprite ..." becomes the bundle's file: "assets/<bundle>/<sprite>.png", one a line.
		private static Dictionary<string, string> ReadBundleAssets()
		{
			Dictionary<string, string> files = new Dictionary<string, string>();
			foreach (string line in PlaceholderLines("GameServer.bundle_assets.txt"))
			{
				string[] row = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				StringBuilder file = new StringBuilder();
				for (int i = 1; i < row.Length; i++)
					file.Append("assets/").Append(row[0]).Append('/').Append(row[i]).Append(".png\n");
				files[row[0]] = file.ToString();
			}
			return files;
		}

		// The lines of an embedded placeholder file, less blank lines and "#" comments.
		private static IEnumerable<string> PlaceholderLines(string resource)
		{
			using (Stream stream = typeof(GameWorld).Assembly.GetManifestResourceStream(resource))
			using (StreamReader reader = new StreamReader(stream))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
					if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#", StringComparison.Ordinal))
						yield return line;
			}
		}

		// Each "controller <path> <bundle> ..." and the lines below it become "assets/resources/<path>.controller"
		// followed by those lines, indented, in each bundle whose name matches a <bundle>.
		private static List<KeyValuePair<Regex, StringBuilder>> ReadBundleControllers()
		{
			List<KeyValuePair<Regex, StringBuilder>> controllers = new List<KeyValuePair<Regex, StringBuilder>>();
			StringBuilder file = null;
			foreach (string line in PlaceholderLines("GameServer.animator_controllers.txt"))
			{
				string[] row = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (row[0] == "controller")
				{
					file = new StringBuilder("assets/resources/" + row[1].ToLowerInvariant() + ".controller\n");
					for (int i = 2; i < row.Length; i++)
						controllers.Add(new KeyValuePair<Regex, StringBuilder>(new Regex("^" + Regex.Escape(row[i]).Replace("\\*", ".*") + "$"), file));
					continue;
				}
				file.Append('\t').Append(line).Append('\n');
			}
			return controllers;
		}

		private static Dictionary<string, long> ReadBundleManifest()
		{
			Dictionary<string, long> sizes = new Dictionary<string, long>();
			using (Stream stream = typeof(GameWorld).Assembly.GetManifestResourceStream("GameServer.AssetBundleManifestAndroid.txt"))
			using (StreamReader reader = new StreamReader(stream))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string[] row = line.Split(' ');
					if (row.Length > 1)
						sizes[row[0]] = long.Parse(row[1]);
				}
			}
			return sizes;
		}

		// The path ends in the bundle's name (bundles/<platform>/<version>/<name>); a name the manifest
		// doesn't list has no file, and one that holds no placeholder assets is a blank file.
		public string Bundle(string path)
		{
			long size;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (!bundleSizes.Value.TryGetValue(name, out size))
				return string.Empty;
			string assets;
			bundleAssets.Value.TryGetValue(name, out assets);
			foreach (KeyValuePair<Regex, StringBuilder> controller in bundleControllers.Value)
				if (controller.Key.IsMatch(name))
					assets += controller.Value.ToString();
			return assets ?? new string('\0', (int)size);
		}
	}
}
