// Stand-in for Unity (UnityEngine): the scene objects and components that the game's scripts and
// the start (example/) call, with Unity's activation, Awake/Start/OnDisable and Instantiate rules.
// No physics, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the object with its children and components into the loaded scene. Fields of a
        /// copied component that pointed into the original point at the copy's own objects.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = original.Copy(null, copies);
            copy.name = original.name + "(Clone)";
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var mapped))
                        {
                            field.SetValue(component, mapped);
                        }
                    }
                }
            }
            foreach (var behaviour in copy.Behaviours().Where(b => b.gameObject.activeInHierarchy))
            {
                behaviour.Awaken();
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// A UI object is made with typeof(RectTransform), which then stands as its transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        /// <summary>
        /// Finds an active object of the loaded scene by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Awake waits until the scene is built or the object becomes active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        /// <summary>
        /// Awakes the behaviours that this makes active; those that it makes inactive get OnDisable
        /// and lose their coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            var wasActive = Behaviours().Where(b => b.gameObject.activeInHierarchy).ToList();
            activeSelf = value;
            foreach (var behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy))
            {
                behaviour.Awaken();
            }
            foreach (var behaviour in wasActive.Where(b => !b.gameObject.activeInHierarchy))
            {
                behaviour.Disable();
            }
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal IEnumerable<MonoBehaviour> Behaviours()
        {
            return components.OfType<MonoBehaviour>().Concat(transform.children.SelectMany(c => c.gameObject.Behaviours()));
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            copies[this] = copy;
            copy.components.Clear();
            foreach (var component in components)
            {
                var copied = component.Copy();
                copies[component] = copy.Attach(copied);
            }
            copy.transform = (Transform)copies[transform];
            copy.transform.children = new List<Transform>();
            copy.transform.parent = parent;
            foreach (var child in transform.children)
            {
                child.gameObject.Copy(copy.transform, copies);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();

        private Transform _parent;

        public Vector3 localPosition;

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return _parent; }
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        /// <summary>
        /// Finds a direct child by name, active or not.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;

        internal bool started;

        /// <summary>
        /// Runs the routine at once to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal void Awaken()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
        }

        internal void Disable()
        {
            if (awoken)
            {
                Send("OnDisable");
                foreach (var coroutine in Host.coroutines.Where(c => c.owner == this))
                {
                    coroutine.done = true;
                }
            }
        }

        internal void Send(string message)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            GetType().GetMethod(message, flags, Type.EmptyTypes)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// A blank placeholder for the game's art.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// The box around its object's position; objects here have no rotation.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.localPosition, size); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;

        public string menuName;
    }
}
