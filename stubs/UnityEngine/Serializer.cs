// Stand-in for Unity's serializer rules: which fields it keeps, the empty values it leaves in a scene, and copies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly stubs = typeof(Serializer).Assembly;

        static bool IsSystem(Type t) { return t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System") || t.Assembly.GetName().Name.StartsWith("Newtonsoft"); }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !IsSystem(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (cache)
            {
                if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                        if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                            && !(f.FieldType.IsGenericType && !IsList(f.FieldType)) && !f.FieldType.IsInterface)
                            list.Add(f);
                return cache[type] = list.ToArray();
            }
        }

        internal static void FillEmpty(object obj) { FillEmpty(obj, 0); }
        static void FillEmpty(object obj, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) v = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (IsSerializableClass(v.GetType())) FillEmpty(v, depth + 1);
            }
        }

        // Copies a component's state onto its clone: Unity's serialized fields for the game's own types, every field for stand-in types.
        internal static void CopyFields(object from, object to, Func<Object, Object> map)
        {
            foreach (FieldInfo f in FieldsToCopy(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static IEnumerable<FieldInfo> FieldsToCopy(Type type)
        {
            if (type.Assembly != stubs) return SerializedFields(type);
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                list.AddRange(t.GetFields(Fields).Where(f => !f.IsLiteral && !f.IsNotSerialized));
            return list;
        }

        static object CopyValue(object v, Func<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Object o) return map(o);
            if (depth > 7) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t) || v is IDictionary || t.Assembly == stubs || IsSerializableClass(t))
            {
                if (v is IList list)
                {
                    var copy = (IList)Activator.CreateInstance(t);
                    foreach (object e in list) copy.Add(CopyValue(e, map, depth + 1));
                    return copy;
                }
                if (v is IDictionary dict)
                {
                    var copy = (IDictionary)Activator.CreateInstance(t);
                    foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, depth + 1);
                    return copy;
                }
                if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return v;
                object clone = Activator.CreateInstance(t, true);
                CopyFields(v, clone, map);
                return clone;
            }
            return v;
        }
    }
}
