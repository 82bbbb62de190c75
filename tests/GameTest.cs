/*
 * Base for every test class. Each instance points PlayerPrefs at a fresh temporary file, sets the
 * package name, and records every Unity log message, so tests can assert on log lines. Start boots
 * a scene, and Run feeds script commands one line at a time. Down, MoveTo and Up replay a finger
 * gesture frame by frame at world points of the main camera. Dispose, which xUnit calls after each
 * test, unhooks the log, deletes the prefs file, then fails the test if an error or exception was
 * logged. Parallel runs are off because PlayerPrefs.FilePath and the log event are static and
 * shared by all tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Boots the start into a scene with its own PlayerPrefs file, and records the log.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly List<string> Log = new List<string>();
        protected readonly List<string> Errors = new List<string>();
        /// <summary>
        /// The GUID makes the file unique to each test instance, so saved prefs never carry over
        /// between tests.
        /// </summary>
        readonly string m_Prefs = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid():N}.json");

        protected GameTest()
        {
            PlayerPrefs.FilePath = m_Prefs;
            AndroidJavaObject.PackageName = "com.kids.town";
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string message, string stack, LogType type)
        {
            Log.Add(message);
            // Errors keep their stack trace for the failure message in Dispose.
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(message + "\n" + stack);
        }

        protected void Start(string scene = "Town") => Program.Start(scene);

        protected static void Run(string commands)
        {
            // Each line is run as a separate command, in order.
            foreach (var line in commands.Split('\n')) Script.Run(line);
        }

        protected static GameObject Find(string path) => Script.Find(path);

        Vector3 m_Finger;

        static Vector3 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

        /// <summary>Puts the finger down at a world point of the main camera, for one frame.</summary>
        protected void Down(float x, float y)
        {
            m_Finger = new Vector3(x, y, 0);
            Input.SimulateMouse(Screen(m_Finger), true);
            Engine.Frame();
        }

        /// <summary>Moves the held finger to a world point over the time given.</summary>
        protected void MoveTo(float x, float y, float seconds)
        {
            Vector3 from = m_Finger, to = new Vector3(x, y, 0);
            // Converts seconds to whole frames, at least one. For example, a FrameTime of 0.02
            // turns 0.3 s into 15 frames.
            int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
            for (int i = 1; i <= frames; i++)
            {
                // Starting at 1 means the first frame already moves and the last lands exactly on
                // the target.
                m_Finger = Vector3.Lerp(from, to, (float)i / frames);
                Input.SimulateMouse(Screen(m_Finger), true);
                Engine.Frame();
            }
        }

        protected void Up()
        {
            // Releases wherever the last Down or MoveTo left the finger.
            Input.SimulateMouse(Screen(m_Finger), false);
            Engine.Frame();
        }

        protected static T Get<T>(string path) => Find(path).GetComponent<T>();

        /// <summary>
        /// False when Find gives null or the object is inactive in the hierarchy.
        /// </summary>
        protected static bool Shown(string path) => Find(path) is GameObject go && go.activeInHierarchy;

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            File.Delete(m_Prefs);
            // This runs after cleanup, so a failing test still removes its file and handler.
            Assert.True(Errors.Count == 0, string.Join("\n\n", Errors));
        }
    }
}
