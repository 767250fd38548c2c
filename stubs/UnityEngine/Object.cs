// A plain stand-in for the Unity engine: objects, components and the behaviours' messages.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// A plain copy of the object and its children under the parent.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.Copy();
            copy.transform.SetParent(parent);
            return copy;
        }

        /// <summary>
        /// The components of type T on active objects, in the order the objects were made.
        /// </summary>
        public static T[] FindObjectsOfType<T>()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Outside the scene builder, OnDisable and OnEnable go at once to the behaviours whose
        /// activeInHierarchy changes (OnDisable only after an OnEnable).
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (Engine.building || was == activeInHierarchy) {
                return;
            }
            // A collider that goes inactive leaves its contacts, so it can be entered again.
            Engine.touching.RemoveWhere(t => !t.Item1.gameObject.activeInHierarchy || !t.Item2.gameObject.activeInHierarchy);
            foreach (MonoBehaviour behaviour in Tree(true).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()) {
                if (value) {
                    behaviour.enabledSent = true;
                    behaviour.Call("OnEnable");
                }
                else if (behaviour.enabledSent) {
                    behaviour.enabledSent = false;
                    behaviour.Call("OnDisable");
                }
            }
        }

        /// <summary>
        /// Calls the method of that name on every behaviour of the object, as Unity's messages do.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                behaviour.Call(methodName, value);
            }
        }

        /// <summary>
        /// This object and its children, depth first; with activeOnly, only children whose own
        /// flag is set.
        /// </summary>
        internal List<GameObject> Tree(bool activeOnly)
        {
            List<GameObject> tree = new List<GameObject> { this };
            foreach (Transform child in transform) {
                if (!activeOnly || child.gameObject.active) {
                    tree.AddRange(child.gameObject.Tree(activeOnly));
                }
            }
            return tree;
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            foreach (Component component in components.Skip(1)) {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform) {
                child.gameObject.Copy().transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// On this object and its active children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            if (!gameObject.activeInHierarchy) {
                return default;
            }
            return gameObject.Tree(true).SelectMany(o => o.components.OfType<T>()).FirstOrDefault();
        }

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool enabledSent;
        internal bool started;
        private List<IEnumerator> routines = new List<IEnumerator>();

        /// <summary>
        /// Runs the routine at once up to its first yield; the engine resumes it once a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            routines.Add(routine);
            if (!routine.MoveNext()) {
                routines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            routines.Clear();
        }

        internal void ResumeCoroutines()
        {
            foreach (IEnumerator routine in routines.ToList()) {
                if (routines.Contains(routine) && !routine.MoveNext()) {
                    routines.Remove(routine);
                }
            }
        }

        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) {
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }

        internal override Component Clone()
        {
            MonoBehaviour clone = (MonoBehaviour)base.Clone();
            clone.enabledSent = clone.started = false;
            clone.routines = new List<IEnumerator>();
            return clone;
        }
    }
}
