// Plain stand-in for the engine: objects, components and the transform hierarchy, written from
// what the game's scripts and Host/ call. Nothing here is the engine's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        private static readonly List<Object> toDestroy = new List<Object>();

        public string name { get; set; }

        // A component goes with its game object.
        internal virtual bool Destroyed { get { return destroyed; } }

        // A destroyed object compares equal to null, as the game's "instance == null" checks expect.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.Destroyed;
            bool bNull = (object)b == null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Marked now, removed at the end of the frame.
        public static void Destroy(Object obj) { toDestroy.Add(obj); }

        internal static void DestroyPending()
        {
            // Only game objects are removed here: a component passed to Destroy is collected, then
            // dropped when the list is cleared. Unity removes that component from its object.
            foreach (GameObject g in toDestroy.OfType<GameObject>())
                g.Remove();
            toDestroy.Clear();
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>The components of type T on active objects, in the order the objects were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        /// <summary>
        /// Clones a game object with its children and components. As the engine does, serialized
        /// fields (public or [SerializeField]: values, strings, objects, arrays) are copied, and a
        /// reference to a part of the original points at the same part of the clone.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<object, object>();
            // In this stub the cast throws for anything but a GameObject. Unity also clones a
            // component's whole object and returns the copied component.
            GameObject clone = CloneTree((GameObject)original, null, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Type ft = f.FieldType;
                        bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                        if (!serialized || !(ft.IsValueType || ft == typeof(string) || ft.IsArray || typeof(Object).IsAssignableFrom(ft)))
                            continue;
                        object value = f.GetValue(pair.Key);
                        object mapped;
                        f.SetValue(pair.Value, value != null && map.TryGetValue(value, out mapped) ? mapped : value);
                    }
                }
            }
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            clone.SetActive(original.activeSelf);
            clone.transform.parent = parent;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
                map[c] = clone.AddComponent(c.GetType());
            foreach (Transform child in original.transform)
                CloneTree(child.gameObject, clone.transform, map);
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) { }

        // Assets (Resources.Load) are made outside the scene.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene) scene.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { active = value; }

        public static GameObject Find(string name)
        {
            // This stub matches only the exact name. Unity reads a name containing / as a path
            // through the hierarchy.
            return scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        internal IEnumerable<T> GetComponentsInChildren<T>()
        {
            return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>()));
        }

        /// <summary>Calls the named method on every script of this object, as the engine does.</summary>
        public void SendMessage(string method)
        {
            foreach (Behaviour b in GetComponents<Behaviour>())
                EngineLoop.Send(b, method);
        }

        internal void Remove()
        {
            destroyed = true;
            scene.Remove(this);
            transform.parent = null;
            foreach (Transform child in transform)
                child.gameObject.Remove();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool Destroyed { get { return (object)gameObject != null && gameObject.destroyed; } }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        internal bool started;
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the local pose.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            // Unity's parent setter instead keeps the world position and rotation and recomputes
            // the local ones.
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        private Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 s = parent.lossyScale;
                Vector3 p = Quaternion.Inverse(parent.rotation) * (value - parent.position);
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        /// <summary>Finds a direct child by name, active or not.</summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }

        public void Translate(Vector3 translation) { position += rotation * translation; }

        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }
}
