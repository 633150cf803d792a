// Stand-in for the Unity engine: Instantiate's copy of a whole hierarchy, serialized fields only, with references into it remapped; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly HashSet<string> s_Skip = new HashSet<string> { "m_Id", "m_Destroyed", "m_GameObject", "m_Awake", "m_Live", "m_Started" };

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).gameObject;
            if (src == null) return original.ShallowCopy();
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.BeginDefer();
            try
            {
                GameObject root = CloneHierarchy(src, null, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
                root.name = src.name + "(Clone)";
                root.transform.m_LocalPosition = position.HasValue ? position.Value : src.transform.position;
                root.transform.m_LocalRotation = rotation.HasValue ? rotation.Value : src.transform.rotation;
            }
            finally
            {
                Engine.EndDefer();
            }
            return (Object)map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name);
            go.m_Active = src.m_Active;
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            Transform t = go.transform, st = src.transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                Engine.Register(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.Children()) CloneHierarchy(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == s_Engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !engine) continue;
                    // For script types, only public fields of serializable types are copied. A
                    // private field marked SerializeField, which Unity's Instantiate copies, keeps
                    // the value its constructor gave it in the clone.
                    if (engine ? s_Skip.Contains(f.Name) : !(f.IsPublic && IsSerializable(f.FieldType))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth, engine));
                }
            }
        }

        /// <summary>As Unity's serializer does, a serialized field is never null: "", an empty array or list, a new object.</summary>
        internal static void FillDefaults(object o, int depth)
        {
            for (Type t = o.GetType(); t != null && t.Assembly != s_Engine && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(o) != null || !IsSerializable(f.FieldType)) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsValueType && depth < 7)
                    {
                        object child = New(ft);
                        FillDefaults(child, depth + 1);
                        f.SetValue(o, child);
                    }
                }
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            return IsElement(t);
        }

        static bool IsElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Assembly == s_Engine) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !t.IsArray
                && t.Assembly != typeof(object).Assembly && t.Assembly != s_Engine;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool engine)
        {
            if (v == null) return null;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array)
            {
                Array a = (Array)v;
                Array b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth, engine), i);
                return b;
            }
            if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList b = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) b.Add(CopyValue(x, map, depth, engine));
                return b;
            }
            if (engine || depth >= 7) return v;
            object copy = New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
