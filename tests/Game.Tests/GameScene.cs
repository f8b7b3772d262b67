using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the scene root as the start does, in a fresh engine stand-in, with a server stand-in on loopback.
/// </summary>
public sealed class GameScene : IDisposable
{
	public readonly GameServerHost server;
	public readonly MainInterface main;

	public GameScene(string deviceId = null)
	{
		EngineLoop.Reset();
		ResetStatics();
		Application.platform = RuntimePlatform.Android;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
		SystemInfo.deviceUniqueIdentifier = deviceId ?? Guid.NewGuid().ToString("N");
		Resources.dataFolder = Path.Combine(AppContext.BaseDirectory, "data");

		server = new GameServerHost();
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("GAME_BUNDLES_URL", server.Url + "/bundles/");

		main = Program.BuildScene();
	}

	static List<KeyValuePair<FieldInfo, object>> initialStatics;

	/// <summary>
	/// Gives every test the game's statics as a fresh process has them: the first scene records the
	/// value each static field of the game's assembly starts with, and every later scene puts those
	/// values back (collections as copies of what they first held).
	/// </summary>
	static void ResetStatics()
	{
		if (initialStatics == null)
		{
			initialStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in typeof(MainInterface).Assembly.GetTypes())
			{
				if (type.ContainsGenericParameters)
				{
					continue;
				}
				try
				{
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				}
				catch (TypeInitializationException)
				{
					continue;
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral)
					{
						initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
					}
				}
			}
			return;
		}
		foreach (KeyValuePair<FieldInfo, object> initial in initialStatics)
		{
			if (!initial.Key.IsInitOnly)
			{
				initial.Key.SetValue(null, Copy(initial.Value));
			}
			else if (initial.Value is IList && !(initial.Value is Array))
			{
				IList list = (IList)initial.Key.GetValue(null);
				list.Clear();
				foreach (object item in (IList)initial.Value)
				{
					list.Add(item);
				}
			}
			else if (initial.Value is IDictionary)
			{
				IDictionary dictionary = (IDictionary)initial.Key.GetValue(null);
				dictionary.Clear();
				foreach (DictionaryEntry entry in (IDictionary)initial.Value)
				{
					dictionary.Add(entry.Key, entry.Value);
				}
			}
		}
	}

	static object Copy(object value)
	{
		if (value is Array)
		{
			return ((Array)value).Clone();
		}
		if (value is ICollection && value.GetType().IsGenericType || value is ArrayList || value is Hashtable)
		{
			try
			{
				return Activator.CreateInstance(value.GetType(), value);
			}
			catch (MissingMethodException)
			{
			}
		}
		return value;
	}

	/// <summary>
	/// The bundle folder of the first start that downloaded its bundles; later starts find them on
	/// the device, as a device that has started before does.
	/// </summary>
	static string downloadedBundles;

	/// <summary>
	/// Runs the start into the licence refusal, then goes on behind it as a licensed start would:
	/// the loader's own loading (manifest, bundles from the server, InitGame), the login screen's
	/// play button, and the main menu of an account whose guides have ended.
	/// </summary>
	public void LogIn()
	{
		LoadBundles();
		EndGuides(SystemInfo.deviceUniqueIdentifier);
		UnityEngine.Object.FindObjectOfType<LoginLayer>().OnUdidLoginButtonPressed();
		Assert.True(RunUntil(() => BaseMenu.current_menu is StartMenu && BaseLayer.IsDisplayed<NavigationLayer>(), 60f));
	}

	/// <summary>
	/// Runs the start into the licence refusal and goes on behind it up to the login screen.
	/// </summary>
	public void LoadBundles()
	{
		Assert.True(RunUntil(() => BaseLayer.IsDisplayed<UpdateAwailableLayer>()));
		string bundles = Path.Combine(BundleManager.GetDevicePath(), BundleManager.clientAssetBundlesVersion.ToString());
		if (downloadedBundles != null && Directory.Exists(downloadedBundles))
		{
			Directory.CreateDirectory(bundles);
			foreach (string file in Directory.GetFiles(downloadedBundles))
			{
				File.Copy(file, Path.Combine(bundles, Path.GetFileName(file)), true);
			}
		}
		UnityEngine.Object.FindObjectOfType<AssetBundleLoaderMenu>().StartLoading();
		Assert.True(RunUntil(() => MainInterface.isBundlesLoaded, 60f));
		downloadedBundles = bundles;
		Assert.True(RunUntil(() => BaseMenu.current_menu is LoginMenuUI));
	}

	/// <summary>
	/// Signs the account in on the server and ends its guides there, as a player who has played them has them.
	/// </summary>
	public void EndGuides(string deviceId)
	{
		PlayerState player = NewPlayer(deviceId);
		player.GuideProgress = (int)GuideManager.GuideState.GuideCompleted;
		foreach (string guide in new[] { Guides.chestGuideName, Guides.skillGuideName, Guides.crixusAlertGuideName, Guides.multiplayerGuideName, Guides.chatGuideName, Guides.equipSkillGuideName, Guides.achievementGuideName, Guides.profileSettingsGuideName, Guides.clanGuideName })
		{
			player.Guides[guide] = Guides.NotPlayed;
		}
		player.Guides[Guides.mainGuideName] = (int)Guides.MainState.Ended;
	}

	/// <summary>
	/// The server's account of a new player with this device id, its guides as the server starts them.
	/// </summary>
	public PlayerState NewPlayer(string deviceId)
	{
		using (HttpClient client = new HttpClient())
		{
			client.PostAsync(server.Url + "/login/", new FormUrlEncodedContent(new Dictionary<string, string> { { "login_type", "3" }, { "login", deviceId } })).Result.EnsureSuccessStatusCode();
		}
		return server.GetPlayer(deviceId);
	}

	public bool RunUntil(Func<bool> done, float seconds = 30f)
	{
		return EngineLoop.RunUntil(done, seconds);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		server.Dispose();
	}
}
