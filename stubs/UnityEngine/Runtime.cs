// Stand-in for the rest of the Unity engine that the scripts call: animator, input, camera, sound,
// log, application, saved prefs, scenes and the Android activity. Output goes to standard output,
// one line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // Clips are scene data: the player tells each parameter's clip which events to send when.
    public class Animator : Behaviour
    {
        public int entry;
        Dictionary<int, List<(float time, Action<GameObject> send)>> clips = new Dictionary<int, List<(float, Action<GameObject>)>>();
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        int current, fired, plays;
        float time;

        // A stable hash, the same in every process.
        public static int StringToHash(string name) => name.Aggregate(-2128831035, (h, c) => unchecked((h ^ c) * 16777619));

        public void On(string parameter, float time, Action<GameObject> send)
        {
            int id = StringToHash(parameter);
            if (!clips.ContainsKey(id)) clips[id] = new List<(float, Action<GameObject>)>();
            clips[id].Add((time, send));
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => Play(id);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        // A true bool plays its clip over and over until it is false.
        public void SetBool(int id, bool value)
        {
            bools[id] = value;
            if (value && current != id) Play(id);
            else if (!value && current == id) current = 0;
        }

        void Play(int id)
        {
            current = id;
            fired = 0;
            time = 0;
            plays++;
        }

        private void OnEnable()
        {
            bools = new Dictionary<int, bool>();
            Play(entry);
        }

        internal void Step()
        {
            if (!clips.TryGetValue(current, out List<(float time, Action<GameObject> send)> clip))
            {
                current = 0;
                return;
            }
            time += Time.deltaTime;
            int play = plays;
            while (fired < clip.Count && clip[fired].time <= time + 0.0001f)
            {
                clip[fired++].send(gameObject);
                if (play != plays || !gameObject.activeInHierarchy) return;
            }
            if (fired == clip.Count)
            {
                if (bools.GetValueOrDefault(current)) Play(current);
                else current = 0;
            }
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool tap;
        public static KeyCode key;
        public static bool GetMouseButtonDown(int button) => button == 0 && tap;
        public static bool GetKeyDown(KeyCode code) => key == code;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault();
        /// <summary>
        /// Returns the screen position unchanged in this stub, whereas Unity converts it through
        /// the camera's projection into world space.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log " + message);
        /// <summary>
        /// Draws nothing in this stub; in Unity it draws a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public int sortingOrder;
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name + (AudioListener.volume == 0 ? " (muted)" : ""));
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, IPhonePlayer, Android }
    public enum SystemLanguage { English, Vietnamese, ChineseSimplified }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
        /// <summary>
        /// Starts as Android in this stub, whatever the host is; Unity reports the platform it
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = lang.StartsWith("vi") ? SystemLanguage.Vietnamese : lang.StartsWith("zh_CN") ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
        /// <summary>
        /// Starts as reachable in this stub; Unity reports the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quit = true;
        }
    }

    // Kept in a file, so progress survives a restart as on the phone.
    public static class PlayerPrefs
    {
        static string Path => Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.txt";
        static Dictionary<string, int> Read() => File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(Path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    // The Android activity: an ad call only says which ad it shows. A video is answered "0" (not
    // watched), as the Android side would, through the "SDK" object.
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("ad " + methodName);
            if (methodName == "AD_Video") GameObject.Find("SDK")?.SendMessage("ADCallBackCS", "0");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        /// <summary>
        /// Ignores fieldName and the class name and returns a fresh object, unlike Unity, which
        /// reads the named static field of the Java class.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene loads at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.next = sceneBuildIndex;
    }
}
