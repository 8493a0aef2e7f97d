// Stand-in host API: NOT part of Unity. What the Unity player does around the game's scripts,
// for the start program (player/) and the tests: scene builders in place of scene files, prefab
// registration, frame stepping, physics contacts, application events and input.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Unscaled length of one frame, in seconds (default 1/60).</summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>Registers the builder of a scene: it creates the scene's objects in place of the scene file.</summary>
        public static void RegisterScene(string name, int buildIndex, Action build) => Engine.Define(name, buildIndex, build);

        /// <summary>Makes <paramref name="prefab"/> what Resources.Load finds at <paramref name="resourcesPath"/>
        /// (path under a Resources folder, '/' separated, no extension).</summary>
        public static void RegisterPrefab(string resourcesPath, GameObject prefab) => prefabs[resourcesPath] = prefab;

        internal static GameObject FindPrefab(string path) => prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;

        /// <summary>A GameObject that is an asset, outside every scene: it and everything parented
        /// under it get no messages, are not found by Find*/FindObjectOfType and survive scene loads.
        /// Parent a new child first, then add its components.</summary>
        public static GameObject NewPrefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.ownerScene = Engine.AssetScene;
            return prefab;
        }

        /// <summary>Loads the scene with build index 0 now.</summary>
        public static void LoadFirstScene() => LoadNow(Engine.FindDefinition(0), "#0");

        /// <summary>Loads the named scene now (the game's own SceneManager.LoadScene waits for the end of the frame).</summary>
        public static void LoadScene(string name) => LoadNow(Engine.FindDefinition(name), name);

        private static void LoadNow(SceneDefinition definition, string asked)
        {
            if (definition == null)
            {
                Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.Load(definition);
        }

        /// <summary>Runs one frame of FrameTime.</summary>
        public static void Step() => Engine.Step(FrameTime);

        /// <summary>Runs one frame of <paramref name="dt"/> unscaled seconds.</summary>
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
        public static void Contact(Collider2D a, Collider2D b) => Touch(a, b, "OnTriggerEnter2D", "OnCollisionEnter2D");

        /// <summary>The two colliders stop touching: OnTriggerExit2D / OnCollisionExit2D on both sides.</summary>
        public static void Separate(Collider2D a, Collider2D b) => Touch(a, b, "OnTriggerExit2D", "OnCollisionExit2D");

        private static void Touch(Collider2D a, Collider2D b, string triggerMessage, string collisionMessage)
        {
            if (!CanTouch(a) || !CanTouch(b))
            {
                return;
            }
            if (a.isTrigger || b.isTrigger)
            {
                SendToSide(a, triggerMessage, b);
                SendToSide(b, triggerMessage, a);
            }
            else
            {
                SendToSide(a, collisionMessage, new Collision2D(b, a));
                SendToSide(b, collisionMessage, new Collision2D(a, b));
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

        /// <summary>OnApplicationFocus(focused) on every awake MonoBehaviour of an active live object.</summary>
        public static void ApplicationFocus(bool focused) => Engine.Broadcast("OnApplicationFocus", focused);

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

        /// <summary>A finger on the screen, until ClearTouches; set the phase per frame as the game expects.</summary>
        public static void AddTouch(Vector2 position, TouchPhase phase) => Input.AddTouch(new Touch { position = position, phase = phase });

        public static void ClearTouches() => Input.ClearTouches();

        /// <summary>GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>GetButtonDown(name) is true during the next frame.</summary>
        public static void PressButton(string buttonName) => Input.PressButton(buttonName);

        /// <summary>GetAxis(name) returns the value until it is set again.</summary>
        public static void SetAxis(string axisName, float value) => Input.SetAxis(axisName, value);

        // ---- device state kept by the other stand-in parts ----

        public static void SetScreenSize(int width, int height) => Screen.SetSize(width, height);

        public static void SetInternetReachability(NetworkReachability reachability) => Application.SetInternetReachability(reachability);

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
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false)
                        || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))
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
            FrameTime = 1f / 60f;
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
