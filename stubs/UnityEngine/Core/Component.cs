// Stand-in for the Unity engine: UnityEngine.Component, a part attached to a GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        /// <summary>The GameObject's Transform; a Transform made with <c>new</c> (no GameObject) is its own.</summary>
        public Transform transform => go != null ? go.transform : this as Transform;

        public GameObject gameObject => go;

        public string tag
        {
            get => go?.tag;
            set => go.tag = value;
        }

        public bool CompareTag(string tag) => go != null && go.CompareTag(tag);

        public T GetComponent<T>() => go != null ? go.GetComponent<T>() : default;

        public T GetComponentInChildren<T>() => go != null ? go.GetComponentInChildren<T>() : default;

        public T GetComponentInChildren<T>(bool includeInactive) => go != null ? go.GetComponentInChildren<T>(includeInactive) : default;

        public T GetComponentInParent<T>() => go != null ? go.GetComponentInParent<T>() : default;

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => go != null ? go.GetComponentsInChildren<T>(includeInactive) : new T[0];

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        /// <summary>Clears <paramref name="result"/> and fills it, as Unity does.</summary>
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            if (go != null)
            {
                go.CollectInChildren(includeInactive, result);
            }
        }
    }
}
