// Stand-in for UnityEngine.Time, Screen, Input and Touch: frame time advances by a fixed step; input is fed by Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Time
    {
        static float scale = 1f, levelStart, fixedTime, frameDelta;
        static bool inFixed;

        public static float time { get; private set; }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Returns this frame's scaled step unchanged, unlike Unity, which smooths deltaTime over
        /// recent frames, so the two differ when steps vary.
        /// </summary>
        public static float smoothDeltaTime { get { return frameDelta; } }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Advances only by the fed frame steps in this stub, unlike Unity, where it reads the real
        /// clock and keeps counting during and between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelStart; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return scale; }
            set { if (value < 0f) Debug.LogError("Time.timeScale can't be negative"); else scale = value; }
        }

        internal static void Reset()
        {
            scale = 1f; levelStart = fixedTime = frameDelta = 0f; inFixed = false;
            time = unscaledTime = unscaledDeltaTime = 0f; frameCount = 0; fixedDeltaTime = 0.02f;
        }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            frameDelta = step * scale;
            time += frameDelta;
        }

        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0f || fixedTime + fixedDeltaTime > time) return false;
            fixedTime += fixedDeltaTime;
            inFixed = true;
            return true;
        }

        internal static void EndFixed() { inFixed = false; }
        internal static void LevelLoaded() { levelStart = time; }
    }

    public sealed class Screen
    {
        static int w, h;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;
        /// <summary>
        /// Gives the game window's size with refreshRate left at 0, whereas Unity reports the
        /// display's current mode, including its refresh rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = w, height = h }; } }
        // The modes a desktop monitor offers, smallest first as Unity lists them; 800x600 is below the game's low-resolution limit.
        public static Resolution[] resolutions { get { return new[] { Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1600, 900), Mode(1920, 1080) }; } }
        public static Resolution[] GetResolution { get { return resolutions; } }

        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
        /// <summary>
        /// preferredRefreshRate is ignored and the new size shows at once in this stub; Unity
        /// applies a resolution change only when the current frame finishes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetSize(width, height);
            fullScreen = fullscreen;
        }

        internal static void SetSize(int width, int height) { w = width; h = height; }
        static Resolution Mode(int width, int height) { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        internal static void Reset() { w = 1024; h = 768; fullScreen = false; showCursor = true; }
        static Screen() { Reset(); }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Input
    {
        internal static Vector3 mousePos, accel;
        internal static string typed = "", inputNow = "";
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static List<Touch> touchList = new List<Touch>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[7], buttonsDown = new bool[7], buttonsUp = new bool[7]; // Unity's mouse buttons 0..6
        static readonly string[] frameAxes = { "Mouse X", "Mouse Y", "Mouse ScrollWheel", "Scroll" };
        static readonly string[] knownAxes = { "Horizontal", "Vertical", "Fire1", "Fire2", "Fire3", "Jump", "Submit", "Cancel", "Mouse X", "Mouse Y", "Mouse ScrollWheel", "Scroll" };

        public static Vector3 mousePosition { get { return mousePos; } }
        /// <summary>
        /// Always true here; Unity reports whether a mouse is actually present.
        /// </summary>
        public static bool mousePresent { get { return true; } }
        public static Vector3 acceleration { get { return accel; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }
        public static string inputString { get { return inputNow; } }
        public static bool anyKey { get { return held.Count > 0 || Array.IndexOf(buttons, true) >= 0; } }
        public static bool anyKeyDown { get { return down.Count > 0 || Array.IndexOf(buttonsDown, true) >= 0; } }

        /// <summary>
        /// Never reports a joystick, unlike Unity, which names each connected controller.
        /// </summary>
        public static string[] GetJoystickNames() { return new string[0]; }

        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
        public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return held.Contains(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return down.Contains(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return up.Contains(KeyFromName(name)); }

        static KeyCode KeyFromName(string name)
        {
            // Spaces are dropped and the rest is matched to KeyCode names ignoring case, so "left
            // shift" works, but Unity names such as "right ctrl" or "left cmd" throw here.
            string n = name.Replace(" ", "");
            if (n.Length == 1 && char.IsDigit(n[0])) n = "Alpha" + n;
            else if (n.StartsWith("[") && n.EndsWith("]")) n = "Keypad" + n.Trim('[', ']');
            else if (n == "up" || n == "down" || n == "left" || n == "right") n += "Arrow";
            else if (n == "enter") n = "KeypadEnter";
            else if (n == "leftctrl") n = "LeftControl";
            if (Enum.TryParse(n, true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        /// <summary>
        /// Returns the raw value, so keyboard axes jump straight between -1, 0 and 1; Unity's
        /// GetAxis eases them toward that value using the axis sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName)
        {
            // Only this fixed list of axis names is accepted, whatever the project's input
            // settings define, whereas Unity accepts the axes set up in those settings.
            if (Array.IndexOf(knownAxes, axisName) < 0)
                throw new ArgumentException("Input Axis " + axisName + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
            if (axes.TryGetValue(axisName, out float v) && v != 0f) return v;
            if (axisName == "Horizontal") return Keys(KeyCode.RightArrow, KeyCode.D) - Keys(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Keys(KeyCode.UpArrow, KeyCode.W) - Keys(KeyCode.DownArrow, KeyCode.S);
            return GetButton(axisName) ? 1f : 0f;
        }
        static float Keys(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }

        public static bool GetButton(string buttonName) { return Button(buttonName, buttons, held); }
        public static bool GetButtonDown(string buttonName) { return Button(buttonName, buttonsDown, down); }
        public static bool GetButtonUp(string buttonName) { return Button(buttonName, buttonsUp, up); }

        static bool Button(string name, bool[] mouse, HashSet<KeyCode> keys)
        {
            switch (name)
            {
                case "Fire1": return mouse[0] || keys.Contains(KeyCode.LeftControl);
                case "Fire2": return mouse[1];
                case "Fire3": return mouse[2] || keys.Contains(KeyCode.LeftShift);
                case "Jump": return keys.Contains(KeyCode.Space);
                case "Submit": return keys.Contains(KeyCode.Return) || keys.Contains(KeyCode.KeypadEnter) || keys.Contains(KeyCode.Space);
                case "Cancel": return keys.Contains(KeyCode.Escape);
            }
            if (Array.IndexOf(knownAxes, name) >= 0) return false;
            throw new ArgumentException("Input Button " + name + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
        }

        internal static void SetButton(int b, bool isDown)
        {
            if (buttons[b] == isDown) return;
            buttons[b] = isDown;
            if (isDown) buttonsDown[b] = true; else buttonsUp[b] = true;
        }

        internal static void SetKey(KeyCode k, bool isDown)
        {
            if (isDown ? held.Add(k) : held.Remove(k)) (isDown ? down : up).Add(k);
        }

        // Called before each frame's messages: typed text becomes this frame's inputString.
        internal static void BeginFrame() { inputNow = typed; typed = ""; }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            Array.Clear(buttonsDown, 0, 7); Array.Clear(buttonsUp, 0, 7);
            inputNow = "";
            foreach (string a in frameAxes) axes.Remove(a);
            List<Touch> next = new List<Touch>();
            foreach (Touch t in touchList)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch n = t;
                n.phase = TouchPhase.Stationary;
                n.deltaPosition = Vector2.zero;
                next.Add(n);
            }
            touchList = next;
        }

        internal static void Reset()
        {
            mousePos = accel = Vector3.zero; typed = inputNow = "";
            axes.Clear(); touchList.Clear(); held.Clear(); down.Clear(); up.Clear();
            Array.Clear(buttons, 0, 7); Array.Clear(buttonsDown, 0, 7); Array.Clear(buttonsUp, 0, 7);
        }
    }
}
