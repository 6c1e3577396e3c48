// Stand-in for the Unity engine: its control surface (not Unity API). The frame driver and the manual clock,
// used by the host program (stubs/UnityPlayer) and by the tests.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace UnityStandIn
{
    /// <summary>How frames are timed.</summary>
    public enum FrameMode
    {
        /// <summary>Each frame advances the manual clock by the frame time; frames run as fast as they can.</summary>
        Fixed,
        /// <summary>Wall-clock time; each frame sleeps to the frame time (1/60 s by default).</summary>
        RealTime,
    }

    /// <summary>The engine clock: the stopwatch since start-up, or a manual clock that only moves when told.</summary>
    public static class Clock
    {
        static readonly Stopwatch watch = Stopwatch.StartNew();
        static double manualNow, realOrigin;
        static bool manual;

        /// <summary>Seconds since start-up (Time.realtimeSinceStartup).</summary>
        public static double Now => manual ? manualNow : watch.Elapsed.TotalSeconds - realOrigin;

        /// <summary>Switches to the manual clock, which then stands at <paramref name="start"/> seconds.</summary>
        public static void UseManual(double start = 0) { manual = true; manualNow = start; }

        /// <summary>Switches to the wall clock, restarting it at zero.</summary>
        public static void UseReal() { manual = false; realOrigin = watch.Elapsed.TotalSeconds; }

        /// <summary>Moves the manual clock forward.</summary>
        public static void Advance(double seconds)
        {
            if (!manual) throw new InvalidOperationException("The clock is not manual.");
            if (seconds > 0) manualNow += seconds;
        }
    }

    /// <summary>
    /// The frame driver: plays the part of Unity's player loop. Call <see cref="Start"/> on the main thread first
    /// (installs the main-thread SynchronizationContext and resets the engine), build the scene, then
    /// <see cref="Run"/> until Application.Quit, or <see cref="Step"/> / <see cref="RunUntil"/> in tests.
    /// </summary>
    public static class Player
    {
        public static FrameMode Mode { get; private set; } = FrameMode.Fixed;
        /// <summary>Seconds per frame: the manual clock's step, or the real-time frame target.</summary>
        public static double FrameTime { get; private set; } = 1.0 / 60.0;

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested => Engine.quitRequested;

        /// <summary>The PlayerPrefs file (host option -prefs; tests use a temp file). Setting it drops the values in memory.</summary>
        public static string PrefsFile { get => PlayerPrefs.FilePath; set => PlayerPrefs.FilePath = value; }

        /// <summary>
        /// Resets the engine to an empty scene (objects, time, input, quit state, pending screenshots), sets the clock and
        /// installs the main-thread SynchronizationContext on the calling thread.
        /// </summary>
        public static void Start(FrameMode mode = FrameMode.Fixed, double frameTime = 1.0 / 60.0)
        {
            Mode = mode;
            FrameTime = frameTime > 0 ? frameTime : 1.0 / 60.0;
            Engine.Reset();
            MainThreadContext.Clear();
            Time.Reset();
            UnityEngine.InputSystem.InputState.Reset();
            ScreenCapture.Reset();
            EngineHooks.RunEngineReset();
            if (mode == FrameMode.Fixed) Clock.UseManual(0); else Clock.UseReal();
            MainThreadContext.Install();
        }

        /// <summary>Runs one frame. In Fixed mode the manual clock first moves by the frame time (not before the first frame).</summary>
        public static void Frame()
        {
            if (Mode == FrameMode.Fixed && Time.frameCount > 0) Clock.Advance(FrameTime);
            if (SynchronizationContext.Current != MainThreadContext.instance) MainThreadContext.Install();
            Engine.RunFrame(Clock.Now, (float)FrameTime);
        }

        /// <summary>Runs <paramref name="frames"/> frames (fewer if Application.Quit is called).</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Engine.quitRequested; i++) Frame();
        }

        /// <summary>Runs frames until Application.Quit, then shuts down (OnDestroy everywhere, PlayerPrefs saved); returns the exit code.</summary>
        public static int Run()
        {
            var frameWatch = Stopwatch.StartNew();
            while (!Engine.quitRequested)
            {
                double start = frameWatch.Elapsed.TotalSeconds;
                Frame();
                if (Mode == FrameMode.RealTime)
                {
                    double rest = FrameTime - (frameWatch.Elapsed.TotalSeconds - start);
                    if (rest > 0.0005) Thread.Sleep(TimeSpan.FromSeconds(rest));
                }
            }
            Shutdown();
            return Engine.exitCode;
        }

        /// <summary>Ends the scene as a quitting player does: OnApplicationQuit, every live object destroyed (OnDestroy), PlayerPrefs saved.</summary>
        public static void Shutdown()
        {
            MainThreadContext.Drain();
            Engine.Shutdown();
        }
    }
}
