/*
 * Boots the program under the engine host after resetting engine state, saved prefs and the log,
 * then lets tests drive it with scripted event strings and find objects by hierarchy path. Every
 * Unity log message lands in one static list as "type: condition", so the tests share it and must
 * run one after another, as the assembly attribute enforces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the program as the host does and keeps the Debug log of the run.</summary>
    public static class Game
    {
        public static readonly List<string> Log = new List<string>();

        static Game()
        {
            // Putting the LogType name first lets Errors() pick out the Error and Exception
            // entries by how they start.
            Application.logMessageReceived += (condition, stackTrace, type) => Log.Add(type + ": " + condition);
        }

        public static void Start(bool fourScenes = false, VuforiaSDKHandler.TargetType type = VuforiaSDKHandler.TargetType.ImageTarget,
            SystemLanguage language = SystemLanguage.English)
        {
            Application.systemLanguage = language;
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            Log.Clear();
            Host.Boot(fourScenes, type);
            Host.RunUntilStarted();
        }

        public static void Do(params string[] events)
        {
            foreach (var e in events) Host.Execute(e);
        }

        public static GameObject Find(string path) { return EngineHost.FindByPath(path); }

        public static bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

        public static string[] Errors() { return Log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray(); }
    }
}
