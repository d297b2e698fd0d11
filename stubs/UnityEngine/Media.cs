// Stands in for Unity's rendering and audio (no pixels, no sound) and Standard Assets' BlurOptimized: Unity itself can't run here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        public void CopyFrom(Camera other)
        {
            cullingMask = other.cullingMask;
            targetTexture = other.targetTexture;
        }

        /// <summary>
        /// Draws nothing, while Unity's Camera.Render renders the camera's view.
        /// </summary>
        public void Render() { }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum RenderTextureFormat { ARGB32 }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Copies no pixels, while Unity's ReadPixels reads them from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public enum MaterialGlobalIlluminationFlags { None, RealtimeEmissive }

    public class Material : Object
    {
        readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public MaterialGlobalIlluminationFlags globalIlluminationFlags;

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.GetValueOrDefault(name);
    }

    public class MeshRenderer : Component
    {
        /// <summary>
        /// A plain array, so changes to it stay on the renderer. Unity's materials getter returns a
        /// copy of the array, with instantiated materials.
        /// </summary>
        public Material[] materials = new Material[0];
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        float position, level = 1;
        bool playing, paused;
        public AudioClip clip;
        public bool ignoreListenerPause;

        public float volume { get => level; set => level = Math.Clamp(value, 0, 1); }
        public bool isPlaying => playing && !paused && clip != null && position < clip.length;

        public void Play()
        {
            position = 0;
            playing = true;
            paused = false;
        }

        public void Pause() => paused = true;
        public void UnPause() => paused = false;

        void Update()
        {
            if (isPlaying && (ignoreListenerPause || !AudioListener.pause)) position += Time.unscaledDeltaTime;
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.MonoBehaviour
    {
        public int blurIterations = 2;

        public bool CheckResources() => true;
    }
}
