// The game's scenes, built in code as the Unity editor's scene files would hold them: only the objects
// that the scripts find, look up or are handed, with blank art and silent sound.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Scenes
{
    /// <summary>
    /// Handed to the menu's LinkButton as its URL.
    /// </summary>
    public const string LinkURL = "http://www.example.com";

    // build order: the menu, the levels, then Training
    public static void Register()
    {
        // Build index 0. Five scenes make sceneCountInBuildSettings 5, so DataStore holds four
        // LevelData records, with Level1 in Levels[0] and Training in Levels[3].
        SceneManager.AddScene("Menu", Menu);
        // The two numbers become GameMenu.PerfectTime and GameMenu.GoodTime, and the text becomes
        // the HelpZone's HelpText.
        SceneManager.AddScene("Level1", () => Level(10, 20, "Walk to the exit."));
        SceneManager.AddScene("Level2", () => Level(15, 30, "Mind the gap."));
        SceneManager.AddScene("Level3", () => Level(20, 40, "Find the way round."));
        SceneManager.AddScene("Training", () => Level(30, 60, "Press Escape to pause."));
    }

    static void Menu()
    {
        // Player.Pointer delivers click, hover and leave only while an EventSystem is active, so
        // both kinds of scene make one.
        new GameObject("EventSystem", typeof(EventSystem));
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();

        menu.GameName = Animated(Label("GameName", canvas, "GAME").gameObject, "Open");
        // Inactive objects are skipped by Screen, so this title is not listed until something
        // activates it.
        menu.GameName.SetActive(false);
        menu.StartMenu = Animated(Make("StartMenu", canvas), "Open");
        menu.StartMenu.SetActive(false);
        // Three buttons named Level1 to Level3 with labels "Level 1" to "Level 3". No click
        // listener is added here (onClick is null), so a click only sends pointer events.
        menu.Levels = new Button[3];
        for (int i = 0; i < menu.Levels.Length; i++)
        {
            Button level = MakeButton("Level" + (i + 1), menu.StartMenu.transform, "Level " + (i + 1), null);
            // UIMouseSound plays this 0.5 s clip from the AudioSource on the same object when the
            // pointer enters.
            level.gameObject.AddComponent<UIMouseSound>();
            level.gameObject.AddComponent<AudioSource>().clip = Silence("Hover", 0.5f);
            Transform stars = Make("Stars", level.transform).transform;
            // Star1 to Star3 hold images only; the sibling Time label starts as "--:--".
            for (int s = 1; s <= 3; s++) Make("Star" + s, stars, typeof(Image));
            Label("Time", level.transform, "--:--");
            menu.Levels[i] = level;
        }
        // Unlike the level buttons, Training gets a listener: MainMenu.LoadTraining.
        MakeButton("Training", menu.StartMenu.transform, "Training", menu.LoadTraining);
        GameObject link = Label("Link", menu.StartMenu.transform, "Website").gameObject;
        link.AddComponent<LinkButton>().URL = LinkURL;

        menu.LoadingScreen = Loading("LoadingScreen", canvas, "ProgressBar");
        // Transform.Find looks for a direct child by name, so this must match the progressBar name
        // passed to Loading just above.
        menu.ProgressBarImage = menu.LoadingScreen.transform.Find("ProgressBar").GetComponent<Image>();
        // The loading and error screens all start hidden, except LoadingScreen, which Loading
        // already deactivates.
        menu.LoadingLevelsScreen = Make("LoadingLevelsScreen", canvas, typeof(Image));
        Make("Background", menu.LoadingLevelsScreen.transform, typeof(Image));
        Label("Status", menu.LoadingLevelsScreen.transform, "");
        menu.LoadingLevelsScreen.SetActive(false);
        menu.ErrorScreen = Make("ErrorScreen", canvas, typeof(Image));
        Label("Text", menu.ErrorScreen.transform, "Your progress could not be saved.");
        menu.ErrorScreen.SetActive(false);
        Music();
    }

    /// <summary>
    /// Builds every level scene with the same objects; only the two times and the help text differ.
    /// </summary>
    static void Level(int perfectTime, int goodTime, string help)
    {
        new GameObject("EventSystem", typeof(EventSystem));
        GameObject rig = new GameObject("CameraRig", typeof(CameraBase));
        // The MainCamera tag is what Camera.main looks for.
        Make("Camera", rig.transform, typeof(Camera)).tag = "MainCamera";
        // The Player tag is how Player.PlayerCollider finds this collider for the enter and exit
        // commands.
        new GameObject("Player", typeof(Collider)).tag = "Player";
        // "enter HelpZone" sends OnTriggerEnter to this object's HelpTrigger.
        new GameObject("HelpZone", typeof(Collider)).AddComponent<HelpTrigger>().HelpText = help;
        GameObject crystal = new GameObject("Crystal", typeof(MeshRenderer));
        crystal.GetComponent<MeshRenderer>().materials = new[] { new Material() };
        // The crystal itself has one material, and its Base child has two.
        Make("Base", crystal.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
        crystal.AddComponent<Hightlighter>();
        Music();

        GameObject ui = new GameObject("GameMenu", typeof(RectTransform), typeof(Image));
        // The root's Image is disabled, and its 1920 x 1080 size matches Screen.width and
        // Screen.height.
        ui.GetComponent<Image>().enabled = false;
        ((RectTransform)ui.transform).sizeDelta = new Vector2(1920, 1080);
        GameMenu menu = ui.AddComponent<GameMenu>();
        Transform root = ui.transform;
        menu.PerfectTime = perfectTime;
        menu.GoodTime = goodTime;

        menu.PauseScreen = Make("PauseScreen", root, typeof(Image));
        Transform pause = Make("Pause", menu.PauseScreen.transform).transform;
        MakeButton("Resume", pause, "Resume", menu.ResumeGame);
        MakeButton("Menu", pause, "Menu", menu.MainMenu);
        Make("Settings", menu.PauseScreen.transform).SetActive(false);
        menu.PauseScreen.SetActive(false);

        // Named FailScreen in the scene but held as GameOverScreen, so Screen lists its texts
        // under GameMenu/FailScreen.
        menu.GameOverScreen = Make("FailScreen", root, typeof(Image));
        Animated(Label("Fail", menu.GameOverScreen.transform, "Game over").gameObject, "Open");
        MakeButton("Restart", menu.GameOverScreen.transform, "Restart", menu.RestartLevel);
        MakeButton("Menu", menu.GameOverScreen.transform, "Menu", menu.MainMenu);
        menu.GameOverScreen.SetActive(false);

        menu.WinScreen = Make("FinishScreen", root, typeof(Image));
        Transform win = menu.WinScreen.transform;
        Animated(Label("Finish", win, "Level complete").gameObject, "Open");
        GameObject[] stars = new GameObject[3];
        for (int s = 0; s < 3; s++)
        {
            // Each result star gets an Open clip and starts inactive.
            stars[s] = Animated(Make("ResultStar" + (s + 1), win, typeof(Image)), "Open");
            stars[s].SetActive(false);
        }
        menu.ResultStar_1 = stars[0];
        menu.ResultStar_2 = stars[1];
        menu.ResultStar_3 = stars[2];
        menu.ResultTime = Label("ResultTime", win, "");
        menu.ResultText = Label("ResultText", win, "");
        menu.ResultLevelScore = Label("ResultLevelScore", win, "");
        menu.ResultTotalScore = Label("ResultTotalScore", win, "");
        menu.BadTimeText = Label("BadTime", win, "");
        menu.GoodTimeText = Label("GoodTime", win, "");
        menu.BestTimeText = Label("BestTime", win, "");
        MakeButton("Next", win, "Next", menu.LoadNextLevel);
        MakeButton("Restart", win, "Restart", menu.RestartLevel);
        MakeButton("Menu", win, "Menu", menu.MainMenu);
        menu.WinScreen.SetActive(false);

        menu.HUD = Make("HUD", root);
        menu.LevelNumberText = Label("LevelNumber", menu.HUD.transform, "");
        // Here the bar is named "Progressbar", and GameMenu keeps the Image of the Loading object
        // itself, not the bar's.
        menu.Loading = Loading("Loading", root, "Progressbar").GetComponent<Image>();
        menu.Fade = Make("Fade", root, typeof(Image));
        menu.LevelFade = Make("LevelFade", root, typeof(Image)).GetComponent<Image>();
        // White with zero alpha, so the level fade starts fully transparent.
        menu.LevelFade.color = new Color(1, 1, 1, 0);
        // Unlike the other animated labels, this one gets a Close clip: it scales down to nothing
        // and fades out.
        menu.SavingProgress = Animated(Label("SavingProgress", root, "Saving...").gameObject, "Close");
        menu.SavingProgress.SetActive(false);
        menu.HelpScreen = Make("HelpScreen", root, typeof(Image));
        Label("Text", menu.HelpScreen.transform, "");
        menu.HelpScreen.SetActive(false);
        // Passing typeof(RectTransform) makes it the object's transform, which is why the cast
        // succeeds.
        menu.Touchpad = (RectTransform)Make("Touchpad", root, typeof(RectTransform)).transform;
        menu.Joystick = (RectTransform)Make("Joystick", root, typeof(RectTransform)).transform;
    }

    static void Music()
    {
        GameObject music = new GameObject("Music", typeof(AudioSource));
        // Three silent tracks of 5, 7 and 6 seconds on the Music object's AudioPlayer.
        music.AddComponent<AudioPlayer>().Tracks = new[] { Silence("Track1", 5), Silence("Track2", 7), Silence("Track3", 6) };
    }

    /// <summary>
    /// Each type in components is added to the new object, and a Transform type among them becomes
    /// its transform. The object is then placed under parent.
    /// </summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject obj = new GameObject(name, components);
        obj.transform.SetParent(parent);
        return obj;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button MakeButton(string name, Transform parent, string text, UnityAction onClick)
    {
        Button button = Make(name, parent, typeof(Image)).AddComponent<Button>();
        Label("Text", button.transform, text);
        // A null action adds no listener, which is how the level buttons stay without one.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    // as the Inspector sets a clip: "Open" scales up from nothing and fades in, "Close" the other way
    public static GameObject Animated(GameObject obj, string clip)
    {
        // Any clip name other than "Open" gets the closing values.
        bool open = clip == "Open";
        obj.AddComponent<UIAnimation>().Clips = new[] { new UIAnimation.UIAnimationClip {
            Name = clip,
            ScaleFrom = open ? new Vector3() : Vector3.one,
            ScaleTo = open ? Vector3.one : new Vector3(),
            OpacityAnimation = open ? UIAnimation.OpacityAnimationType.ToInitial : UIAnimation.OpacityAnimationType.ToZero } };
        return obj;
    }

    static GameObject Loading(string name, Transform parent, string progressBar)
    {
        GameObject loading = Make(name, parent, typeof(Image));
        // Three blank sprites for LoadingScreen.Images. The loading object starts inactive below.
        loading.AddComponent<LoadingScreen>().Images = new[] { Blank(), Blank(), Blank() };
        Make(progressBar, loading.transform, typeof(Image));
        loading.SetActive(false);
        return loading;
    }

    static Sprite Blank()
    {
        // A 4 x 4 texture with the pivot at its centre.
        return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
    }

    static AudioClip Silence(string name, float seconds)
    {
        // Mono at 44100 Hz: 0.5 s gives 22050 samples, and AudioClip.Create turns that back into a
        // length of 22050 / 44100 = 0.5 s.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }
}
