// Instantiate: copies a whole hierarchy with its components and their serialized fields (public
// or [SerializeField]), pointing references inside the copied hierarchy at the copies, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public static Object Instantiate(Object original) => Instantiate(original, null, null);

        public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An object that is neither a GameObject nor a Component, such as a ScriptableObject,
            // comes back as the same object here, whereas Unity's Instantiate returns a new copy
            // of it.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            Engine.s_Suspend++;
            try
            {
                clone = CopyTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                clone.transform.localPosition = position ?? source.transform.position;
                clone.transform.localRotation = rotation ?? source.transform.rotation;
                clone.transform.localScale = source.transform.localScale;
            }
            finally { Engine.s_Suspend--; }
            Engine.ActivateTree(clone);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            CopyFields(source.transform, go.transform, map);
            foreach (var c in source.m_Components)
                if (!(c is Transform) && !c.m_Destroyed) map[c] = Engine.CreateComponent(go, c.GetType());
            foreach (var child in source.transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                var copy = CopyTree(child.m_GameObject, map);
                copy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(copy.transform);
            }
            return go;
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // UnityEvent fields are skipped, so the copy's event is left as the new
                    // component has it, while Unity copies an event's persistent listeners with
                    // the rest of the serialized data; delegates, which Unity never serializes,
                    // are skipped in both.
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    bool engineType = t.Assembly == typeof(Object).Assembly;
                    if (engineType || ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && IsSerializable(f.FieldType)))
                        list.Add(f);
                }
            return s_Fields[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsInterface || t.IsAbstract) return false;
            return t.Namespace == "UnityEngine" || t.IsSerializable;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Namespace == "UnityEngine")) return value;
            if (value is Array array)
            {
                var result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var result = (IList)Activator.CreateInstance(t);
                foreach (var item in list) result.Add(CopyValue(item, map));
                return result;
            }
            if (!t.IsSerializable) return value;
            object clone = t.IsValueType ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType && t.GetConstructor(Type.EmptyTypes) != null) clone = Activator.CreateInstance(t);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
