// Stand-in host API: NOT part of Unity. What the Unity player does around the game's scripts,
// for the start program (player/) and the tests: scene builders in place of scene files, prefab
// registration, frame stepping, physics contacts, application events, input (a finger drag too) and
// animation events.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Unscaled length of one frame, in seconds.</summary>
        private const float FrameTime = 1f / 60f;

        /// <summary>Registers the builder of a scene: it creates the scene's objects in place of the scene file.</summary>
        public static void RegisterScene(string name, int buildIndex, Action build) => Engine.Define(name, buildIndex, build);

        /// <summary>Makes <paramref name="prefab"/> what Resources.Load finds at <paramref name="resourcesPath"/>
        /// (path under a Resources folder, '/' separated, no extension).</summary>
        public static void RegisterPrefab(string resourcesPath, GameObject prefab) => prefabs[resourcesPath] = prefab;

        internal static GameObject FindPrefab(string path) => prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;

        /// <summary>A GameObject that is an asset, outside every scene: it and everything parented
        /// under it get no messages, are not found by FindObjectOfType(s) and survive scene loads.
        /// Parent a new child first, then add its components.</summary>
        public static GameObject NewPrefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.ownerScene = Engine.AssetScene;
            return prefab;
        }

        /// <summary>Loads the scene with build index 0 now.</summary>
        public static void LoadFirstScene()
        {
            SceneDefinition first = Engine.FindDefinition(0);
            if (Engine.Defined(first, "#0"))
            {
                Engine.Load(first);
            }
        }

        /// <summary>Runs one frame of FrameTime.</summary>
        public static void Step() => Engine.Step(FrameTime);

        /// <summary>One frame of the given length.</summary>
        public static void Step(float dt) => Engine.Step(dt);

        /// <summary>Runs frames of FrameTime until <paramref name="seconds"/> of unscaled time have passed.</summary>
        public static void Run(float seconds)
        {
            for (float elapsed = 0f; elapsed < seconds - FrameTime * 0.001f; elapsed += FrameTime)
            {
                Step();
            }
        }

        /// <summary>Runs frames until <paramref name="condition"/> holds (checked before each frame);
        /// false if it still does not after <paramref name="maxSeconds"/> of unscaled time.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float elapsed = 0f; ; elapsed += FrameTime)
            {
                if (condition())
                {
                    return true;
                }
                if (elapsed >= maxSeconds)
                {
                    return false;
                }
                Step();
            }
        }

        /// <summary>Two colliders start touching, as physics would report it: if either is a trigger,
        /// OnTriggerEnter2D(the other collider) on both sides, else OnCollisionEnter2D(Collision2D) on
        /// both sides. A side is the collider's GameObject and, if different, its Rigidbody2D's.
        /// Nothing happens if a collider is disabled or its object inactive.</summary>
        public static void Contact(Collider2D a, Collider2D b)
        {
            if (!CanTouch(a) || !CanTouch(b))
            {
                return;
            }
            if (a.isTrigger || b.isTrigger)
            {
                SendToSide(a, "OnTriggerEnter2D", b);
                SendToSide(b, "OnTriggerEnter2D", a);
            }
            else
            {
                SendToSide(a, "OnCollisionEnter2D", new Collision2D(b, a));
                SendToSide(b, "OnCollisionEnter2D", new Collision2D(a, b));
            }
        }

        private static bool CanTouch(Collider2D c) => c != null && c.enabled && Engine.ActiveWithMessages(c.gameObject);

        private static void SendToSide(Collider2D self, string message, object argument)
        {
            SendToObject(self.gameObject, message, argument);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                SendToObject(body.gameObject, message, argument);
            }
        }

        /// <summary>Collision and trigger messages reach disabled MonoBehaviours too, as in Unity.</summary>
        private static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour behaviour && behaviour.awoken && !behaviour.destroyed && go.activeInHierarchy)
                {
                    Messages.Send(behaviour, message, argument);
                }
            }
        }

        /// <summary>OnApplicationPause(paused) on every awake MonoBehaviour of an active live object.</summary>
        public static void ApplicationPause(bool paused) => Engine.Broadcast("OnApplicationPause", paused);

        /// <summary>OnApplicationQuit on every awake MonoBehaviour of an active live object, then saves PlayerPrefs.</summary>
        public static void ApplicationQuit()
        {
            Engine.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        // ---- input (read by UnityEngine.Input from the next frame on) ----

        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;

        /// <summary>Holds (true) or releases (false) a mouse button; GetMouseButtonDown / Up are true
        /// during the next frame only.</summary>
        public static void SetMouseButton(int button, bool down) => Input.SetMouseButton(button, down);

        /// <summary>GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>Puts the finger on the screen at position (down true; again while down, moves it) or
        /// lifts it (false): from the next frame on, touchCount and GetTouch(0) report it until the
        /// frame after the lift.</summary>
        public static void SetTouch(Vector2 position, bool down) => Input.SetTouch(position, down);

        /// <summary>A finger drag over the object, as the EventSystem delivers it: the finger goes down at
        /// from (a frame), moves to to (a frame) and lifts (a frame). It goes to the first of over and its
        /// parents with an enabled IDragHandler (a ScrollRect): with the move, OnBeginDrag and OnDrag (delta
        /// to - from) to that object's enabled handlers, with the lift OnEndDrag.</summary>
        public static void Drag(GameObject over, Vector2 from, Vector2 to)
        {
            GameObject target = over;
            while (target != null && !Handles<IDragHandler>(target, null))
            {
                target = target.transform.parent != null ? target.transform.parent.gameObject : null;
            }
            var eventData = new PointerEventData(EventSystem.current) { position = to, delta = to - from, pointerDrag = target };
            SetTouch(from, true);
            Step();
            SetTouch(to, true);
            Handles<IBeginDragHandler>(target, handler => handler.OnBeginDrag(eventData));
            Handles<IDragHandler>(target, handler => handler.OnDrag(eventData));
            Step();
            SetTouch(to, false);
            Handles<IEndDragHandler>(target, handler => handler.OnEndDrag(eventData));
            Step();
        }

        /// <summary>Whether the object has an enabled T, calling call on each one when given.</summary>
        private static bool Handles<T>(GameObject go, Action<T> call)
        {
            bool found = false;
            foreach (Component c in go != null ? go.components.ToArray() : Array.Empty<Component>())
            {
                if (c is T handler && (!(c is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    found = true;
                    call?.Invoke(handler);
                }
            }
            return found;
        }

        /// <summary>An event of the clip that plays on the animator's state, or when its bool parameter
        /// turns true: call runs once time seconds of that clip have passed, as the clip's event would.</summary>
        public static void AddAnimationEvent(Animator animator, string stateOrParameter, float time, Action call)
            => animator.AddEvent(stateOrParameter, time, call);

        // ---- wiring ----

        /// <summary>Wires what a scene file would: each null public or [SerializeField] field (not [HideInInspector]) of
        /// <paramref name="component"/> (declared on its class or a base class) whose type is
        /// GameObject, Transform or a component type of the engine (Text, Image, Button, Animator,
        /// Camera, ...) gets a new child object named after the field, carrying a component of that
        /// type (with a RectTransform for UI types). Fields of the game's own types, arrays, lists
        /// and assets get no objects; a null string, array, list or [Serializable] class field gets
        /// an empty one, as a scene file's deserialization leaves them.</summary>
        public static void Fill(Component component)
        {
            SerializedFields.FillNulls(component);
            for (Type t = component.GetType(); !Messages.IsCoreType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!SerializedFields.IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false)
                        || (f.GetValue(component) as Object) != null)
                    {
                        continue;
                    }
                    Type type = f.FieldType;
                    bool engineComponent = typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract;
                    if (type != typeof(GameObject) && !engineComponent)
                    {
                        continue;
                    }
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(component.transform, false);
                    if (type == typeof(RectTransform) || (type.Namespace ?? "").StartsWith("UnityEngine.UI") || component.transform is RectTransform)
                    {
                        child.AddComponent<RectTransform>();
                    }
                    f.SetValue(component, type == typeof(GameObject) ? child : (object)child.AddComponent(type));
                }
            }
        }

        /// <summary>A listener wired in the scene or prefab file (Unity's persistent call): kept by
        /// Instantiate, which points it at the clone when its target is a component of the clone.</summary>
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistentCall(call);

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.AddPersistentCall(call);

        /// <summary>Destroys every object (DontDestroyOnLoad ones and assets too), forgets scenes and
        /// prefabs, and resets time, input, sceneLoaded subscribers, loaded resources and PlayerPrefs
        /// (read again from their file): a fresh start for the next test in the same process.</summary>
        public static void Reset()
        {
            Engine.Reset();
            prefabs.Clear();
            Time.Reset(FrameTime);
            Input.Reset();
            SceneManager.ClearSceneLoaded();
            Resources.Reset();
            Application.ResetPersistentDataPath();
            PlayerPrefs.Reload();
            DataState.Reset();
        }
    }
}
