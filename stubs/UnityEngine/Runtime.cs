// Stand-in for the Unity engine (UnityEngine): the runtime services the scripts call — logging, application,
// screen, device, time, prefs, resources, yield instructions, and the art and sound types. Art and sound are
// blank placeholders; playing a sound or drawing a label prints it (the renderer's and mixer's stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object pMessage) { _Write(pMessage, LogType.Log); }
        public static void LogWarning(object pMessage) { _Write(pMessage, LogType.Warning); }
        public static void LogError(object pMessage) { _Write(pMessage, LogType.Error); }

        private static void _Write(object pMessage, LogType pType)
        {
            string lText = pMessage == null ? "Null" : pMessage.ToString();
            Console.WriteLine(pType == LogType.Log ? lText : "[" + pType + "] " + lText);
            // Hands listeners an empty stack trace, where Unity passes the call stack as its
            // stack-trace settings allow.
            Application.LogCallback lCallback = Application.logMessageReceived;
            if (lCallback != null)
                lCallback(lText, string.Empty, pType);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string sVersion = "1.0.0";

        public static LogCallback logMessageReceived;
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        public static string version { get { return sVersion; } }

        public static void OpenURL(string pUrl)
        {
            Console.WriteLine("OpenURL: " + pUrl);
        }
    }

    public static class Screen
    {
        internal static int sWidth = 1080;
        internal static int sHeight = 1920;
        public static int width { get { return sWidth; } }
        public static int height { get { return sHeight; } }
    }

    public static class SystemInfo
    {
        internal static string sDeviceId = "device";
        public static string deviceUniqueIdentifier { get { return sDeviceId; } }
    }

    public static class Time
    {
        /// <summary>
        /// Always one sixtieth of a second, whatever time really passed, unlike Unity, which
        /// measures each frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float realtimeSinceStartup { get { return EngineHost.sTime; } }
    }

    /// <summary>Kept in one JSON file (SetFile); written by Save and when the application quits.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> sValues = new Dictionary<string, object>();
        private static string sFile;

        internal static void SetFile(string pPath)
        {
            sFile = pPath;
            Reload();
        }

        internal static void Reload()
        {
            sValues = new Dictionary<string, object>();
            if (sFile == null || !File.Exists(sFile))
                return;
            foreach (KeyValuePair<string, JsonElement> lPair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(sFile)))
            {
                if (lPair.Value.ValueKind == JsonValueKind.String)
                    sValues[lPair.Key] = lPair.Value.GetString();
                else
                    sValues[lPair.Key] = lPair.Value.GetInt32();
            }
        }

        public static void Save()
        {
            if (sFile != null)
                File.WriteAllText(sFile, JsonSerializer.Serialize(sValues));
        }

        public static bool HasKey(string pKey) { return sValues.ContainsKey(pKey); }
        public static void DeleteKey(string pKey) { sValues.Remove(pKey); }
        public static void DeleteAll() { sValues.Clear(); }

        public static void SetInt(string pKey, int pValue) { sValues[pKey] = pValue; }
        public static void SetString(string pKey, string pValue) { sValues[pKey] = pValue; }

        public static int GetInt(string pKey, int pDefault = 0) { return _Get(pKey, pDefault); }
        public static string GetString(string pKey, string pDefault = "") { return _Get(pKey, pDefault); }

        private static T _Get<T>(string pKey, T pDefault)
        {
            object lValue;
            return sValues.TryGetValue(pKey, out lValue) && lValue is T ? (T)lValue : pDefault;
        }
    }

    public static class Resources
    {
        /// <summary>Text comes from Resources/ beside the assembly; any other asset is a blank placeholder.</summary>
        public static T Load<T>(string pPath) where T : Object, new()
        {
            // Unity returns null for an asset that does not exist; here only text can come back
            // null, every other type gets a fresh blank object named by the path, and text is
            // looked for under these three extensions only.
            T lAsset = new T { name = pPath };
            TextAsset lText = lAsset as TextAsset;
            if (lText == null)
                return lAsset;
            foreach (string lExtension in new[] { ".csv", ".txt", ".json" })
            {
                string lFile = Path.Combine(AppContext.BaseDirectory, "Resources", pPath + lExtension);
                if (File.Exists(lFile))
                {
                    lText.text = File.ReadAllText(lFile);
                    return lAsset;
                }
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Font : Object { }

    public class Animator : Behaviour
    {
        public void SetTrigger(string pName)
        {
            Console.WriteLine("Animator " + name + ": " + pName);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Unlike Unity, whose PlayOneShot leaves clip untouched, this sets it, and isPlaying then
        /// stays true until Stop.
        /// </summary>
        public void PlayOneShot(AudioClip pClip)
        {
            clip = pClip;
            isPlaying = true;
            Console.WriteLine("PlayOneShot: " + (pClip == null ? "null" : pClip.name));
        }

        public void Stop()
        {
            if (isPlaying && clip != null)
                Console.WriteLine("Stop: " + clip.name);
            isPlaying = false;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float pX, float pY, float pWidth, float pHeight)
        {
            x = pX; y = pY; width = pWidth; height = pHeight;
        }
    }

    public static class GUI
    {
        public static void Label(Rect pPosition, string pText)
        {
            Console.WriteLine("[GUI] " + pText);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        internal float mUntil;

        public WaitForSeconds(float pSeconds)
        {
            mSeconds = pSeconds;
        }
    }

    /// <summary>
    /// Unity's class implements IEnumerator and keeps the coroutine waiting while keepWaiting
    /// holds; this one does not implement it.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> mPredicate;

        public WaitUntil(Func<bool> pPredicate)
        {
            mPredicate = pPredicate;
        }

        public override bool keepWaiting
        {
            get { return !mPredicate(); }
        }
    }
}
