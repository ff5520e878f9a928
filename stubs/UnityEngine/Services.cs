// Stand-in for Unity's engine services and plain components: Application, PlayerPrefs, Debug, Time, Input, Screen,
// WWW, Texture2D, Sprite, Animator, AudioSource, colliders, CanvasGroup (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        public static void LoadLevel(int index) { EngineLoop.RequestLoad(index); }

        public static void LoadLevel(string name)
        {
            int index = EngineLoop.SceneIndex(name);
            if (index < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            else EngineLoop.RequestLoad(index);
        }

        public static int loadedLevel { get { return EngineLoop.loadedLevel; } }
        public static string loadedLevelName { get { return EngineLoop.loadedLevelName; } }
        public static int levelCount { get { return EngineLoop.SceneCount; } }
        public static void Quit() { EngineLoop.QuitRequested = true; }
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Always Android in this stub, whatever the machine, while Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>Hands the script to the web page hosting the player: the Kongregate page stand-in.</summary>
        public static void ExternalEval(string script) { KongregatePage.Eval(script); }

        /// <summary>PERSISTENT_DATA_PATH, else save/ under the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "save") : env;
            }
        }
    }

    /// <summary>Kept in playerprefs.json in the data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> strings;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, string> Strings
        {
            get
            {
                if (strings == null)
                    strings = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                return strings;
            }
        }

        internal static void ClearCache() { strings = null; }

        public static string GetString(string key, string defaultValue) { return Strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Strings[key] = value; Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Strings));
        }
    }

    public enum LogType { Error, Warning }

    /// <summary>One line each on standard error, so standard output stays the player's view.</summary>
    public static class Debug
    {
        private static void Write(string kind, object message)
        {
            var text = (message == null ? "Null" : message.ToString()).Replace("\r\n", " | ").Replace('\n', ' ').Replace('\r', ' ');
            Console.Error.WriteLine("[" + kind + "] " + text);
        }

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
    }

    /// <summary>Game time: each frame lasts EngineLoop.FrameTime.</summary>
    public static class Time
    {
        public static float deltaTime { get { return EngineLoop.FrameTime; } }
        /// <summary>
        /// This is read-only here and always equal to deltaTime, while in Unity fixedDeltaTime can
        /// be set and is separate from the frame time.
        /// </summary>
        public static float fixedDeltaTime { get { return EngineLoop.FrameTime; } }
        public static float realtimeSinceStartup { get { return (float)EngineLoop.gameTime; } }
    }

    public static class Input
    {
        /// <summary>
        /// Only the Cancel button can ever be down here, and only on frames where
        /// EngineLoop.cancelNow is set; any other button name always gives false.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return buttonName == "Cancel" && EngineLoop.cancelNow; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait screen, while Unity gives the size of the real screen or
        /// window.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// <summary>A file:// URL reads the file; others are answered by a registered handler or end with an error
    /// (no network). It completes on a later frame.</summary>
    public sealed class WWW : IDisposable
    {
        /// <summary>Stand-in-only: service stand-ins answer their URLs here (return null when not theirs).</summary>
        public static readonly List<Func<string, byte[]>> Handlers = new List<Func<string, byte[]>>();

        private byte[] data;
        private Texture2D tex;

        public WWW(string url)
        {
            this.url = url;
            EngineLoop.Post(Complete);
        }

        private void Complete()
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    var path = Uri.UnescapeDataString(url.Substring(7));
                    if (File.Exists(path)) data = File.ReadAllBytes(path);
                    else error = "Couldn't open file " + path;
                }
                else
                {
                    data = Handlers.ToArray().Select(h => h(url)).FirstOrDefault(b => b != null);
                    if (data == null) error = "Cannot resolve destination host";
                }
            }
            catch (Exception e) { error = e.Message; }
            isDone = true;
        }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

        public Texture2D texture
        {
            get
            {
                if (tex == null) { tex = new Texture2D(8, 8); if (data != null) tex.LoadImage(data); }
                return tex;
            }
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's Dispose aborts an unfinished request and frees
        /// it.
        /// </summary>
        public void Dispose() { }
    }

    public enum TextureFormat { RGB24 = 3 }

    public sealed class Texture2D : Object
    {
        private byte[] image;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>Keeps the bytes; a PNG also gives the texture its size.</summary>
        public bool LoadImage(byte[] data)
        {
            image = data;
            // Only the first two bytes are checked for PNG, and the size comes from the big-endian
            // IHDR width and height at bytes 16 to 23. Other formats keep the constructor's size,
            // where Unity would decode them.
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            // Returns true for any bytes, even ones that are no image, while Unity returns false
            // when the data can't be decoded.
            return true;
        }

        /// <summary>The kept bytes, or a blank PNG of the texture's size.</summary>
        public byte[] EncodeToPNG() { return image ?? BlankPng(Math.Max(width, 1), Math.Max(height, 1)); }

        private static byte[] BlankPng(int w, int h)
        {
            var raw = new byte[(w * 4 + 1) * h];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[data.Length + 8];
            BE(buf, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            data.CopyTo(buf, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < buf.Length; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            s.Write(buf, 0, buf.Length);
            var c = new byte[4];
            BE(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>Nothing is drawn, so only the texture is kept.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture };
        }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Nothing animates, so parameters have no effect.</summary>
    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetInteger(string name, int value) { }
        public void SetTrigger(string name) { }
    }

    /// <summary>No sound: playing is a state between Play and Stop.</summary>
    public sealed class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public abstract class Collider2D : Behaviour
    {
        private static int serials;
        [NonSerialized] internal readonly int serial = ++serials;
        [NonSerialized] internal int generation;
        public bool isTrigger { get; set; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public sealed class CanvasGroup : Component
    {
        public bool blocksRaycasts { get; set; }
    }
}
