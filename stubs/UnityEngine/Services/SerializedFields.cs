// Stand-in for the Unity engine: Unity's serialization field rules, shared by JsonUtility,
// Instantiate's field copy and Host.Fill. A field is serialized when it is an instance field, not
// readonly, not [NonSerialized], and either public or marked [SerializeField]; base class
// fields come first. Its type must be serializable too (see IsSerializableType).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> cache = new ConcurrentDictionary<Type, FieldInfo[]>();

        /// <summary>The fields of type Unity serializes, base classes first.</summary>
        public static FieldInfo[] Of(Type type) => cache.GetOrAdd(type, Collect);

        private static FieldInfo[] Collect(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f))
                    {
                        fields.Add(f);
                    }
                }
            }
            return fields.ToArray();
        }

        /// <summary>Whether Unity serializes this instance field (see the rule above).</summary>
        public static bool IsSerialized(FieldInfo f)
            => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);

        /// <summary>
        /// Primitive numbers, bool, char, string, enums, UnityEngine.Object references, [Serializable]
        /// classes and structs outside the .NET library, and one-level arrays / List&lt;T&gt; of those.
        /// Dictionaries and other collections are not serialized.
        /// </summary>
        public static bool IsSerializableType(Type t)
        {
            Type element = ElementType(t);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializableType(element);
            }
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum)
            {
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || t.IsPointer
                || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>
        /// What deserialization leaves in the serialized fields of a scene or prefab object: a null
        /// string becomes "", a null array or list an empty one, a null [Serializable] class a new
        /// instance; nested serialized objects get the same (Unity stops at a depth of 10).
        /// </summary>
        public static void FillNulls(object obj, int depth = 0)
        {
            if (obj == null || depth > 10)
            {
                return;
            }
            foreach (FieldInfo f in Of(obj.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType) || f.DeclaringType.Assembly == typeof(Object).Assembly)
                {
                    continue;
                }
                object value = f.GetValue(obj);
                if (value == null)
                {
                    value = NewEmpty(f.FieldType);
                    f.SetValue(obj, value);
                }
                if (value is System.Collections.IList items && !(value is string))
                {
                    foreach (object item in items)
                    {
                        if (item != null && !(item is Object) && !item.GetType().IsPrimitive && !(item is string))
                        {
                            FillNulls(item, depth + 1);
                        }
                    }
                }
                else if (value != null && !(value is string) && !f.FieldType.IsPrimitive && !f.FieldType.IsEnum)
                {
                    FillNulls(value, depth + 1);
                }
            }
        }

        /// <summary>The empty value of a null serialized field: "", an empty array or list, or a new
        /// instance of a class with a parameterless constructor (else null).</summary>
        public static object NewEmpty(Type t)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(t);
            }
            return t.IsClass && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : null;
        }

        /// <summary>A new object through its parameterless constructor (field initializers run), or a
        /// blank one if the type has none.</summary>
        public static object NewInstance(Type type)
            => type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);

        /// <summary>Element type of T[] or List&lt;T&gt;; null for anything else.</summary>
        public static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : typeof(void);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }
    }
}
