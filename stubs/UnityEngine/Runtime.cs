// Stand-in for UnityEngine's Time, Debug and Application: what a host or test reads back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => EngineLoop.Step;
        public static float time => (float)EngineLoop.now;
    }

    /// <summary>Writes each line to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static string dataPath { get; set; } = ".";
        /// <summary>
        /// Both paths default to the working directory unless the host sets them. In Unity they are
        /// read-only and point at real data folders.
        /// </summary>
        public static string persistentDataPath { get; set; } = ".";
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// OpenURL only records the address, and Quit only raises QuitRequested. Unlike Unity,
        /// neither call opens a browser or stops anything.
        /// </summary>
        public static void OpenURL(string url) => OpenedUrls.Add(url);
        public static void Quit() => QuitRequested = true;

        internal static void Reset()
        {
            OpenedUrls.Clear();
            QuitRequested = false;
        }
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }
}
