// The start: does the engine's part and no more. It starts the server stand-in on loopback, points the
// client at it, builds the scene root as the scene holds it and runs frames until the program quits
// or the time limit (seconds of game time, first argument) runs out.
using System;
using System.Globalization;
using System.IO;
using GameServer;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 120f;

        using (GameServerHost server = new GameServerHost())
        {
            server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            Environment.SetEnvironmentVariable("GAME_BUNDLES_URL", server.Url + "/bundles/");
            Application.platform = RuntimePlatform.Android;
            Resources.dataFolder = Path.Combine(AppContext.BaseDirectory, "data");

            BuildScene();
            EngineLoop.RunUntil(() => false, seconds);
            Console.WriteLine(EngineLoop.QuitRequested ? "The program quit." : "Time limit reached.");
        }
        return 0;
    }

    public static MainInterface BuildScene()
    {
        GameObject root = new GameObject("MainInterface");
        root.SetActive(false);
        root.AddComponent<Camera>();
        root.AddComponent<ConnectionManager>();
        root.AddComponent<PlaySound>();
        root.AddComponent<CharacterAnimation>();
        SceneLoader sceneLoader = root.AddComponent<SceneLoader>();
        sceneLoader.isNeedLoadFromAssetBundle = true;
        sceneLoader.lowQualityScenePath = sceneLoader.midQualityScenePath = sceneLoader.highQualityScenePath = "Stages/MainMap/Prefabs/MapController";
        root.AddComponent<MouseInput>();
        MainInterface main = root.AddComponent<MainInterface>();
        main.late2DCamera_editor_link = new GameObject("late2DCamera").AddComponent<Camera>();
        main.playerModelCamera_editor_link = new GameObject("playerModelCamera").AddComponent<Camera>();
        main.mainLight = new GameObject("mainLight").AddComponent<Light>();
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraPosition>();
        mainCamera.AddComponent<CameraTurnAnimation>();
        GameObject camera2D = new GameObject("2DCamera");
        camera2D.AddComponent<Camera>().orthographic = true;
        camera2D.AddComponent<SpriteCreator>();
        root.SetActive(true);
        return main;
    }
}
