// Stand-in for the Unity engine: objects, components and the scene hierarchy, with Unity's
// order of Awake, Start and Update. The frames themselves are run by UnityHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects can be copied here, since any other Object fails the cast; Unity
            // also clones components.
            GameObject copy = ((GameObject)(Object)original).Clone();
            copy.name = original.name + "(Clone)";
            UnityHost.Awaken(copy);
            return (T)(Object)copy;
        }

        // As in Unity, the object goes at the end of the frame.
        public static void Destroy(Object obj)
        {
            // A component passed here fails the cast, whereas Unity removes just that component.
            UnityHost.doomed.Add((GameObject)obj);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            // A shallow copy: reference fields keep pointing at the original's objects, while
            // Unity remaps references inside the copied hierarchy.
            Component copy = (Component)MemberwiseClone();
            copy.awoken = false;
            copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time)
        {
            UnityHost.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            UnityHost.roots.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        internal bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return parent != null ? parent.gameObject.activeInHierarchy : UnityHost.roots.Contains(this);
            }
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is called, unlike Unity; activating only wakes scripts not
            // yet awoken.
            if (active != value)
            {
                active = value;
                UnityHost.Awaken(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (!UnityHost.loading && activeInHierarchy)
            {
                UnityHost.Awake(component);
            }
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject root in UnityHost.roots)
            {
                GameObject found = root.FindActive(path);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    UnityHost.Call(behaviour, methodName, value);
                }
            }
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        private GameObject FindActive(string[] path)
        {
            if (!active)
            {
                return null;
            }
            Transform step = transform;
            for (int i = path.Length - 1; i >= 0 && step != null && step.gameObject.name == path[i]; i--)
            {
                step = step.parent;
                if (i == 0)
                {
                    return this;
                }
            }
            foreach (Transform child in transform.children)
            {
                GameObject found = child.gameObject.FindActive(path);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (Component component in components)
            {
                if (component != transform)
                {
                    copy.Attach(component.Copy());
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone().transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Quaternion rotation = Quaternion.identity;
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Local position is kept, so the world position changes, whereas Unity's parent
                // setter keeps the world position.
                Detach();
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                else
                {
                    UnityHost.roots.Add(gameObject);
                }
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Through children whether they are active or not, as in Unity.
        public Transform Find(string path)
        {
            Transform step = this;
            foreach (string name in path.Split('/'))
            {
                step = step.children.Find(child => child.gameObject.name == name);
                if (step == null)
                {
                    return null;
                }
            }
            return step;
        }

        public void Translate(Vector3 translation)
        {
            localPosition += rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            rotation = rotation * Quaternion.AngleAxis(angle, axis);
        }

        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                UnityHost.roots.Remove(gameObject);
            }
        }
    }
}
