// Stand-in for Unity's Instantiate: a deep copy of a hierarchy with its components' serialized fields.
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
        sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        public static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // MemberwiseClone is shallow: lists and other objects this one refers to stay
                // shared with the original, while Unity's Instantiate copies the serialized data.
                var copy = (Object)Memberwise(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(new RefComparer());
            EngineHost.deferDepth++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform && !(c is RectTransform))) CopyFields(c, (Component)pair.Value, map);
                clone.transform.CopyFrom(source.transform);
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, worldStays);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally { EngineHost.deferDepth--; }
            EngineHost.Sync(clone.transform.root.gameObject);
            return original is Component oc ? (Object)map[oc] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                if (c is Transform)
                {
                    if (c is RectTransform) go.AddComponent<RectTransform>();
                    go.transform.CopyFrom((Transform)c);
                    map[c] = go.transform;
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentRef = go.transform;
                go.transform.children.Add(childCopy.transform);
                childCopy.transform.CopyFrom(child);
            }
            return go;
        }

        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly && !IsEngine(f.DeclaringType)) continue;
                if (f.DeclaringType == typeof(Transform) && (f.Name == "parentRef" || f.Name == "children")) continue;
                bool serialized = IsEngine(f.DeclaringType) || f.DeclaringType == typeof(Behaviour)
                    || (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), false);
                if (serialized) f.SetValue(dst, Remap(f.GetValue(src), map));
            }
        }

        static object Memberwise(object o)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            // A serializable object reached twice maps to one shared copy here; Unity's serializer
            // without SerializeReference gives each field its own copy.
            if (map.TryGetValue(v, out object known)) return known;
            if (v is Object || v is Delegate) return v;
            Type t = v.GetType();
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Unity does not serialize dictionaries, so its clone keeps the field's initial value;
            // here the entries are copied.
            if (t.IsGenericType && v is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (DictionaryEntry e in dict) copy[Remap(e.Key, map)] = Remap(e.Value, map);
                return copy;
            }
            if (t.IsClass && (IsEngine(t) || t.IsSerializable) && !(v is Type))
            {
                object copy = Memberwise(v);
                map[v] = copy;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(copy, Remap(f.GetValue(v), map));
                return copy;
            }
            // A non-serializable class instance comes back unchanged, so the clone shares it;
            // Unity would leave that field at its initial value.
            return v;
        }
    }
}
