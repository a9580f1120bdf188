// Stand-in for the Unity player's frame loop: life cycle messages, coroutines, Time, Input and scene
// loading. Player.Frame and Player.Reset are this stand-in's own entries for the host and the tests;
// the rest are the Unity members the game calls. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Ends every object and sets the scene layouts that SceneManager.LoadScene builds.</summary>
        public static void Reset(IDictionary<string, Action> sceneLayouts)
        {
            World.objects.ToList().ForEach(World.Kill);
            World.destroyQueue.Clear();
            World.coroutines.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            Physics2D.touching.Clear();
            PlayerPrefs.DeleteAll();
            World.scenes = sceneLayouts;
            World.pendingScene = null;
            World.activeScene = "";
            Time.timeScale = 1f;
            Application.quitting = false;
        }

        /// <summary>
        /// Runs one frame with the given tap (a screen point) and Escape key; false once the game quits.
        /// </summary>
        public static bool Frame(Vector3? tap = null, bool escape = false)
        {
            Input.tapped = tap.HasValue;
            Input.position = tap ?? Input.position;
            Input.escape = escape;
            // Every frame adds exactly 1/60 s before timeScale, where Unity measures the real time
            // between frames.
            Time.deltaTime = FrameTime * Time.timeScale;
            World.time += Time.deltaTime;
            World.frame++;

            foreach (var behaviour in World.Live<MonoBehaviour>().Where(b => !b.started && b.enabled))
            {
                behaviour.started = true;
                World.Send(behaviour, "Start");
            }
            // Only Start and Update are sent; Unity's FixedUpdate and LateUpdate passes have no
            // counterpart here.
            foreach (var behaviour in World.Live<MonoBehaviour>().Where(b => b.started && b.enabled))
            {
                World.Send(behaviour, "Update");
            }
            World.coroutines.RemoveAll(coroutine => coroutine.done || !coroutine.owner);
            foreach (var coroutine in World.coroutines.ToList().Where(coroutine => coroutine.Ready()))
            {
                coroutine.Step();
            }
            DG.Tweening.DOTween.Step(Time.deltaTime);
            // Trigger messages follow Update, coroutines and tweens here, whereas Unity sends them
            // from its physics step before Update.
            Physics2D.Step();
            World.Flush();

            Input.tapped = Input.escape = false;
            return !Application.quitting;
        }
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static IDictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static string activeScene = "";
        internal static double time;
        internal static int frame;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Components of objects that are active in the hierarchy, in creation order.</summary>
        internal static List<T> Live<T>()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToList();
        }

        /// <summary>Calls a message method by name at any access level, inherited ones included.</summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                }
                messages[key] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(target, args));
            }
        }

        /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError((e as TargetInvocationException)?.InnerException ?? e);
            }
        }

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            go.components.ToList().ForEach(Awake);
            go.transform.children.ToList().Where(child => child.gameObject.activeSelf)
                .ToList().ForEach(child => AwakeTree(child.gameObject));
        }

        internal static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = false };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            copy.transform.SetParent(parent, false);
            foreach (var component in original.components)
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            copy.activeSelf = original.activeSelf;
            return copy;
        }

        /// <summary>Copies the serialized fields (public or [SerializeField]), as Unity does.</summary>
        internal static void CopyFields(Object original, Object copy, Dictionary<Object, Object> map)
        {
            for (var type = original.GetType(); type != typeof(Object); type = type.BaseType)
            {
                var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                foreach (var field in fields.Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    var value = field.GetValue(original);
                    // Non-Object values such as lists and arrays are shared by reference, and
                    // Objects inside them are not remapped, whereas Unity's Instantiate gives the
                    // copy its own serialized data; public fields Unity would not serialize, such
                    // as readonly ones, are copied too.
                    field.SetValue(copy, value is Object obj && map.TryGetValue(obj, out var mapped) ? mapped : value);
                }
            }
        }

        internal static void Kill(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.SetParent(null, false);
                KillTree(go);
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.owner.components.Remove(component);
            }
        }

        private static void KillTree(GameObject go)
        {
            go.destroyed = go.transform.destroyed = true;
            objects.Remove(go);
            go.components.ForEach(component => component.destroyed = true);
            go.transform.children.ForEach(child => KillTree(child.gameObject));
        }

        /// <summary>End of frame: pending destroys, then a pending scene load.</summary>
        internal static void Flush()
        {
            var queue = destroyQueue.ToList();
            destroyQueue.Clear();
            queue.ForEach(Kill);

            if (pendingScene != null)
            {
                activeScene = pendingScene;
                pendingScene = null;
                objects.Where(go => go.transform.parent == null && !go.kept).ToList().ForEach(Kill);
                // An unknown scene name throws here after the old objects are already ended; Unity
                // logs an error and loads nothing.
                scenes[activeScene]();
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        private object wait;
        private double resumeAt;
        private int frame;

        /// <summary>A yield resumes on a later frame once its wait is over.</summary>
        internal bool Ready()
        {
            if (done || World.frame <= frame)
            {
                return false;
            }
            switch (wait)
            {
                case WaitForSeconds _: return World.time >= resumeAt;
                case WaitUntil until: return until.predicate();
                case Coroutine nested: return nested.done;
                default: return true;
            }
        }

        internal void Step()
        {
            done = true;
            World.Guard(() =>
            {
                if (routine.MoveNext())
                {
                    done = false;
                    wait = routine.Current;
                    frame = World.frame;
                    resumeAt = World.time + ((wait as WaitForSeconds)?.seconds ?? 0f);
                }
            });
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public static class Time
    {
        /// <summary>The frame's time scaled by timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    /// <summary>Set by the host for one frame.</summary>
    public static class Input
    {
        internal static bool tapped;
        internal static bool escape;
        internal static Vector3 position;

        public static Vector3 mousePosition { get { return position; } }
        /// <summary>
        /// Only button 0 and the Escape key ever report a press here; Unity answers for any button
        /// or key.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && tapped; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escape; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, ending every object not kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string sceneName) { World.pendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = World.activeScene }; }
    }
}
