// Stand-in for what Unity's Object.Instantiate does: copies a hierarchy with every component's field
// values, and points each reference to an object inside the original at its copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            var copy = CloneTree(source, null, map, pairs);
            foreach (var (from, to) in pairs)
            {
                for (var t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    CopyFields(t, from, to, map);
                }
                if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            }
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            // The copy keeps the source's name, unlike Unity's Instantiate, which adds "(Clone)"
            // to the name of the copied root.
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (go.transform is RectTransform rt) rt.sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed).ToList())
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                EngineHost.Added(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in source.transform.children.ToList()) CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static void CopyFields(Type type, object from, object to, Dictionary<Object, Object> map)
        {
            // Copies every instance field not marked NonSerialized, including private fields
            // without SerializeField, and retargets delegates. Unity's Instantiate copies only
            // serialized fields, so the copy's other fields keep the values it was constructed
            // with; here they take the source's values, and types such as dictionaries end up
            // shared by reference.
            foreach (var field in type.GetFields(Fields).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false)))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is Object t && map.TryGetValue(t, out var n) ? Delegate.CreateDelegate(x.GetType(), n, x.Method) : x).ToArray());
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list when list.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace?.StartsWith("System") == true) return value;
            var clone = RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) CopyFields(t, value, clone, map);
            return clone;
        }
    }
}
