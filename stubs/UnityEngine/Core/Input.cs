// Stand-in for the Unity engine: UnityEngine.Input, read by the game from the mouse, touch and key
// state the host sets (UnityEngine.StandIn.Host). A press or release shows as Down / Up during exactly
// one frame: the first frame the host steps after setting it. One finger: its touch is Began in that
// first frame, then Moved or Stationary while held, Ended in the frame after the lift. The finger is
// mouse button 0 too, at mousePosition (Unity's simulateMouseWithTouches). There is no axis device
// or virtual button here.
using System;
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
        private static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool fingerDown;
        private static Vector2 fingerPosition;
        private static int touches;
        private static Touch touch;

        public static Vector3 mousePosition { get; internal set; }

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount => touches;

        /// <summary>An index past touchCount is out of range, as Unity reports it.</summary>
        public static Touch GetTouch(int index) => index >= 0 && index < touches ? touch : throw new ArgumentException("Index out of bounds.");

        public static bool GetMouseButton(int button) => heldThisFrame[button];

        public static bool GetMouseButtonDown(int button) => downThisFrame[button];

        public static bool GetMouseButtonUp(int button) => upThisFrame[button];

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static bool GetButtonDown(string buttonName) => false;

        public static float GetAxis(string axisName) => 0f;

        internal static void SetMouseButton(int button, bool down) => held[button] = down;

        internal static void PressKey(KeyCode key) => keysPressed.Add(key);

        internal static void SetTouch(Vector2 position, bool down)
        {
            fingerPosition = position;
            fingerDown = down;
            mousePosition = position;
        }

        /// <summary>Start of a frame: turns what the host set since the last frame into this frame's state.</summary>
        internal static void BeginFrame()
        {
            for (int i = 0; i < MouseButtons; i++)
            {
                bool down = held[i] || (i == 0 && fingerDown);
                downThisFrame[i] = down && !heldThisFrame[i];
                upThisFrame[i] = !down && heldThisFrame[i];
                heldThisFrame[i] = down;
            }
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();
            bool wasDown = touches > 0 && touch.phase != TouchPhase.Ended;
            TouchPhase phase = !fingerDown ? TouchPhase.Ended : !wasDown ? TouchPhase.Began
                : fingerPosition != touch.position ? TouchPhase.Moved : TouchPhase.Stationary;
            touches = fingerDown || wasDown ? 1 : 0;
            touch = new Touch { position = fingerPosition, phase = phase };
        }

        internal static void Reset()
        {
            for (int i = 0; i < MouseButtons; i++)
            {
                held[i] = heldThisFrame[i] = downThisFrame[i] = upThisFrame[i] = false;
            }
            keysPressed.Clear();
            keysDown.Clear();
            fingerDown = false;
            touches = 0;
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}
