// A stand-in for the Unity engine, not the engine itself: the frame loop, scenes, input and the
// console that stands for the screen and the speakers, written from the game's calls. Engine is
// the host's side: the start hands it the builder of each scene, then presses keys and runs frames.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        // Builds scene N's objects; false when scene N isn't built.
        public static System.Func<int, bool> Builder;
        public static readonly List<string> Log = new List<string>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static bool Quit { get; internal set; }
        public static int Frame { get; private set; }

        internal static int scene = -1, pendingScene = -1;
        internal static bool building;
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

        // Starts afresh at scene N.
        public static void Start(int buildIndex)
        {
            Quit = false;
            Frame = 0;
            held.Clear();
            down.Clear();
            Log.Clear();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Load(buildIndex);
        }

        private static void Load(int buildIndex)
        {
            pendingScene = -1;
            foreach (GameObject gameObject in Objects.ToArray())
                gameObject.Kill();
            Coroutines.Clear();
            toDestroy.Clear();
            scene = buildIndex;
            Print($"scene {buildIndex} loaded");
            building = true;
            bool built = Builder(buildIndex);
            building = false;
            if (!built)
            {
                Print($"scene {buildIndex} is not built");
                Quit = true;
                return;
            }
            // Every Awake of the scene comes before any Start.
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
                behaviour.Refresh();
        }

        public static void Step()
        {
            if (pendingScene >= 0) Load(pendingScene);
            if (Quit) return;
            Frame++;
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            SendAll("FixedUpdate");
            Physics.Step();
            SendAll("Update");
            foreach (Coroutine coroutine in Coroutines.ToArray())
                coroutine.Resume();
            Coroutines.RemoveAll(c => c.done || c.stopped);
            SendAll("LateUpdate");
            down.Clear();
            foreach (GameObject gameObject in toDestroy.ToArray())
            {
                if (!gameObject.destroyed) Print(gameObject.name + " hidden");
                gameObject.Kill();
            }
            toDestroy.Clear();
        }

        public static void Run(float seconds)
        {
            for (int frames = (int)System.MathF.Round(seconds / FrameTime); frames > 0 && !Quit; frames--)
                Step();
        }

        public static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);

        // Holds a key for one frame.
        public static void Tap(KeyCode key)
        {
            Press(key);
            Step();
            Release(key);
        }

        public static GameObject Find(string name) => Objects.Find(o => o.name == name);

        // An object outside the scene, to be cloned by Instantiate.
        public static GameObject Prefab(string name) => new GameObject(name, false);

        // One line of what the player sees or hears, with the game time in front.
        public static void Print(string text)
        {
            string line = $"[{Time.time,6:0.00}] {text}";
            Log.Add(line);
            System.Console.WriteLine(line);
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
                if (behaviour.live && behaviour.started) Send(behaviour, message);
        }

        // Calls the script's method of that name, private or not, if it has one.
        internal static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            (System.Type, string) key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Print("error: " + e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;

        public static float time => Engine.Frame * Engine.FrameTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Print("quit");
            Engine.Quit = true;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public enum KeyCode
    {
        None,
        Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Mouse0
    }

    // Keys are held and let go by the host; a key is down only in the frame it went down.
    public static class Input
    {
        public static bool anyKey => Engine.held.Count > 0;

        public static bool anyKeyDown => Engine.down.Count > 0;

        public static Vector3 mousePosition => Vector3.zero;

        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);

        public static float GetAxisRaw(string axisName)
        {
            if (axisName != "Horizontal") return 0f;
            return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // A scene loads at the start of the next frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}
