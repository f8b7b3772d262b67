/*
 * Holds the plugin system's settings as an XML-serializable object and keeps the current copy in
 * the static pluginParameters field. LoadParameters reads plugin_config.xml from the editor folder
 * or from a Resources text asset and replaces that static field with the result. In the editor
 * branch it pads the flag lists to the component counts. It then overrides eclipseProjectPath from
 * plugin_project_path.xml when that file exists and holds a non-empty path. Any exception during
 * loading replaces the singleton with defaults.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Plugin parameters class.
/// </summary>
[System.Serializable]
[XmlRootAttribute ("PluginsParameters")]
public class PluginParameters
{
	// Xml elements.
	[XmlElement ("eclipseProjectPath")]
	public string eclipseProjectPath;
	[XmlElement ("buildPath")]
	public string buildPath;
	[XmlElement]
	public bool isDebugBuild;
	[XmlElement]
	public PluginConstants.StoreNames usedStoreName;
	[XmlElement]
	public PluginConstants.Orientation screenOrientation;
	
	/// <summary>
	/// All plugins settings.
	/// </summary>
	[XmlElement ("enabledPlugins")]
	public List<bool> enabledPlugins;
	
	/// <summary>
	/// XmlElement on a list writes one repeated element per entry with no wrapper, as it does for
	/// enabledPlugins. These entries are indexed by InnerComponentNames, while enabledPlugins is
	/// indexed by ComponentNames.
	/// </summary>
	[XmlElement ("innerEnabledPLugins")]	
	public List<bool> innerEnabledPLugins;
	
	// Used singleton.
	public static PluginParameters pluginParameters = new PluginParameters ();

	/// <summary>
	/// Initializes a new instance of the <see cref="PluginParameters"/> class.
	/// </summary>
	public PluginParameters ()
	{
		// XmlSerializer runs this constructor before filling fields, so any element missing from a
		// config file keeps these defaults.
		eclipseProjectPath = string.Empty;
		buildPath = string.Empty;
		isDebugBuild = true;
		enabledPlugins = new List<bool> ();
		innerEnabledPLugins = new List<bool> ();
		usedStoreName = PluginConstants.StoreNames.NotSetted;
		screenOrientation = PluginConstants.Orientation.NotSetted;
	}
	
	/// <summary>
	/// Components names.
	/// </summary>
	public enum ComponentNames
	{
		/// <summary>
		/// Each value is an index into enabledPlugins; ComponentsCount, 18, is the length
		/// LoadParameters pads that list to.
		/// </summary>
		BaseComponent = 0,
		PluginSystemUtils = 1,
		PushComponent = 2,
		GPInAppBillingComponent = 3,
		PlasmaComponent = 4,
		FacebookComponent = 5,
		MoreGamesComponent = 6,
		AmazonPurchaseComponent = 7,
		GameCircleComponent = 8,
		FlurryComponent = 9,
		AmazonPushComponent = 10,
		IosPurchaseComponent = 11,
		TStoreComponent = 12,
		ScoreloopComponent = 13,
		ChordComponent = 14,
		WinPurchaseComponent = 15,
		OBBExpansionComponent = 16,
		LocalPushComponent = 17,
		ComponentsCount
	}
	
	public enum InnerComponentNames
	{
		/// <summary>
		/// ComponentsCount here is 1, the length that innerEnabledPLugins is padded to.
		/// </summary>
		DortaDorServerComponent = 0,
		ComponentsCount
	}
	
	public void SaveParameters ()
	{
	}
	
	/// <summary>
	/// Loads the parameters from config file.
	/// </summary>
	/// <param name="isNeedLoadAtEditor">If set to <c>true</c> is need load at editor.</param>
	public void LoadParameters (bool isNeedLoadAtEditor = true)
	{		
		// Both branches assign the deserialized object to the static field, not to this instance,
		// so any reference held to the previous object keeps its old values.
		XmlSerializer serializer = new XmlSerializer (typeof(PluginParameters));
		Stream settingsStream = null;
		
		try
		{
			
			if (isNeedLoadAtEditor == true)
			{
				enabledPlugins.Clear ();
				
				settingsStream = new FileStream (Application.dataPath + "/Editor/DortaDorPluginSystem/PluginConfigs/plugin_config.xml", FileMode.Open, FileAccess.Read);
				
				XmlTextReader reader = new XmlTextReader (settingsStream);
				// A null resolver stops the reader from fetching external DTDs or entities named
				// in the file.
				reader.XmlResolver = null;
				pluginParameters = (PluginParameters)serializer.Deserialize (reader);		
				
				// Pads with false up to ComponentsCount. A file listing 10 flags gets 8 more, and
				// a longer list is left as it is.
				for (int i = pluginParameters.enabledPlugins.Count; i < (int)ComponentNames.ComponentsCount; ++i)
				{
					pluginParameters.enabledPlugins.Add (false);
				}

				for (int i = pluginParameters.innerEnabledPLugins.Count; i < (int)InnerComponentNames.ComponentsCount; ++i)
				{
					pluginParameters.innerEnabledPLugins.Add (false);
				}

				settingsStream.Close ();

				if (File.Exists (Application.dataPath + "/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml") == true)
				{
					XmlSerializer projSerializer = new XmlSerializer (typeof(EclipseProject));
					
					settingsStream = new FileStream (Application.dataPath + "/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml", FileMode.Open, FileAccess.Read);
					
					XmlTextReader projReader = new XmlTextReader (settingsStream);
					projReader.XmlResolver = null;
					EclipseProject projectPath = (EclipseProject)projSerializer.Deserialize (projReader);		

					// An empty path keeps the value read from plugin_config.xml.
					if (projectPath.path != string.Empty)
					{
						pluginParameters.eclipseProjectPath = projectPath.path;
					}

					settingsStream.Close ();
				}
			}
			else
			{
				// If the asset is missing, the as cast gives null and reading bytes throws, which
				// lands in the catch below.
				settingsStream = new MemoryStream ((Resources.Load ("PluginParams/plugin_config", typeof(TextAsset)) as TextAsset).bytes);
				
				StreamReader load = new StreamReader (settingsStream);
				XmlTextReader loadReader = new XmlTextReader (load);
				loadReader.XmlResolver = null;
 
				pluginParameters = (PluginParameters)serializer.Deserialize (loadReader);

				settingsStream.Dispose ();

				if (File.Exists (Application.dataPath + "/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml") == true)
				{
					XmlSerializer projSerializer = new XmlSerializer (typeof(EclipseProject));
					
					settingsStream = new FileStream (Application.dataPath + "/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml", FileMode.Open, FileAccess.Read);
					
					XmlTextReader projReader = new XmlTextReader (settingsStream);
					projReader.XmlResolver = null;
					EclipseProject projectPath = (EclipseProject)projSerializer.Deserialize (projReader);		
					
					if (projectPath.path != string.Empty)
					{
						pluginParameters.eclipseProjectPath = projectPath.path;
					}
					
					settingsStream.Close ();
				}
			}
		}
		catch (System.Exception e)
		{				
			// Any failure, including one in the project-path file after the main config has
			// loaded, discards everything read and falls back to the constructor defaults.
			pluginParameters = new PluginParameters ();
			
			for (int i = 0; i < pluginParameters.enabledPlugins.Count; ++i)
			{
				pluginParameters.enabledPlugins[i] = false;
			}

			for (int i = 0; i < pluginParameters.innerEnabledPLugins.Count; ++i)
			{
				pluginParameters.innerEnabledPLugins[i] = false;
			}

			if (isNeedLoadAtEditor == true)
			{
				Debug.Log ("No parameters file /Editor/DortaDorPluginSystem/PluginConfigs/plugin_config.xml");			
			}
			else
			{
				Debug.Log ("No parameters file /Resources/PluginParams/plugin_config.xml");			
			}

			Debug.Log ("System.Exception: " + e);
		}
		finally
		{
			// Closes whichever stream was open when an exception left the try block; closing a
			// stream that is already closed has no effect.
			if (settingsStream != null)
			{
				settingsStream.Close ();
			}
		}
	}
	
	[System.Serializable]
	public class EclipseProject
	{
		[XmlElement ("path")]
		public string path = string.Empty;
	}
}
