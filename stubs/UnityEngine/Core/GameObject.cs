// Stand-in for the Unity engine: UnityEngine.GameObject, a named node of the scene hierarchy that
// carries a Transform and other components.
using System;
using System.Collections.Generic;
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
            Engine.Register(this, Engine.ActiveScene);
            Attach(new Transform());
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

        public bool CompareTag(string tag) => tagValue == tag;

        /// <summary>The object's layer (0..31), which raycast layer masks test.</summary>
        public int layer { get; set; }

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
