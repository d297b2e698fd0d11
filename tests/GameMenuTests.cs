using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameMenuTests
{
    /// <summary>
    /// Searched for anew on each use, so after a scene load it finds the new scene's menu. A test
    /// that needs the earlier instance keeps it in a local.
    /// </summary>
    static GameMenu Menu => Object.FindObjectOfType<GameMenu>();

    [Fact]
    public void EscapePausesOverTheSnapshotAndResumesButNotOnTheResultScreens()
    {
        Game.Start("Level1");
        GameMenu menu = Menu;
        Player.Run("key Escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
        Assert.True(menu.PauseScreen.activeSelf);
        // The menu's own Image holds the snapshot behind the pause screen, so it must be enabled
        // and given a sprite.
        Assert.True(menu.GetComponent<Image>().enabled);
        Assert.NotNull(menu.GetComponent<Image>().sprite);
        Player.Run("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(menu.PauseScreen.activeSelf);

        // Once a result screen is up, Escape must leave the pause screen closed.
        Player.Run("send GameMenu LevelComplete");
        Player.Run("key Escape");
        Assert.False(menu.PauseScreen.activeSelf);
        // The win screen is hidden by hand so that the next check covers the game-over screen
        // alone, which also keeps time frozen at 0.
        menu.WinScreen.SetActive(false);
        Player.Run("send GameMenu RestartCurrentLevel");
        Player.Run("wait 2");
        Player.Run("key Escape");
        Assert.False(menu.PauseScreen.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Theory]
    [InlineData(5, 3, "优秀!")]
    [InlineData(12, 2, "很好!")]
    [InlineData(25, 1, "你可以更快!")]
    public void FinishLevelGivesStarsAndScoreByTime(int seconds, int stars, string result)
    {
        Game.Start("Level1");
        Player.Run("wait " + seconds);
        Player.Run("send GameMenu FinishLevel");
        GameMenu menu = Menu;
        // The time is read back from the level's clock rather than taken from seconds. If it reads
        // 5, three stars give 3 * 3000 * 1 / 5 = 1800 in integer division.
        int time = GameController.GetTimeTotalSeconds();
        Assert.Equal(result, menu.ResultText.text);
        Assert.Equal(stars, new[] { menu.ResultStar_1, menu.ResultStar_2, menu.ResultStar_3 }.Count(s => s.activeSelf));
        Assert.Equal("等级评分: " + stars * 3000 * 1 / time, menu.ResultLevelScore.text);
        Assert.True(menu.WinScreen.activeSelf);
    }

    [Fact]
    public void FinishLevelSavesProgressAndTheMenuShowsIt()
    {
        Game.Fresh();
        // Level 1 starts with one star and a best time of 60 s, so a finish in about 5 s must
        // improve both. The achievements start at one star.
        Game.SaveLevels(new LevelData { Unlocked = true, Stars = 1, BestTime = 60 });
        new AchievementsData { Stars = 1 }.Save();
        Game.Load("Menu");
        Player.Run("click Level1");
        Player.Run("wait 5");
        Player.Run("send GameMenu FinishLevel");
        Player.Run("wait 1");
        int time = GameController.GetTimeTotalSeconds();
        AchievementsData achievements = Game.Read<AchievementsData>("Achievements");
        Assert.Equal(3, achievements.Stars);
        // The total is this run's score alone, for example 3 * 3000 / 5 = 1800 for a 5-second
        // finish.
        Assert.Equal(3 * 3000 / time, achievements.TotalScore);
        DataStore saved = Game.Read<DataStore>("Levels");
        Assert.Equal(3, saved.Levels[0].Stars);
        Assert.Equal(time, saved.Levels[0].BestTime);
        Assert.True(saved.Levels[1].Unlocked);
        Assert.Null(GameObject.Find("SavingProgress"));

        Player.Run("click Menu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(Game.Get<Button>("Level2").interactable);
        // The best time shows as minutes and seconds, so a 5-second finish reads 00:05.
        Assert.Equal("00:" + time.ToString("00"), GameObject.Find("Level1").transform.Find("Time").GetComponent<Text>().text);
    }

    [Fact]
    public void RestartCurrentLevelFadesThenShowsGameOverAfterTwoSeconds()
    {
        Game.Start("Level1");
        GameMenu menu = Menu;
        Player.Run("send GameMenu RestartCurrentLevel");
        // The fade begins at once, while the game-over screen waits for the two seconds.
        Assert.True(menu.LevelFade.color.a > 0);
        Assert.False(menu.GameOverScreen.activeSelf);
        Player.Run("wait 2");
        Assert.True(menu.GameOverScreen.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void LevelCompleteShowsTheWinScreen()
    {
        Game.Start("Level1");
        Player.Run("send GameMenu LevelComplete");
        Assert.True(Menu.WinScreen.activeSelf);
        Assert.True(Menu.GetComponent<Image>().enabled);
    }

    [Fact]
    public void NextRestartAndMenuNavigate()
    {
        Game.Start("Level3");
        Player.Run("send GameMenu LoadNextLevel");
        Assert.Equal("Training", SceneManager.GetActiveScene().name);
        Player.Run("send GameMenu LoadNextLevel");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Game.Load("Level2");
        GameMenu before = Menu;
        Player.Run("send GameMenu RestartLevel");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        // UnityEngine.Object's == reports a destroyed object as null, so this shows that
        // RestartLevel reloaded the scene instead of keeping the old menu.
        Assert.True(before == null);
        Player.Run("send GameMenu MainMenu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoadingScreenTakesOneOfItsImagesEachTimeItIsShown()
    {
        Game.Start("Level1");
        Image loading = Menu.Loading;
        for (int i = 0; i < 2; i++)
        {
            // The sprite is cleared before each showing, so the check cannot pass on a sprite left
            // over from the previous one.
            loading.sprite = null;
            loading.gameObject.SetActive(true);
            Assert.Contains(loading.sprite, loading.GetComponent<LoadingScreen>().Images);
            loading.gameObject.SetActive(false);
        }
    }
}
