// Stand-in for Unity's static services: Time, Debug, Application, Screen, SystemInfo, Input (headless values).
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>Simulated time, advanced by Engine.Frame.</summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }

        public static int targetFrameRate { get; set; }

        public static void Quit()
        {
            // Only raises a flag, where Unity closes the running player.
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs the address, while Unity hands it to the system to open.
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 960 by 640 here, while Unity reports the current window or display size.
        /// </summary>
        public static int width { get { return 960; } }

        public static int height { get { return 640; } }

        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Headless"; } }

        /// <summary>Stable per machine and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        /// <summary>In MB.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }

        /// <summary>True during the frame after Engine.KeyUp(key).</summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return Engine.IsKeyUp(key);
        }
    }
}
