// Stand-in for the Unity player loop, and the small part of it that a host app drives: it runs
// frames, presses and releases the pointer on an object, and holds the scene builders and prefabs
// that the host registers in place of the project's scene files.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static bool loading;
        internal static int sceneToLoad = -1;
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool HasQuit { get; internal set; }

        public static IReadOnlyList<GameObject> Roots
        {
            get { return roots; }
        }

        public static void RegisterScene(int index, Action builder)
        {
            scenes[index] = builder;
        }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.transform.Detach();
            Resources.assets[path] = prefab;
        }

        public static void Press(GameObject target)
        {
            foreach (Component component in target.components.ToArray())
            {
                if (component is IPointerDownHandler handler)
                {
                    Guard(() => handler.OnPointerDown(new PointerEventData()));
                }
            }
            Input.pressed = true;
        }

        public static void Release(GameObject target)
        {
            foreach (Component component in target.components.ToArray())
            {
                if (component is IPointerUpHandler handler)
                {
                    Guard(() => handler.OnPointerUp(new PointerEventData()));
                }
            }
            Input.released = true;
            // onClick fires on release alone, even with no press on this object first, whereas a
            // Unity button needs both press and release on it.
            target.GetComponent<Button>()?.onClick.Invoke();
        }

        /// <summary>
        /// Only Start, Update and due Invoke calls run, in that order; unlike Unity's loop, there
        /// is no OnEnable, LateUpdate, FixedUpdate or coroutine step.
        /// </summary>
        public static void RunFrame()
        {
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root, live);
            }
            foreach (MonoBehaviour behaviour in live)
            {
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in live)
            {
                if (behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (var due in invokes.FindAll(invoke => invoke.time <= Time.time))
            {
                invokes.Remove(due);
                if (!due.target.gameObject.destroyed)
                {
                    Call(due.target, due.method);
                }
            }
            // Destroyed objects are only detached and flagged; no OnDestroy is called, unlike
            // Unity.
            foreach (GameObject gameObject in doomed)
            {
                gameObject.transform.Detach();
                MarkDestroyed(gameObject);
            }
            doomed.Clear();
            if (sceneToLoad >= 0)
            {
                LoadScene();
            }
            Input.pressed = false;
            Input.released = false;
        }

        internal static void Awaken(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject.components.ToArray())
            {
                Awake(component);
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        // Calls a script's method by name, private or not; what it throws is logged, as in Unity.
        internal static void Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, name)] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, args));
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.Log(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        private static void Collect(GameObject gameObject, List<MonoBehaviour> live)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            foreach (Component component in gameObject.components)
            {
                if (component is MonoBehaviour behaviour)
                {
                    live.Add(behaviour);
                }
            }
            foreach (Transform child in gameObject.transform.children)
            {
                Collect(child.gameObject, live);
            }
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Transform child in gameObject.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static void LoadScene()
        {
            // Every root is dropped, so nothing survives a load the way Unity's DontDestroyOnLoad
            // objects would.
            foreach (GameObject root in roots)
            {
                MarkDestroyed(root);
            }
            roots.Clear();
            loading = true;
            try
            {
                scenes[sceneToLoad]();
            }
            finally
            {
                loading = false;
                sceneToLoad = -1;
            }
            foreach (GameObject root in roots.ToArray())
            {
                Awaken(root);
            }
        }
    }
}
