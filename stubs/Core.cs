// Stand-in for Unity (UnityEngine): the object world — Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour with its coroutines, and the attributes the scripts put on fields.
// Plain and small: it holds objects and components, and the frame loop in StandIn.Engine runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None }

    public class Object
    {
        internal bool destroyed;
        internal bool keptOnLoad;

        public virtual string name { get; set; }

        internal static bool IsNull(Object o) => o is null || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) && IsNull(b) || ReferenceEquals(a, b) && !IsNull(a);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Copy(original, transform =>
            {
                transform.position = position;
                transform.rotation = rotation;
            });

        /// <summary>Copies the object and its children, places the copy, then wakes it.</summary>
        private static T Copy<T>(T original, Action<Transform> place) where T : Object
        {
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = root.Clone(null);
            place?.Invoke(copy.transform);
            // The copy is always made active here, while Unity's Instantiate keeps the original's
            // active state, so cloning an inactive prefab gives an inactive object there but an
            // active one in this stub.
            copy.SetActive(true);
            copy.WakeAll();
            if (original is GameObject)
            {
                return (T)(Object)copy;
            }
            return (T)(Object)copy.components[root.components.IndexOf((Component)(Object)original)];
        }

        public static void Destroy(Object obj, float t = 0)
        {
            StandIn.Engine.pendingDestroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            target.keptOnLoad = true;
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            var live = GameObject.world.Where(g => g.activeInHierarchy).ToList();
            return live.OfType<T>().Concat(live.SelectMany(g => g.components).OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> world = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            world.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public SceneManagement.Scene scene => keptOnLoad ? new SceneManagement.Scene("DontDestroyOnLoad") : SceneManagement.SceneManager.GetActiveScene();

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity calls Awake at once when SetActive(true) first
            // activates an object, but in this stub Awake waits for the next Engine.Frame, and no
            // OnEnable or OnDisable is ever sent.
            activeSelf = value;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake inside AddComponent when the object is active; this stub defers it
            // to the Wake pass of the next frame or to Instantiate.
            var component = new T();
            component.gameObject = this;
            component.FillSerializedFields();
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found is not null)
                {
                    return found;
                }
            }
            return default;
        }

        public static GameObject Find(string name) => world.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => world.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(parent is null ? name + "(Clone)" : name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            foreach (var component in components.Skip(1))
            {
                copy.components.Add(component.CopyOnto(copy));
            }
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }

        internal void WakeAll()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>())
            {
                behaviour.Wake();
            }
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.WakeAll();
            }
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(c => c.gameObject.MarkDestroyed());
            world.Remove(this);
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

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal virtual Component CopyOnto(GameObject target)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = target;
            return copy;
        }

        /// <summary>
        /// As Unity's deserializer does: a null serialized field of a plain serializable type gets an
        /// empty instance.
        /// </summary>
        internal void FillSerializedFields()
        {
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    var serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    var fieldType = field.FieldType;
                    if (!serialized || field.GetValue(this) is not null || typeof(Object).IsAssignableFrom(fieldType))
                    {
                        continue;
                    }
                    if (fieldType == typeof(string))
                    {
                        field.SetValue(this, "");
                    }
                    else if (fieldType.IsArray)
                    {
                        field.SetValue(this, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if (fieldType.IsClass && !fieldType.IsAbstract && fieldType.GetConstructor(Type.EmptyTypes) is not null)
                    {
                        field.SetValue(this, Activator.CreateInstance(fieldType));
                    }
                }
            }
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Only the parent's position is added; Unity also applies the parent's rotation and
            // scale, so world positions differ from Unity under a rotated or scaled parent.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Vector3 forward
        {
            set => rotation = Quaternion.FromToRotation(new Vector3(0, 0, 1), value);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so setting it sends no OnEnable or OnDisable, unlike Unity's
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool woken;
        internal bool started;
        internal List<IEnumerator> coroutines = new List<IEnumerator>();

        public void StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive GameObject and logs an error; this
            // stub has no such check and runs the first step anyway.
            if (routine.MoveNext())
            {
                coroutines.Add(routine);
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            coroutines.Remove(routine);
        }

        internal override Component CopyOnto(GameObject target)
        {
            var copy = (MonoBehaviour)base.CopyOnto(target);
            copy.woken = copy.started = false;
            copy.coroutines = new List<IEnumerator>();
            return copy;
        }

        internal void Wake()
        {
            if (!woken && gameObject.activeInHierarchy)
            {
                woken = true;
                StandIn.Engine.Send(this, "Awake");
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }
}
