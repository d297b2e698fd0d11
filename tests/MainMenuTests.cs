/*
 * Checks the main menu scene against saved progress: the saves written on a first run, which level
 * buttons are playable, dimmed stars, best times, loading through the progress bar, hover tinting
 * and the link button. SaveErrorTests covers two DataAccess failures: a save that cannot be
 * written and a load of a key that was never saved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    /// <summary>
    /// Counts how many of a level's three star images sit at alpha 0.3, the dimmed value.
    /// </summary>
    static int DimmedStars(string level) =>
        Enumerable.Range(0, 3).Count(i => GameObject.Find(level).transform.Find("Stars").GetChild(i).GetComponent<Image>().color.a == 0.3f);

    [Fact]
    public void FirstStartCreatesBothSavesAndOpensTheMenuWithLevelOnePlayable()
    {
        Game.Start("Menu");
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Achievements.json")));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Levels.json")));
        // A fresh DataStore leaves every record locked, yet Level1 is playable while Level2 and
        // Level3 are disabled and their text is dimmed.
        Assert.True(Game.Get<Button>("Level1").interactable);
        foreach (string level in new[] { "Level2", "Level3" })
        {
            Assert.False(Game.Get<Button>(level).interactable);
            Assert.Equal(0.3f, GameObject.Find(level).transform.Find("Text").GetComponent<Text>().color.a);
        }
        Assert.Equal(1f, Game.Get<Text>("GameName").color.a);
        Assert.NotNull(GameObject.Find("StartMenu"));
    }

    [Fact]
    public void SavedProgressDimsStarsByCountShowsBestTimeAndUnlocks()
    {
        Game.Fresh();
        // Level 1 has 2 of 3 stars and 75 s. Level 2 is unlocked with 1 star and no time, so it
        // keeps int.MaxValue and its time text is dimmed. Level 3 keeps the default locked record.
        Game.SaveLevels(new LevelData { Unlocked = true, Stars = 2, BestTime = 75 }, new LevelData { Unlocked = true, Stars = 1 });
        Game.Load("Menu");
        Assert.Equal(1, DimmedStars("Level1"));
        // 75 seconds shows as 01:15.
        Assert.Equal("01:15", GameObject.Find("Level1").transform.Find("Time").GetComponent<Text>().text);
        Assert.Equal(2, DimmedStars("Level2"));
        Assert.Equal(0.3f, GameObject.Find("Level2").transform.Find("Time").GetComponent<Text>().color.a);
        Assert.True(Game.Get<Button>("Level2").interactable);
        Assert.False(Game.Get<Button>("Level3").interactable);
    }

    [Fact]
    public void LevelButtonsLoadTheirSceneWithTheProgressBar()
    {
        Game.Start("Menu");
        // The bar is found while the menu is loaded and is checked after the click.
        Image bar = UnityEngine.Object.FindObjectOfType<MainMenu>().ProgressBarImage;
        Player.Run("click Level1");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(0.75f, bar.fillAmount);
        Game.Load("Menu");
        Player.Run("click Training");
        Assert.Equal("Training", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HoveringALevelButtonTintsItsChildrenKeepingTheirOpacity()
    {
        Game.Fresh();
        Game.SaveLevels(new LevelData { Unlocked = true, Stars = 2, BestTime = 75 });
        Game.Load("Menu");
        Transform stars = GameObject.Find("Level1").transform.Find("Stars");
        Player.Run("hover Level1");
        Assert.True(Game.Get<AudioSource>("Level1").isPlaying);
        // Hovering plays the button's sound and tints each child's colour while keeping its alpha.
        // The first star stays at 1, and the third, dimmed because the level has two stars, stays
        // at 0.3.
        Assert.Equal(new Color(1, 0.39607843f, 0.39607843f, 1), stars.GetChild(0).GetComponent<Image>().color);
        Assert.Equal(new Color(1, 0.39607843f, 0.39607843f, 0.3f), stars.GetChild(2).GetComponent<Image>().color);
        Player.Run("leave Level1");
        Assert.Equal(Color.white, stars.GetChild(0).GetComponent<Image>().color);
        Assert.Equal(new Color(1, 1, 1, 0.3f), stars.GetChild(2).GetComponent<Image>().color);
    }

    [Fact]
    public void LinkButtonOpensItsAddress()
    {
        Game.Start("Menu");
        StringWriter output = new StringWriter();
        // OpenURL's line is captured from the console, which is then pointed back at standard
        // output for later tests.
        Console.SetOut(output);
        Player.Run("click Link");
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("OpenURL: " + Scenes.LinkURL, output.ToString());
    }
}

public class SaveErrorTests
{
    [Fact]
    public void ASaveThatCannotBeWrittenShowsTheErrorScreen()
    {
        Game.Fresh();
        string file = Path.Combine(Application.persistentDataPath, "file");
        File.WriteAllText(file, "");
        // Pointing the save folder at a file makes any write under it fail, so the menu opens on
        // the error screen instead of the start menu.
        Application.persistentDataPath = file;
        Game.Load("Menu");
        Assert.NotNull(GameObject.Find("ErrorScreen"));
        Assert.Null(GameObject.Find("StartMenu"));
    }

    [Fact]
    public void LoadingAKeyNeverSavedCallsBackWithTheException()
    {
        Game.Fresh();
        Exception error = null;
        // The failure reaches the callback as the exception instead of being thrown.
        DataAccess.Load("Never", (d, e) => error = e);
        Assert.IsType<FileNotFoundException>(error);
    }
}
