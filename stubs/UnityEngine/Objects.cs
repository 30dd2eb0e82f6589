// Stand-in for Unity's object model: objects, game objects, components, transforms and Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Gone => destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, b) || (a is null || a.Gone) && (b is null || b.Gone);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object u ? this == u : o == null && Gone;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// Passing a component destroys its whole game object, whereas Unity removes only that
        /// component.
        /// </summary>
        public static void Destroy(Object o) => Engine.doomed.Add((GameObject)(o is Component c ? c.gameObject : o));

        public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;

        /// <summary>Copies the object, its children and its components' fields; references inside
        /// the copied hierarchy point at the copies.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Copy(original, map);
            foreach (var pair in map)
            {
                for (Type t = pair.Key.GetType(); pair.Key is Component && pair.Key is not Transform && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Public fields are what the editor serializes; the engine's own parts keep all of theirs.
                        if (f.IsPublic || t.Assembly == typeof(Object).Assembly)
                        {
                            // Private script fields are left at their defaults, even ones Unity
                            // would copy because they are marked SerializeField.
                            f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            copy.transform.SetParent(parent);
            Engine.Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject o, Dictionary<object, object> map)
        {
            // The copy keeps the original's name, whereas Unity appends (Clone) to it.
            var c = new GameObject(o.name) { tag = o.tag, activeSelf = o.activeSelf };
            map[o] = c;
            map[o.transform] = c.transform;
            c.transform.localPosition = o.transform.localPosition;
            c.transform.localScale = o.transform.localScale;
            c.transform.rotation = o.transform.rotation;
            foreach (Component comp in o.components)
            {
                if (comp is not Transform)
                {
                    map[comp] = c.Add(comp.GetType());
                }
            }
            foreach (Transform child in o.transform.children)
            {
                Copy(child.gameObject, map).transform.SetParent(c.transform);
            }
            return c;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Array a)
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++)
                {
                    b.SetValue(Remap(b.GetValue(i), map), i);
                }
                return b;
            }
            return value != null && map.TryGetValue(value, out object copy) ? copy : value;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, prefab;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform)Add(typeof(Transform));
            Engine.objects.Add(this);
        }

        /// <summary>An asset kept out of the scene: no message reaches it and Find does not see it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        internal GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;
        internal bool inScene => !destroyed && !root.prefab;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Awake and OnEnable reach a script only once. Deactivating sends no OnDisable and
            // reactivating sends no second OnEnable, unlike Unity.
            Engine.Wake(this);
        }

        public T GetComponent<T>() => (T)(object)components.Find(c => c is T);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Add(typeof(T));
            Engine.Wake(this);
            return c;
        }

        internal Component Add(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (components.Find(c => r.type.IsInstanceOfType(c)) == null)
                {
                    Add(r.type);
                }
            }
            var comp = (Component)Activator.CreateInstance(type);
            comp.gameObject = this;
            // The name is copied when the component is added, while Unity's component name always
            // follows its object's name.
            comp.name = name;
            components.Add(comp);
            return comp;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.FindAll(o => o.tag == tag && o.inScene && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Gone => gameObject.destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    /// <summary>Position, scale and rotation; position and localPosition agree through the parents'
    /// positions and scales.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        Vector3 lossyScale => _parent == null ? localScale : Mul(_parent.lossyScale, localScale);

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public Vector3 position
        {
            // Parent rotation is ignored, unlike Unity's position.
            get => _parent == null ? localPosition : _parent.position + Mul(_parent.lossyScale, localPosition);
            set
            {
                Vector3 s = _parent == null ? new Vector3(1, 1, 1) : _parent.lossyScale;
                Vector3 d = _parent == null ? value : value - _parent.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        /// <summary>Setting the parent keeps the world position, as in Unity.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position;
                SetParent(value);
                position = p;
            }
        }

        internal void SetParent(Transform value)
        {
            _parent?.children.Remove(this);
            _parent = value;
            value?.children.Add(this);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Matches only direct children by exact name, whereas Unity also accepts paths such as
        /// a/b.
        /// </summary>
        public Transform Find(string childName) => children.Find(c => c.gameObject.name == childName);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}
