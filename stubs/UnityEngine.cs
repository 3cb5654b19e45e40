// Stand-in for the UnityEngine engine assembly, which is not rebuilt here: only the members that
// src/ calls. Components are plain objects; the engine's part (creating them, filling serialized
// fields, calling Awake) is done by the caller, as example/Program.cs does.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class MonoBehaviour { }

    public class ScriptableObject { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrderAttribute : Attribute
    {
        public DefaultExecutionOrderAttribute(int order) { }
    }

    public static class Application
    {
        // A fixed folder under the user's local application data; settable so tests can point it
        // elsewhere.
        public static string persistentDataPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SaveDataManagement");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>
    /// JSON of a record's public fields, handed on to System.Text.Json.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new() { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }
}
