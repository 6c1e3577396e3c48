// Stand-in for the Unity engine: Time, Debug, Application, Screen (Unity 6 API), limited to the members TankBattles calls.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime;
        static int s_FrameCount;
        static double s_LastFrameStart = double.NaN;

        /// <summary>Scaled game time: the sum of deltaTime.</summary>
        public static float time => s_Time;
        /// <summary>The last frame's duration, capped at 1/3 s.</summary>
        public static float deltaTime => s_DeltaTime;
        /// <summary>Wall time at the start of the frame.</summary>
        public static float unscaledTime => s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>Wall time now (follows the manual clock when one is used).</summary>
        public static float realtimeSinceStartup => (float)UnityStandIn.Clock.Now;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => s_FrameCount;
        public static float maximumDeltaTime => 1f / 3f;

        internal static void BeginFrame(double now, float nominalInterval)
        {
            double dt = double.IsNaN(s_LastFrameStart) ? nominalInterval : now - s_LastFrameStart;
            if (dt < 0) dt = 0;
            s_LastFrameStart = now;
            s_UnscaledTime = (float)now;
            s_UnscaledDeltaTime = (float)dt;
            s_DeltaTime = Math.Min((float)dt, maximumDeltaTime) * timeScale;
            s_Time += s_DeltaTime;
            s_FrameCount++;
        }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
            s_LastFrameStart = double.NaN;
            timeScale = 1f;
        }
    }

    /// <summary>Logs to the console: one line on standard output per message; errors and exceptions on standard error.</summary>
    public static class Debug
    {
        static readonly object gate = new object();

        public static void Log(object message) { lock (gate) Console.Out.WriteLine(message?.ToString() ?? "Null"); }
        public static void LogWarning(object message) { lock (gate) Console.Out.WriteLine("Warning: " + (message?.ToString() ?? "Null")); }
        public static void LogError(object message) { lock (gate) Console.Error.WriteLine("Error: " + (message?.ToString() ?? "Null")); }
        public static void LogException(Exception exception) { lock (gate) Console.Error.WriteLine(exception); }
    }

    public static class Application
    {
        /// <summary>Ends the frame loop after the current frame; the process exits with <paramref name="exitCode"/>.</summary>
        public static void Quit(int exitCode)
        {
            if (Engine.quitRequested) return;
            Engine.quitRequested = true;
            Engine.exitCode = exitCode;
        }

        public static void Quit() => Quit(0);

        public static bool isEditor => false;

        /// <summary>The host program's folder.</summary>
        public static string dataPath { get; internal set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static int targetFrameRate { get; set; } = -1;
    }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public static class Screen
    {
        static int s_Width = 1920, s_Height = 1080;

        public static int width => s_Width;
        public static int height => s_Height;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;

        /// <summary>The new size applies at once (and resizes the UI root).</summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            fullScreenMode = fullscreenMode;
            if (width <= 0 || height <= 0) return;
            bool changed = width != s_Width || height != s_Height;
            s_Width = width; s_Height = height;
            if (changed) EngineHooks.RunScreenResized();
        }

    }
}
