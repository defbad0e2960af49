// Stand-in for UnityEngine.Object and UnityEngine.GameObject: names, Unity's null check for destroyed
// objects, Instantiate (a real copy of a hierarchy), deferred Destroy, activation and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Instantiate(original, parent, true, position, rotation);

        static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            using (EngineHost.DeferWaking())
            {
                copy = Cloner.Clone(source, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (placed)
                {
                    copy.transform.position = position;
                    copy.transform.rotation = rotation;
                }
            }
            EngineHost.Wake(copy);
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0f) => EngineHost.QueueDestroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            EngineHost.KeepOnLoad(go.transform.root.gameObject);
        }

        /// <summary>Components of type T on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineHost.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        /// <summary>Passing typeof(RectTransform) gives the object a RectTransform, as in Unity.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.Attach(this);
            this.components.Add(transform);
            EngineHost.Register(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) EngineHost.ActivationChanged(this, !was);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type a RequireComponent names is added here; Unity's
                // RequireComponent can name up to three types and adds each one that is missing.
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            components.Add(component);
            EngineHost.Added(component);
            return component;
        }

        internal Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !(c as Object).destroyed);
        public T[] GetComponents<T>() => components.OfType<T>().Where(c => !(c as Object).destroyed).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Calls the method of that name on every component of this object that has one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed) received |= EngineHost.Call(mb, methodName, value, value != null);
            }
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => EngineHost.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }
}
