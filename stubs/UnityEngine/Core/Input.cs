// Stand-in for the Unity engine: UnityEngine.Input, read by the game from the state the host sets
// (UnityEngine.StandIn.Host). A press or release shows as Down / Up during exactly one frame: the
// first frame the host steps after setting it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private const int MouseButtons = 3;

        private static readonly bool[] held = new bool[MouseButtons];
        private static readonly bool[] heldThisFrame = new bool[MouseButtons];
        private static readonly bool[] downThisFrame = new bool[MouseButtons];
        private static readonly bool[] upThisFrame = new bool[MouseButtons];
        private static readonly List<Touch> touches = new List<Touch>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static HashSet<string> buttonsPressed = new HashSet<string>();
        private static HashSet<string> buttonsDown = new HashSet<string>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetMouseButton(int button) => heldThisFrame[button];

        public static bool GetMouseButtonDown(int button) => downThisFrame[button];

        public static bool GetMouseButtonUp(int button) => upThisFrame[button];

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        /// <summary>The value the host set for the axis (0 if none).</summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        internal static void SetMouseButton(int button, bool down) => held[button] = down;

        internal static void PressKey(KeyCode key) => keysPressed.Add(key);

        internal static void PressButton(string buttonName) => buttonsPressed.Add(buttonName);

        internal static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void AddTouch(Touch touch) => touches.Add(touch);

        internal static void ClearTouches() => touches.Clear();

        /// <summary>Start of a frame: turns what the host set since the last frame into this frame's state.</summary>
        internal static void BeginFrame()
        {
            for (int i = 0; i < MouseButtons; i++)
            {
                downThisFrame[i] = held[i] && !heldThisFrame[i];
                upThisFrame[i] = !held[i] && heldThisFrame[i];
                heldThisFrame[i] = held[i];
            }
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();
            buttonsDown = buttonsPressed;
            buttonsPressed = new HashSet<string>();
        }

        internal static void Reset()
        {
            for (int i = 0; i < MouseButtons; i++)
            {
                held[i] = heldThisFrame[i] = downThisFrame[i] = upThisFrame[i] = false;
            }
            touches.Clear();
            axes.Clear();
            keysPressed.Clear();
            keysDown.Clear();
            buttonsPressed.Clear();
            buttonsDown.Clear();
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}
