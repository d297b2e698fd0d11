using System;
using UnityEngine.SceneManagement;

[Serializable]
public class DataStore
{
    public LevelData[] Levels;

    // a locked record for each scene after the menu (build index 0): level n uses Levels[n - 1]
    public DataStore()
    {
        Levels = new LevelData[SceneManager.sceneCountInBuildSettings - 1];
        for (int i = 0; i < Levels.Length; i++)
        {
            Levels[i] = new LevelData();
        }
    }
}
