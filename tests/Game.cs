using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// the stand-in is one global engine: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Shared set-up: the example's scenes, saves in a new temporary folder, the game's statics as at a start
static class Game
{
    public static void Fresh()
    {
        // The scene list stays in the engine between tests, so it is filled only on the first
        // set-up.
        if (SceneManager.sceneCountInBuildSettings == 0) Scenes.Register();
        // A new folder on each call keeps an earlier test's saves from being read.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
        Time.timeScale = 1;
        MainMenu.GameData = new DataStore();
        GameController.Achievements = new AchievementsData();
    }

    public static void Load(string scene)
    {
        SceneManager.LoadSceneAsync(scene);
        // The async load only completes while the engine plays.
        Engine.Play(0.5f);
    }

    public static void Start(string scene)
    {
        Fresh();
        Load(scene);
    }

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static void SaveLevels(params LevelData[] levels)
    {
        DataStore data = new DataStore();
        // data.Levels must be at least as long as levels, or CopyTo throws.
        levels.CopyTo(data.Levels, 0);
        DataAccess.Save("Levels", JsonUtility.ToJson(data), (d, e) => Assert.Null(e));
    }

    public static T Read<T>(string key)
    {
        T data = default;
        // data is set only inside the callback, so this returns default unless Load calls back
        // before returning.
        DataAccess.Load(key, (d, e) => data = JsonUtility.FromJson<T>(d.Value));
        return data;
    }
}
