// Stand-in for the Unity engine: the rest of what src/ calls. Sounds, particles, spawns and removals
// are told in Host.Events, as a player would see and hear them; sprites and clips are blank placeholders.
using System.Collections.Generic;

namespace UnityEngine {
    public enum KeyCode {
        None, Tab, Space, RightControl, UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha7, Alpha8, Alpha9,
        A, C, D, E, F, K, L, M, N, Q, S, W
    }

    /// <summary>Keys held this frame and the frame before; down and up are true only in the first frame.</summary>
    public static class Input {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
    }

    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    /// <summary>Plays nothing: it keeps the state last played and the parameters, so a reader can see them.</summary>
    public class Animator : Behaviour {
        public AnimatorUpdateMode updateMode;
        public string state { get; private set; }
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void Play(string stateName) => state = stateName;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public void Rebind() {
            parameters.Clear();
            state = null;
        }
    }

    public class AudioSource : Behaviour {
        public void PlayOneShot(AudioClip clip) => Host.Events.Add("sound " + clip.name);
    }

    public class ParticleSystem : Component {
        public void Play() => Host.Events.Add("particles " + name);
    }

    public class Camera : Behaviour {
        public float orthographicSize = 5;
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;
        public string sortingLayerName = "Default";
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class AnimationClip : Object { }

    public enum CursorLockMode { None, Locked }

    public static class Cursor {
        public static CursorLockMode lockState;
    }

    public static class Application {
        public static void Quit() => Host.QuitCalled = true;
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() {
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public int buildIndex;
        public string name;
    }

    /// <summary>Loads happen at the end of the frame; a name that was not registered loads nothing.</summary>
    public static class SceneManager {
        public static void LoadScene(string sceneName) => Host.pendingScene = Host.scenes.FindIndex(s => s.name == sceneName);
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.sceneIndex, name = Host.scenes[Host.sceneIndex].name };
    }
}
