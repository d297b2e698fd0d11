/*
 * Exercises the level scripts, mostly in the Level1 scene: music order and fading, the help zone,
 * the highlighter's glow, camera directions and UIAnimation, plus MathExt.LerpFixed on its own.
 * Time moves only through Engine.Play and Engine.Frame, so each check follows a known number of
 * seconds or frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SceneScriptTests
{
    [Fact]
    public void MusicPlaysTheTracksInTurnAndFadesOnTheResultScreens()
    {
        Game.Start("Level1");
        AudioPlayer music = Object.FindObjectOfType<AudioPlayer>();
        AudioSource source = music.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.Same(music.Tracks[0], source.clip);
        // Playing exactly one track's length moves on to the next. After the second and third
        // tracks, the first comes back.
        Engine.Play(music.Tracks[0].length);
        Assert.Same(music.Tracks[1], source.clip);
        Engine.Play(music.Tracks[1].length + music.Tracks[2].length);
        Assert.Same(music.Tracks[0], source.clip);

        Player.Run("send GameMenu LevelComplete");
        // Four seconds over the win screen fade the music to silence and stop it. Four more after
        // hiding the screen bring it back to full volume.
        Engine.Play(4);
        Assert.Equal(0f, source.volume);
        Assert.False(source.isPlaying);
        Object.FindObjectOfType<GameMenu>().WinScreen.SetActive(false);
        Engine.Play(4);
        Assert.Equal(1f, source.volume);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void HelpZoneShowsItsTextWhileThePlayerIsInside()
    {
        Game.Start("Level1");
        GameObject help = Object.FindObjectOfType<GameMenu>().HelpScreen;
        // A plain Box collider entering the zone must leave the help hidden. Only the enter
        // command below opens it.
        GameObject.Find("HelpZone").SendMessage("OnTriggerEnter", new GameObject("Box", typeof(Collider)).GetComponent<Collider>());
        Assert.False(help.activeSelf);
        Player.Run("enter HelpZone");
        Assert.True(help.activeSelf);
        Assert.Equal(Game.Get<HelpTrigger>("HelpZone").HelpText, help.transform.Find("Text").GetComponent<Text>().text);
        Player.Run("exit HelpZone");
        Assert.False(help.activeSelf);
    }

    [Fact]
    public void HighlighterGlowsYellowUntilDeactivated()
    {
        Game.Start("Level1");
        Material[] materials = new[] { "Crystal", "Base" }.SelectMany(n => Game.Get<MeshRenderer>(n).materials).ToArray();
        Assert.Equal(3, materials.Length);
        foreach (Material m in materials)
        {
            Assert.True(m.IsKeywordEnabled("_EMISSION"));
            Assert.Equal(MaterialGlobalIlluminationFlags.RealtimeEmissive, m.globalIlluminationFlags);
            Color glow = m.GetColor("_EmissionColor");
            Assert.True(glow.r > 0);
            // Brightness may vary, but the hue must be yellow's: the green-to-red ratio matches
            // Color.yellow's to four decimal places.
            Assert.Equal(Color.yellow.g / Color.yellow.r, glow.g / glow.r, 4);
        }
        Player.Run("send Crystal Deactivate");
        Assert.All(materials, m => Assert.Equal(0f, m.GetColor("_EmissionColor").r));
        Assert.Null(Game.Get<Hightlighter>("Crystal"));
    }

    [Fact]
    public void CameraBaseGivesLevelUnitDirectionsOfItsCamera()
    {
        Game.Start("Level1");
        CameraBase rig = Game.Get<CameraBase>("CameraRig");
        Assert.Same(Game.Get<Camera>("Camera"), rig.GetCamera());
        // Under the stub's turn order, the camera's forward (0, 0, 1) becomes about (0.87, -0.5,
        // 0). Flattened to the ground and set to length 1, that is the expected (1, 0, 0).
        rig.GetCamera().transform.rotation = Quaternion.Euler(new Vector3(30, 90, 10));
        Assert.Equal(new Vector3(1, 0, 0), rig.GetForward());
        Assert.Equal(new Vector3(0, 0, -1), rig.GetRight());
        // A CameraBase on an object with its own Camera returns that Camera.
        GameObject own = new GameObject("Own", typeof(Camera), typeof(CameraBase));
        Assert.Same(own.GetComponent<Camera>(), own.GetComponent<CameraBase>().GetCamera());
    }

    [Fact]
    public void LerpFixedMovesEachAxisByAtMostTheStepAndStopsOnTheTarget()
    {
        Vector3 target = new Vector3(1, -0.05f, 0);
        // Each axis moves by at most 0.1: x goes from 0 to 0.1, while y, only 0.05 away, lands on
        // its target.
        Vector3 position = MathExt.LerpFixed(new Vector3(), target, 0.1f);
        Assert.Equal(new Vector3(0.1f, -0.05f, 0), position);
        for (int i = 0; i < 20; i++) position = MathExt.LerpFixed(position, target, 0.1f);
        Assert.Equal(target, position);
    }

    /// <summary>
    /// Both clips start 100 units below and scale between 0 and 1.
    /// </summary>
    static UIAnimation.UIAnimationClip Clip(string name, float from, float to) => new UIAnimation.UIAnimationClip
    {
        Name = name, AnimateFrom = new Vector3(0, -100, 0), ScaleFrom = Vector3.one * from, ScaleTo = Vector3.one * to
    };

    [Fact]
    public void UIAnimationOpensClosesAndStops()
    {
        Game.Start("Level1");
        GameObject panel = Scenes.Make("Panel", GameObject.Find("GameMenu").transform, typeof(Image));
        Image image = panel.GetComponent<Image>();
        image.color = new Color(1, 0, 0, 0.8f);
        panel.SetActive(false);
        UIAnimation animation = panel.AddComponent<UIAnimation>();
        animation.Clips = new[] { Clip("Open", 0, 1), Clip("Close", 1, 0) };

        animation.Animate("Open");
        Assert.True(panel.activeSelf);
        // Opening activates the hidden panel and starts it transparent. After one second the alpha
        // is back at the panel's own 0.8, and an EventSystem exists.
        Assert.Equal(0f, image.color.a);
        Engine.Play(1);
        Assert.False(animation.IsPlaying());
        Assert.Equal(new Color(1, 0, 0, 0.8f), image.color);
        Assert.NotNull(GameObject.Find("EventSystem"));

        animation.Animate("Close");
        Engine.Play(1);
        Assert.False(panel.activeSelf);

        panel.SetActive(true);
        animation.Animate("Open");
        Engine.Frame();
        // Stopping one frame in leaves the panel at the end of the Open clip: its own colour, the
        // zero position and scale 1.
        animation.Stop();
        Assert.Equal(new Color(1, 0, 0, 0.8f), image.color);
        Assert.Equal(new Vector3(), panel.transform.position);
        Assert.Equal(Vector3.one, panel.transform.localScale);

        animation.Animate("Spin");
        // An unknown clip name starts nothing.
        Assert.False(animation.IsPlaying());
    }
}
