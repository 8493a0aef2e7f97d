// Stand-in for the Unity engine: UnityEngine.Object, the base of everything the engine owns.
// As in Unity, a destroyed object compares equal to null and converts to false.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceId;

        internal int instanceId = ++lastInstanceId;
        internal bool destroyed;
        private string objectName = "";

        public int GetInstanceID() => instanceId;

        /// <summary>A component shares the name of its GameObject.</summary>
        public string name
        {
            get => this is Component c && c.go != null ? c.go.name : objectName;
            set
            {
                if (this is Component c && c.go != null)
                {
                    c.go.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => exists != null;

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode() => instanceId;

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Destroys the object at the end of the frame in which <paramref name="t"/> seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || !Engine.MayDestroy(obj, false))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj is null || !Engine.MayDestroy(obj, allowDestroyingAssets))
            {
                return;
            }
            Engine.DestroyNow(obj);
        }

        /// <summary>Keeps the root of the target's hierarchy alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object
            => Cloner.Instantiate(original, null, false, default, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => Cloner.Instantiate(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Cloner.Instantiate(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Cloner.Instantiate(original, parent, true, position, rotation);

        /// <summary>The first component of type T on an active object of a loaded scene (creation order).</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in Engine.FindLive<T>())
            {
                return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
            => new System.Collections.Generic.List<T>(Engine.FindLive<T>()).ToArray();

        /// <summary>For an object made without running its constructor (a clone of an asset type that has none).</summary>
        internal void InitIdentity()
        {
            instanceId = ++lastInstanceId;
            objectName = "";
        }
    }
}
