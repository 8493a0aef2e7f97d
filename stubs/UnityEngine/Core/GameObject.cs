// Stand-in for the Unity engine: UnityEngine.GameObject, a named node of the scene hierarchy that
// carries a Transform and other components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfFlag = true;
        internal string tagValue = "Untagged";
        /// <summary>The scene this object belongs to when it is a root (membership is decided by the root).</summary>
        internal SceneData ownerScene;
        /// <summary>Creation order: a scene build wakes the objects made since it started.</summary>
        internal long serial;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this, Engine.SceneForNewObjects);
            Attach(new Transform());
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => transformRef;

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformRef; t != null; t = t.parentRef)
                {
                    if (!t.go.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public string tag
        {
            get => tagValue;
            set => tagValue = value;
        }

        public int layer { get; set; }

        /// <summary>The scene of the root object; an invalid Scene for a prefab asset.</summary>
        public Scene scene => Engine.Root(this).ownerScene is SceneData data && !data.isAsset ? new Scene(data.handle) : default;

        public bool CompareTag(string tag) => tagValue == tag;

        /// <summary>Activating calls (Awake if never called, then) OnEnable on the components of the
        /// objects that become active; deactivating calls OnDisable and stops their coroutines.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            bool wasActive = Engine.ActiveWithMessages(this);
            activeSelfFlag = value;
            Engine.ActivationChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the components named by [RequireComponent] first; on an active object of a
        /// loaded scene, Awake and OnEnable run before this returns.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: '" + componentType.Name + "' is not a component type that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transformRef is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return transformRef;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (component is MonoBehaviour behaviour && Engine.ActiveWithMessages(this))
            {
                Engine.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        /// <summary>Depth first over this object and its children; inactive ones only if asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(includeInactive, found);
            return found.Count > 0 ? found[0] : default;
        }

        /// <summary>This object or its nearest parent that carries a T; only active objects count.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                if (t.go.activeInHierarchy && t.go.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(includeInactive, found);
            return found.ToArray();
        }

        internal void CollectInChildren<T>(bool includeInactive, List<T> result)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    result.Add(found);
                }
            }
            foreach (Transform child in transformRef.children)
            {
                if (includeInactive || child.go.activeSelfFlag)
                {
                    child.go.CollectInChildren(includeInactive, result);
                }
            }
        }

        /// <summary>An active object of a loaded scene by name; a name with '/' is a path
        /// "parent/child/grandchild" (a leading '/' means the first part is a root).</summary>
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject candidate in Engine.LiveObjects())
            {
                if (candidate.name != path[0] || !candidate.activeInHierarchy || (fromRoot && candidate.transformRef.parentRef != null))
                {
                    continue;
                }
                GameObject found = candidate.FindPath(path, 1);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private GameObject FindPath(string[] path, int index)
        {
            if (index == path.Length)
            {
                return this;
            }
            foreach (Transform child in transformRef.children)
            {
                if (child.go.name == path[index] && child.go.activeSelfFlag)
                {
                    GameObject found = child.go.FindPath(path, index + 1);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject candidate in Engine.LiveObjects())
            {
                if (candidate.tagValue == tag && candidate.activeInHierarchy)
                {
                    found.Add(candidate);
                }
            }
            return found.ToArray();
        }

        /// <summary>Adds a component object to this GameObject without any message.</summary>
        internal void Attach(Component component)
        {
            component.go = this;
            if (component is Transform t)
            {
                transformRef = t;
                components.Insert(0, t);
            }
            else
            {
                components.Add(component);
            }
            if (component is MonoBehaviour behaviour)
            {
                Engine.RegisterBehaviour(behaviour);
            }
        }

        /// <summary>Swaps the Transform for a RectTransform (Unity does this on AddComponent&lt;RectTransform&gt;).</summary>
        internal void ReplaceTransform(RectTransform replacement)
        {
            Transform old = transformRef;
            replacement.TakePlaceOf(old);
            components.Remove(old);
            old.destroyed = true;
            Attach(replacement);
        }
    }
}
