using System;
using System.IO;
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
		BundleManager.loadedBundles.Clear();
		BundleManager.loadingQueue.Clear();
		Application.platform = RuntimePlatform.Android;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
		SystemInfo.deviceUniqueIdentifier = deviceId ?? Guid.NewGuid().ToString("N");
		Resources.dataFolder = Path.Combine(AppContext.BaseDirectory, "data");

		server = new GameServerHost();
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);

		main = Program.BuildScene();
	}

	/// <summary>
	/// Runs the start into the licence refusal, then goes on behind it as a licensed start would:
	/// the loader's end action (InitGame), the login screen's play button, and the main menu.
	/// </summary>
	public void LogIn()
	{
		Assert.True(RunUntil(() => BaseLayer.IsDisplayed<UpdateAwailableLayer>()));
		MainInterface.InitGame();
		Assert.True(RunUntil(() => BaseMenu.current_menu is LoginMenuUI));
		UnityEngine.Object.FindObjectOfType<LoginLayer>().OnUdidLoginButtonPressed();
		Assert.True(RunUntil(() => BaseMenu.current_menu is StartMenu, 60f));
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
