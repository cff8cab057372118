// Stand-in for the Unity engine (not rebuilt here): time, input, logging, random numbers and the
// application's platform, as the scripts read them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static int seed
        {
            set { generator = new System.Random(value); }
        }

        public static float value { get { return (float)generator.NextDouble(); } }

        /// <summary>
        /// An int from min up to, not including, max (min itself when max is not above it).
        /// </summary>
        public static int Range(int min, int max)
        {
            return max > min ? generator.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public static class Application
    {
        /// <summary>
        /// The platform is always LinuxPlayer and isEditor always false in this stub, unlike Unity,
        /// which reports where it runs; both data paths are the current directory rather than
        /// Unity's per-application folders.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static string persistentDataPath { get { return Environment.CurrentDirectory; } }
        public static string dataPath { get { return Environment.CurrentDirectory; } }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 640 by 960 here, unlike Unity, which reports the real resolution.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 960; } }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// One finger and the keys pressed this frame, fed by the start and the tests through Touch,
    /// Move, Release and PressKey. A touch begins on the next frame, is Stationary or Moved while
    /// held, and Ended for one frame after Release.
    /// </summary>
    public static class Input
    {
        private static readonly List<Touch> touches = new List<Touch>();
        private static readonly HashSet<string> keysDown = new HashSet<string>();

        public static int touchCount { get { return touches.Count; } }
        /// <summary>
        /// The mouse position is always zero and every mouse button call gives false in this stub,
        /// unlike Unity, which reports the real mouse.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(string name)
        {
            return keysDown.Contains(name);
        }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        public static void Touch(Vector2 position)
        {
            touches.Clear();
            touches.Add(new Touch { fingerId = 0, position = position, phase = TouchPhase.Began });
        }

        public static void Move(Vector2 position)
        {
            if (touches.Count > 0)
            {
                Touch touch = touches[0];
                touch.position = position;
                touch.phase = touch.phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved;
                touches[0] = touch;
            }
        }

        public static void Release()
        {
            if (touches.Count > 0)
            {
                Touch touch = touches[0];
                touch.phase = TouchPhase.Ended;
                touches[0] = touch;
            }
        }

        public static void PressKey(string name)
        {
            keysDown.Add(name);
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            for (int i = touches.Count - 1; i >= 0; i--)
            {
                Touch touch = touches[i];
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    touches.RemoveAt(i);
                    continue;
                }
                touch.phase = TouchPhase.Stationary;
                touches[i] = touch;
            }
        }

        internal static void Clear()
        {
            touches.Clear();
            keysDown.Clear();
        }
    }
}
