// Stand-in for the Unity engine, internal: the object registry, scene membership, lifecycle
// messages, destruction, scene loads and the player loop that Host.Step drives. Not part of
// Unity's API.
//
// Membership: a GameObject belongs where its root belongs: a loaded scene, the DontDestroyOnLoad
// scene, or the prefab assets (no messages, invisible to Find, kept across loads).
// Messages: an object gets them when it is live (loaded scene or DontDestroyOnLoad) and its scene
// is not being built right now; a scene's new objects are woken after its builder returns.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<int, SceneData> scenes = new Dictionary<int, SceneData>();
        private static readonly List<SceneDefinition> definitions = new List<SceneDefinition>();
        private static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        private static readonly List<(AsyncOperation operation, SceneDefinition scene)> pendingAsyncLoads = new List<(AsyncOperation, SceneDefinition)>();
        private static SceneDefinition pendingLoad;
        private static SceneData dontDestroyScene;
        private static SceneData assetScene;
        private static SceneData buildingScene;
        private static long lastSerial;
        private static float fixedTimeOwed;

        internal static int FrameCount { get; private set; }

        /// <summary>The scene new GameObjects go to (the new one while its builder runs).</summary>
        internal static SceneData ActiveScene { get; private set; }

        internal static SceneData AssetScene => assetScene;

        static Engine()
        {
            Reset();
        }

        // ---- registry and membership ----

        internal static void Register(GameObject go, SceneData scene)
        {
            go.ownerScene = scene;
            go.serial = ++lastSerial;
            objects.Add(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour behaviour) => behaviours.Add(behaviour);

        internal static GameObject Root(GameObject go)
        {
            Transform t = go.transform;
            while (t.parentRef != null)
            {
                t = t.parentRef;
            }
            return t.go;
        }

        internal static bool IsLive(GameObject go)
        {
            SceneData scene = Root(go).ownerScene;
            return !go.destroyed && scene != null && scene.loaded && !scene.isAsset;
        }

        internal static bool MessagesOn(GameObject go) => IsLive(go) && Root(go).ownerScene != buildingScene;

        internal static bool ActiveWithMessages(GameObject go) => go.activeInHierarchy && MessagesOn(go);

        /// <summary>Live objects of loaded scenes and DontDestroyOnLoad, in creation order.</summary>
        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (IsLive(go))
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<T> FindLive<T>() where T : Object
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T asObject)
                {
                    yield return asObject;
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is T found)
                    {
                        yield return found;
                    }
                }
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            // For a child object this keeps its whole root, and logs nothing. Unity warns that
            // DontDestroyOnLoad only works for root GameObjects and does not keep the child.
            GameObject root = Root(go);
            if (!root.ownerScene.isAsset)
            {
                root.ownerScene = dontDestroyScene;
            }
        }

        // ---- lifecycle ----

        /// <summary>Awake (once) and OnEnable (if enabled) for one MonoBehaviour on an active live object.</summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Messages.Send(behaviour, "Awake");
            }
            if (behaviour.enabledSelf && !behaviour.enableDelivered && !behaviour.destroyed && behaviour.go.activeInHierarchy)
            {
                SendOnEnable(behaviour);
            }
        }

        private static long enableCount;

        /// <summary>OnEnable; the first one also fixes the behaviour's place in the Start queue.</summary>
        private static void SendOnEnable(MonoBehaviour behaviour)
        {
            behaviour.enableDelivered = true;
            if (behaviour.enableOrder == 0)
            {
                behaviour.enableOrder = ++enableCount;
            }
            Messages.Send(behaviour, "OnEnable");
        }

        /// <summary>OnDisable, if OnEnable was the last of the two it got.</summary>
        private static void SendOnDisable(MonoBehaviour behaviour)
        {
            if (behaviour.enableDelivered)
            {
                behaviour.enableDelivered = false;
                Messages.Send(behaviour, "OnDisable");
            }
        }

        /// <summary>Called after a change that may have made the object (in)active or (not) live.</summary>
        internal static void ActivationChanged(GameObject go, bool wasActiveWithMessages)
        {
            bool now = ActiveWithMessages(go);
            if (now && !wasActiveWithMessages)
            {
                Awaken(go);
            }
            else if (!now && wasActiveWithMessages)
            {
                Disable(go);
            }
        }

        internal static void EnabledChanged(MonoBehaviour behaviour)
        {
            if (behaviour.go == null || behaviour.destroyed || !behaviour.awoken || !ActiveWithMessages(behaviour.go))
            {
                return;
            }
            if (behaviour.enabledSelf && !behaviour.enableDelivered)
            {
                SendOnEnable(behaviour);
            }
            else if (!behaviour.enabledSelf)
            {
                SendOnDisable(behaviour);
            }
        }

        /// <summary>Wakes the MonoBehaviours of an object that became active, and of its active children.</summary>
        internal static void Awaken(GameObject go)
        {
            WakeComponents(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go.activeSelfFlag && go.activeInHierarchy)
                {
                    Awaken(child.go);
                }
            }
        }

        /// <summary>Wakes the MonoBehaviours of one object, while it stays active.</summary>
        private static void WakeComponents(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    Wake(behaviour);
                }
            }
        }

        /// <summary>OnDisable for the enabled MonoBehaviours of the object and its children; stops their coroutines.</summary>
        private static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour behaviour)
                {
                    Coroutines.StopAll(behaviour);
                    SendOnDisable(behaviour);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Disable(child.go);
            }
        }

        // ---- destruction ----

        /// <summary>Unity refuses to destroy a Transform or (without the flag) an asset.</summary>
        internal static bool MayDestroy(Object target, bool allowDestroyingAssets)
        {
            if (target is Transform t && t.go != null)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return false;
            }
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go != null && !allowDestroyingAssets && Root(go).ownerScene.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return false;
            }
            return true;
        }

        internal static void ScheduleDestroy(Object target, float delay) => pendingDestroys.Add((target, Time.time + delay));

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            switch (target)
            {
                case GameObject go:
                    if (ActiveWithMessages(go))
                    {
                        Disable(go);
                    }
                    SendOnDestroy(go);
                    go.transform.Link(null);
                    MarkDestroyed(go);
                    break;
                case Component c:
                    if (c is MonoBehaviour behaviour)
                    {
                        Coroutines.StopAll(behaviour);
                        SendOnDisable(behaviour);
                        if (behaviour.awoken)
                        {
                            Messages.Send(behaviour, "OnDestroy");
                        }
                    }
                    c.go?.components.Remove(c);
                    c.destroyed = true;
                    break;
                case ScriptableObject so:
                    so.destroyed = true;
                    Messages.Send(so, "OnDisable");
                    Messages.Send(so, "OnDestroy");
                    break;
                default:
                    target.destroyed = true;
                    break;
            }
        }

        private static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour behaviour && behaviour.awoken && !behaviour.destroyed)
                {
                    Coroutines.StopAll(behaviour);
                    Messages.Send(behaviour, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SendOnDestroy(child.go);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour behaviour)
                {
                    Coroutines.StopAll(behaviour);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.go);
            }
        }

        private static void ProcessDestroys()
        {
            while (true)
            {
                List<(Object target, float time)> due = pendingDestroys.FindAll(e => e.time <= Time.time);
                if (due.Count == 0)
                {
                    return;
                }
                pendingDestroys.RemoveAll(e => e.time <= Time.time);
                foreach (var entry in due)
                {
                    DestroyNow(entry.target);
                }
            }
        }

        // ---- scenes ----

        internal static void Define(string name, int buildIndex, Action build)
        {
            definitions.RemoveAll(d => string.Equals(d.name, name, StringComparison.OrdinalIgnoreCase) || d.buildIndex == buildIndex);
            definitions.Add(new SceneDefinition(name, buildIndex, build));
        }

        internal static SceneDefinition FindDefinition(string name)
            => definitions.Find(d => string.Equals(d.name, name, StringComparison.OrdinalIgnoreCase));

        internal static SceneDefinition FindDefinition(int buildIndex) => definitions.Find(d => d.buildIndex == buildIndex);

        internal static SceneData SceneByHandle(int handle) => scenes.TryGetValue(handle, out SceneData data) ? data : null;

        internal static SceneData LoadedSceneNamed(string name)
        {
            foreach (SceneData data in scenes.Values)
            {
                if (data.loaded && !data.isAsset && string.Equals(data.name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>False, with Unity's error, when the host registered no scene for <paramref name="asked"/>.</summary>
        internal static bool Defined(SceneDefinition definition, string asked)
        {
            if (definition == null)
            {
                Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings.");
            }
            return definition != null;
        }

        internal static void RequestLoad(SceneDefinition definition, string asked)
        {
            if (Defined(definition, asked))
            {
                pendingLoad = definition;
            }
        }

        internal static AsyncOperation RequestLoadAsync(SceneDefinition definition, string asked)
        {
            if (!Defined(definition, asked))
            {
                return null;
            }
            var operation = new AsyncOperation();
            pendingAsyncLoads.Add((operation, definition));
            return operation;
        }

        /// <summary>Destroys every live object not kept by DontDestroyOnLoad, builds the scene, wakes
        /// its objects and fires sceneLoaded.</summary>
        internal static void Load(SceneDefinition definition)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentRef == null && IsLive(go) && go.ownerScene != dontDestroyScene)
                {
                    DestroyNow(go);
                }
            }
            foreach (SceneData old in new List<SceneData>(scenes.Values))
            {
                if (old != dontDestroyScene)
                {
                    old.loaded = false;
                    scenes.Remove(old.handle);
                }
            }
            var scene = new SceneData(definition.name, definition.buildIndex);
            scenes[scene.handle] = scene;
            ActiveScene = scene;
            Time.LevelLoaded();
            long firstSerial = lastSerial + 1;
            buildingScene = scene;
            try
            {
                definition.build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                buildingScene = null;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.serial >= firstSerial && ActiveWithMessages(go))
                {
                    WakeComponents(go);
                }
            }
            RaiseSceneLoaded(new Scene(scene.handle));
            // Objects destroyed while the scene woke up (duplicate singletons) go before the next
            // frame, so they get no Start or Update.
            ProcessDestroys();
            Compact();
        }

        private static void RaiseSceneLoaded(Scene scene)
        {
            foreach (Delegate handler in SceneManager.SceneLoadedHandlers())
            {
                try
                {
                    ((UnityEngine.Events.UnityAction<Scene, LoadSceneMode>)handler)(scene, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void ProcessSceneLoads()
        {
            if (pendingLoad != null)
            {
                SceneDefinition definition = pendingLoad;
                pendingLoad = null;
                Load(definition);
                return;
            }
            foreach (var entry in pendingAsyncLoads.ToArray())
            {
                AsyncOperation operation = entry.operation;
                if (operation.progress < 0.9f)
                {
                    // Progress climbs 0.45 per frame, reaching 0.9 on the second frame, so
                    // activation comes on the third frame at the earliest. Unity's pace follows
                    // the real load.
                    operation.SetProgress(Math.Min(0.9f, operation.progress + 0.45f));
                }
                else if (operation.allowSceneActivation)
                {
                    pendingAsyncLoads.Remove(entry);
                    Load(entry.scene);
                    operation.Complete();
                    return;
                }
            }
        }

        // ---- player loop ----

        /// <summary>At most this many FixedUpdate passes per frame (Unity's maximum delta time of 1/3 s at 0.02).</summary>
        private const int MaxFixedStepsPerFrame = 17;

        /// <summary>One frame: time and input, pending Starts, FixedUpdate (per fixedDeltaTime of game time passed), Update, coroutines,
        /// animation events, LateUpdate, end-of-frame coroutines, destroys, then a pending scene load.</summary>
        internal static void Step(float frameTime)
        {
            // What the host called between frames ran after the last frame's end: its destroys are
            // due before this frame starts.
            ProcessDestroys();
            FrameCount++;
            Time.Advance(frameTime);
            Input.BeginFrame();
            // Starts run in the order the behaviours were first enabled, as Unity queues them.
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enableDelivered && !b.started).OrderBy(b => b.enableOrder).ToArray())
            {
                if (behaviour.enableDelivered && !behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    Messages.Send(behaviour, "Start");
                }
            }
            fixedTimeOwed += Time.deltaTime;
            for (int i = 0; fixedTimeOwed >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && i < MaxFixedStepsPerFrame; i++)
            {
                fixedTimeOwed -= Time.fixedDeltaTime;
                SendToRunning("FixedUpdate");
            }
            fixedTimeOwed = Math.Min(fixedTimeOwed, Time.fixedDeltaTime);
            SendToRunning("Update");
            Coroutines.Resume(false);
            Animator.Advance();
            SendToRunning("LateUpdate");
            Coroutines.Resume(true);
            // Destroys requested this frame run only after the end-of-frame coroutines, so those
            // coroutines still see the objects. Unity finishes them before rendering, which is
            // before its end-of-frame coroutines.
            ProcessDestroys();
            ProcessSceneLoads();
            Compact();
        }

        private static void SendToRunning(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.enableDelivered && behaviour.started && !behaviour.destroyed)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        /// <summary>Sends a message to every awake MonoBehaviour on an active live object.</summary>
        internal static void Broadcast(string message, object argument)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.awoken && !behaviour.destroyed && ActiveWithMessages(behaviour.go))
                {
                    if (argument == null)
                    {
                        Messages.Send(behaviour, message);
                    }
                    else
                    {
                        Messages.Send(behaviour, message, argument);
                    }
                }
            }
        }

        private static void Compact()
        {
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>Destroys everything (assets too) and starts over with an empty untitled scene.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentRef == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            scenes.Clear();
            definitions.Clear();
            pendingDestroys.Clear();
            pendingAsyncLoads.Clear();
            pendingLoad = null;
            buildingScene = null;
            Coroutines.Clear();
            FrameCount = 0;
            fixedTimeOwed = 0f;
            dontDestroyScene = new SceneData("DontDestroyOnLoad", -1);
            assetScene = new SceneData("", -1, isAsset: true);
            ActiveScene = new SceneData("", -1);
            scenes[dontDestroyScene.handle] = dontDestroyScene;
            scenes[ActiveScene.handle] = ActiveScene;
        }
    }
}
