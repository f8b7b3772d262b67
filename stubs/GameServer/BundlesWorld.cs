// The bundle files of the server stand-in: the art bundles the client downloads, each a blank file of
// the size that the client's bundle manifest (embedded from data/PluginParams) gives for it.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	internal sealed partial class GameWorld
	{
		private static readonly Lazy<Dictionary<string, long>> bundleSizes = new Lazy<Dictionary<string, long>>(ReadBundleManifest);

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
		// doesn't list has no file.
		public string Bundle(string path)
		{
			long size;
			if (!bundleSizes.Value.TryGetValue(path.Substring(path.LastIndexOf('/') + 1), out size))
				return string.Empty;
			return new string('\0', (int)size);
		}
	}
}
