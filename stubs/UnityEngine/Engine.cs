// Stand-in for the Unity engine, which these machines lack: a plain frame loop with scene loading,
// coroutines, input and the engine's small static services. Only what the game calls is here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

    /// <summary>
    /// The host's side: the loaded scene, the frame loop at a fixed 1/60 s and the keys down in
    /// this frame.
    /// </summary>
    public static class Engine {
        public const double FrameTime = 1.0 / 60;
        public static int frame;
        public static double time { get { return frame * FrameTime; } }
        public static string sceneName;
        public static bool quit;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static string pending;

        public static void Load(string name) {
            objects = new List<GameObject>();
            routines = new List<Routine>();
            pending = null;
            sceneName = name;
            Scenes[name]();
        }

        public static void Press(KeyCode key) {
            down.Add(key);
            Step();
        }

        public static void Run(double seconds) {
            for (long i = (long)Math.Round(seconds / FrameTime); i > 0 && !quit; i--) {
                Step();
            }
        }

        public static void Step() {
            frame++;
            foreach (MonoBehaviour script in Scripts()) {
                if (!script.started) {
                    script.started = true;
                    script.Call("Start");
                }
            }
            foreach (MonoBehaviour script in Scripts()) script.Call("Update");
            // Routines run whether or not their object is active; Unity stops an object's
            // coroutines when it is deactivated.
            foreach (Routine routine in routines.ToArray()) {
                if (routine.frame < frame && time >= routine.wake - 1e-5) routine.Next();
            }
            foreach (MonoBehaviour script in Scripts()) script.Call("LateUpdate");
            down.Clear();
            // An unregistered scene name throws here, unlike Unity, which logs an error and keeps
            // the current scene.
            if (pending != null) Load(pending);
        }

        static MonoBehaviour[] Scripts() {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
        }
    }

    class Routine {
        readonly IEnumerator body;
        internal int frame;
        internal double wake;

        internal Routine(IEnumerator body) {
            this.body = body;
        }

        /// <summary>Runs the coroutine up to its next yield, or drops it when it ends.</summary>
        internal void Next() {
            if (!body.MoveNext()) {
                Engine.routines.Remove(this);
                return;
            }
            frame = Engine.frame;
            WaitForSeconds wait = body.Current as WaitForSeconds;
            wake = Engine.time + (wait == null ? 0 : wait.seconds);
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public enum KeyCode { Space, LeftArrow, RightArrow, A, B, C, Alpha1 }

    public static class Input {
        public static bool GetKeyDown(KeyCode key) {
            return Engine.down.Contains(key);
        }
    }

    public static class Random {
        static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max) {
            return generator.Next(min, max);
        }
    }

    public static class Debug {
        public static void Log(object message) {
            // Writes to standard output rather than to Unity's log.
            Console.WriteLine(message);
        }
    }

    public static class Resources {
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset as T : null;
        }
    }

    public static class Application {
        public static void Quit() {
            Engine.quit = true;
        }
    }
}

namespace UnityEngine.SceneManagement {

    public static class SceneManager {
        /// <summary>The scene is replaced at the end of the frame.</summary>
        public static void LoadScene(string sceneName) {
            Engine.pending = sceneName;
        }
    }
}
