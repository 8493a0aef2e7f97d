// Stand-in for the Unity engine, internal: Object.Instantiate. A GameObject (or a component's
// GameObject) is cloned with its whole hierarchy: names, active flags, tags, local
// transforms and components. Component fields are copied as Unity's serialization would: for the
// game's classes the public and [SerializeField] fields of serializable types (lists, arrays and
// [Serializable] objects copied, not shared); for the stand-in's own engine classes every field
// (their state stands for Unity's native data). A reference to an Object inside the cloned
// hierarchy is re-pointed to its clone, also inside arrays, lists and delegates; other Objects are
// shared. Another Object (material, ScriptableObject, ...) is cloned alone the same way.
// Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        /// <summary>
        /// Values nested deeper than this are shared with the original rather than copied. Unity's
        /// serializer carries nothing beyond its depth limit of 10 into the clone.
        /// </summary>
        private const int MaxDepth = 10;
        private const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Assembly StandIn = typeof(Object).Assembly;
        private static readonly Dictionary<Type, bool> plainStructs = new Dictionary<Type, bool>();

        internal static T Instantiate<T>(T original, Transform parent, bool placeInWorld, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original is null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.go;
            if (sourceRoot == null)
            {
                return (T)CloneAsset(original, map);
            }
            var pairs = new List<(Component source, Component copy)>();
            GameObject root = CloneTree(sourceRoot, null, map, pairs);
            root.name = sourceRoot.name + "(Clone)";
            foreach (var (source, copy) in pairs)
            {
                CopyFields(source, copy, map);
                if (copy.GetType().Assembly != StandIn)
                {
                    SerializedFields.FillNulls(copy);
                }
                if (source is Behaviour b)
                {
                    ((Behaviour)copy).enabledSelf = b.enabledSelf;
                }
            }
            Transform t = root.transform;
            if (parent != null)
            {
                t.Link(parent);
            }
            else if (!placeInWorld)
            {
                // Without a parent the clone keeps the original's place in the world.
                Transform s = sourceRoot.transform;
                t.localScaleValue = s.lossyScale;
                t.position = s.position;
                t.rotation = s.rotation;
            }
            if (placeInWorld)
            {
                t.position = position;
                t.rotation = rotation;
            }
            if (Engine.ActiveWithMessages(root))
            {
                Engine.Awaken(root);
            }
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name);
            if (source.transform is RectTransform)
            {
                go.ReplaceTransform(new RectTransform());
            }
            go.activeSelfFlag = source.activeSelfFlag;
            go.tagValue = source.tagValue;
            go.layer = source.layer;
            go.transform.CopyLocal(source.transform);
            if (parent != null)
            {
                go.transform.Link(parent);
            }
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.go, go.transform, map, pairs);
            }
            return go;
        }

        private static Object CloneAsset(Object original, Dictionary<Object, Object> map)
        {
            var copy = (Object)SerializedFields.NewInstance(original.GetType());
            if (copy.instanceId == 0)
            {
                copy.InitIdentity();
            }
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject)
            {
                Messages.Send(copy, "Awake");
                Messages.Send(copy, "OnEnable");
            }
            return copy;
        }

        /// <summary>Copies the fields declared below the stand-in's core base classes.</summary>
        private static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); !Messages.IsCoreType(t) && t != typeof(Transform) && t != typeof(RectTransform); t = t.BaseType)
            {
                bool engine = t.Assembly == StandIn;
                foreach (FieldInfo f in t.GetFields(DeclaredFields))
                {
                    if (engine || SerializedFields.IsSerialized(f))
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(source), map, engine, 0));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool engine, int depth)
        {
            if (value == null || value is string)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object clone) ? clone : o;
            }
            if (value is Delegate d)
            {
                return Repoint(d, map);
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || IsPlainStruct(type) || depth > MaxDepth)
            {
                return value;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, engine, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)value;
                var copy = (IList)Activator.CreateInstance(type, list.Count);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, engine, depth + 1));
                }
                return copy;
            }
            if (engine && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dictionary = (IDictionary)value;
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy[CopyValue(entry.Key, map, engine, depth + 1)] = CopyValue(entry.Value, map, engine, depth + 1);
                }
                return copy;
            }
            bool ownType = type.Assembly == StandIn;
            if (!ownType && !type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly)
            {
                return value;
            }
            // A [Serializable] game object, or a data object of the stand-in, copied field by field.
            object result = type.IsValueType ? value : SerializedFields.NewInstance(type);
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                bool allFields = engine || ownType || t.Assembly == StandIn;
                foreach (FieldInfo f in t.GetFields(DeclaredFields))
                {
                    if (allFields || SerializedFields.IsSerialized(f))
                    {
                        f.SetValue(result, CopyValue(f.GetValue(value), map, allFields, depth + 1));
                    }
                }
            }
            return result;
        }

        /// <summary>A delegate that calls an Object inside the clone calls the clone's counterpart.</summary>
        private static Delegate Repoint(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate[] calls = d.GetInvocationList();
            bool changed = false;
            for (int i = 0; i < calls.Length; i++)
            {
                if (calls[i].Target is Object target && map.TryGetValue(target, out Object clone))
                {
                    calls[i] = Delegate.CreateDelegate(calls[i].GetType(), clone, calls[i].Method);
                    changed = true;
                }
            }
            return changed ? Delegate.Combine(calls) : d;
        }

        /// <summary>A struct with nothing but numbers, enums and such structs inside: copied as it is.</summary>
        private static bool IsPlainStruct(Type type)
        {
            if (!type.IsValueType)
            {
                return false;
            }
            if (plainStructs.TryGetValue(type, out bool plain))
            {
                return plain;
            }
            plainStructs[type] = true;
            plain = true;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && IsPlainStruct(ft))))
                {
                    plain = false;
                    break;
                }
            }
            plainStructs[type] = plain;
            return plain;
        }
    }
}
