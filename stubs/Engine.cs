// Stand-in for Unity's engine services, written for the scripts in src/: time, input held by the
// host, application, cursor, player prefs, resources, scenes, animator, audio and materials.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class Time {
        public static float timeScale = 1f;
        /// <summary>
        /// deltaTime here is always 0.02 s times timeScale, unlike Unity, where it is the measured
        /// length of the previous frame and so varies.
        /// </summary>
        public static float deltaTime => Host.Step * timeScale;
        public static float time => (float)Host.time;
    }

    public static class Input {
        public static float GetAxisRaw(string axisName) => Host.axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetButton(string buttonName) => Host.held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => Host.down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => Host.up.Contains(buttonName);
        public static bool GetKey(string name) => Host.held.Contains(name);
    }

    public static class Application {
        public static int targetFrameRate = -1;
        public static void Quit() => Host.Quit = true;
    }

    public static class Cursor {
        public static bool visible = true;
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Values live only in this dictionary and vanish when the program ends or Host.Reset runs,
        /// unlike Unity, which saves PlayerPrefs to disk.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Resources {
        /// <summary>Reads Resources/&lt;path&gt;.&lt;ext&gt; beside the program.</summary>
        public static Object Load(string path) {
            var dir = Path.Combine(System.AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Only a .controller file yields anything, a name-only controller; every other asset
            // gives null in this stub, unlike Unity, which loads any asset type under Resources.
            return file != null && Path.GetExtension(file) == ".controller"
                ? new RuntimeAnimatorController { name = Path.GetFileNameWithoutExtension(file) } : null;
        }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo {
        public float normalizedTime;
    }

    /// <summary>Keeps its controller and parameters; plays no clips. Triggers stay set until reset.</summary>
    public class Animator : Behaviour {
        public RuntimeAnimatorController runtimeAnimatorController;
        [System.NonSerialized] Dictionary<string, object> parameters;
        float normalizedTime;

        Dictionary<string, object> Parameters => parameters ??= new Dictionary<string, object>();
        T Get<T>(string name) => Parameters.TryGetValue(name, out var v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => Parameters[name] = value;
        public void SetFloat(string name, float value) => Parameters[name] = value;
        public void SetInteger(string name, int value) => Parameters[name] = value;
        public void SetTrigger(string name) => Parameters[name] = true;
        public void ResetTrigger(string name) => Parameters[name] = false;
        public bool GetBool(string name) => Get<bool>(name);
        public float GetFloat(string name) => Get<float>(name);
        public int GetInteger(string name) => Get<int>(name);
        public void Play(string stateName, int layer, float normalizedTime) => this.normalizedTime = normalizedTime;
        /// <summary>
        /// normalizedTime stays at what the last Play gave, or 0, and never advances, unlike Unity,
        /// where it grows as the state plays.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = normalizedTime };
    }

    public class AudioClip : Object {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays for the clip's length; a one-shot plays alongside.</summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        float vol = 1f;
        double playingUntil;

        public float volume { get => vol; set => vol = Mathf.Clamp(value, 0f, 1f); }
        public bool isPlaying => Host.unscaledTime < playingUntil;
        public void Play() {
            if (clip != null) playingUntil = Host.unscaledTime + clip.length;
        }
        public void PlayOneShot(AudioClip oneShot) =>
            playingUntil = System.Math.Max(playingUntil, Host.unscaledTime + oneShot.length);
    }

    public class Material : Object {
        [System.NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Vector2 mainTextureOffset;

        public Material() { }
        public Material(Material source) {
            floats = new Dictionary<string, float>(source.floats);
            mainTextureOffset = source.mainTextureOffset;
        }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    /// <summary>Each renderer has its own material.</summary>
    public class Renderer : Component {
        public bool enabled = true;
        Material ownMaterial;
        public Material material { get => ownMaterial ??= new Material(); set => ownMaterial = value; }
    }

    public class SpriteRenderer : Renderer {
        /// <summary>The box, centred on the object, that the camera sees.</summary>
        public Vector2 size = new Vector2(1, 1);
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public int buildIndex;
        public string name;
        public bool isLoaded;
    }

    /// <summary>Loads at frame end: everything but DontDestroyOnLoad objects goes, then the scene is built.</summary>
    public static class SceneManager {
        /// <summary>
        /// An unregistered name gives FindIndex -1, which leaves nothing pending, so the call
        /// silently does nothing and also cancels an earlier pending load, unlike Unity, which logs
        /// an error.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = Host.scenes.FindIndex(s => s.name == sceneName);
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() =>
            new Scene { buildIndex = Host.activeScene, name = Host.activeScene >= 0 ? Host.scenes[Host.activeScene].name : null,
                isLoaded = Host.activeScene >= 0 && !Host.unloading };
    }
}
