using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays Unity's part for a test: a fresh engine world and save folder, and the boot scene's
/// persistent objects (Reg, DatabaseManager, MessengerHelper on "DontDestroyScripts").
/// </summary>
public static class TestWorld
{
    public static string SaveFolder;

    /// <param name="beforeWake">runs on the fresh world before Reg wakes (e.g. to register resources Reg loads)</param>
    public static Reg Start(bool keepSaveFolder = false, Action beforeWake = null)
    {
        Host.Reset();
        Messenger.Cleanup();
        if (!keepSaveFolder || SaveFolder == null)
        {
            SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SaveFolder);
        }
        Host.PersistentDataPath = SaveFolder;
        beforeWake?.Invoke();
        Reg reg = null;
        Host.Build(() =>
        {
            var scripts = new GameObject("DontDestroyScripts");
            reg = scripts.AddComponent<Reg>();
            scripts.AddComponent<DatabaseManager>();
            scripts.AddComponent<MessengerHelper>();
        });
        return reg;
    }

    public static string SaveFile
    {
        get { return Path.Combine(SaveFolder, "GameSaveData.dat"); }
    }

    /// <summary>
    /// Registers each scene with the root controller it holds.
    /// </summary>
    public static void RegisterSceneControllers()
    {
        Host.RegisterScene(Constants.SceneNames.SplashScene, () => new GameObject("SplashController").AddComponent<SplashController>());
        Host.RegisterScene(Constants.SceneNames.CharacterMenuScene, () => new GameObject("CharacterMenuController").AddComponent<CharacterMenuController>());
        Host.RegisterScene(Constants.SceneNames.GameScene, () => new GameObject("GameController").AddComponent<GameController>());
        Host.RegisterScene(Constants.SceneNames.RestartScene, () => new GameObject("RestartController").AddComponent<RestartController>());
    }
}
