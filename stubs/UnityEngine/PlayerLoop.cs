// Stand-in for Unity (UnityEngine): the frame loop, coroutines, time, input, saved settings,
// quitting and scene loading. The host (example/) sets the input of each frame, runs the frames
// and builds each scene by name through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// For the host alone: what the Unity player does around the game's scripts.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Builds the scene of that name from code, as a scene file would.
        /// </summary>
        public static Action<string> BuildScene;

        public static bool quitRequested;

        internal static List<GameObject> objects = new List<GameObject>();

        internal static List<Coroutine> coroutines = new List<Coroutine>();

        internal static string sceneName, sceneToLoad;

        internal static int frame;

        internal static float time;

        /// <summary>
        /// Start, Update and coroutines with this frame's input, then game time moves on and a
        /// requested scene is loaded.
        /// </summary>
        public static void RunFrame(Dictionary<string, float> input)
        {
            Input.previous = Input.current;
            Input.current = input;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (var behaviour in Behaviours().Where(b => b.started))
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Send("Update");
                }
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.Ready)
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            frame++;
            time += Time.deltaTime;
            if (sceneToLoad != null)
            {
                LoadScene();
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static void LoadScene()
        {
            foreach (var behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy))
            {
                behaviour.Disable();
            }
            objects.Clear();
            coroutines.Clear();
            sceneName = sceneToLoad;
            sceneToLoad = null;
            BuildScene(sceneName);
            foreach (var behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy))
            {
                behaviour.Awaken();
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;

        internal bool done;

        private IEnumerator _routine;

        private int _frame;

        private float _time;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _routine = routine;
        }

        /// <summary>
        /// A started coroutine waits for its end, WaitForSeconds for game time, anything else for
        /// the next frame.
        /// </summary>
        internal bool Ready
        {
            get
            {
                switch (_routine.Current)
                {
                    case Coroutine inner: return inner.done;
                    case WaitForSeconds wait: return Host.time >= _time + wait.seconds;
                    default: return Host.frame > _frame;
                }
            }
        }

        internal void Step()
        {
            _frame = Host.frame;
            _time = Host.time;
            if (!_routine.MoveNext())
            {
                done = true;
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return 0.02f; }
        }
    }

    /// <summary>
    /// A pressed button reads as axis 1; GetButtonUp is true in the frame after its release.
    /// </summary>
    public static class Input
    {
        internal static Dictionary<string, float> current = new Dictionary<string, float>(), previous = current;

        public static float GetAxis(string axisName)
        {
            return current.GetValueOrDefault(axisName);
        }

        public static bool GetButton(string buttonName)
        {
            return GetAxis(buttonName) != 0;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return GetButton(buttonName) && previous.GetValueOrDefault(buttonName) == 0;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return !GetButton(buttonName) && previous.GetValueOrDefault(buttonName) != 0;
        }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> _values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return _values.GetValueOrDefault(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            _values[key] = value;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Records that quitting was asked, so that the host ends.
        /// </summary>
        public static void Quit()
        {
            Host.quitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects()
        {
            return Host.objects.Where(o => o.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene is swapped at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.sceneToLoad = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.sceneName };
        }
    }
}
