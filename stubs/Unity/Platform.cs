// Stand-in for the Unity engine: platform services (Debug, Random, PlayerPrefs, Application,
// SystemInfo, GUIUtility, WWW, WWWForm) and a few inspector attributes. This is not the real engine,
// only a small plain-.NET version written from what the game scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum SystemLanguage { English, Spanish, Unknown }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }

    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    /// <summary>Every message goes to standard error, one WriteLine each.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Text(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
        static string Text(object message) => message is null ? "Null" : message.ToString();
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// Unity's generator uses its own algorithm, so a given seed yields a different sequence
        /// here than the same seed gives in Unity.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>
        /// NextDouble never returns 1.0, while Unity's Random.value can return both 0.0 and 1.0, so
        /// here the float Range below never reaches max.
        /// </summary>
        public static float value => (float)random.NextDouble();
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = random.NextDouble() * 2.0 * Math.PI, radius = Math.Sqrt(random.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }

    /// <summary>Saved settings, kept in a JSON file: { key: [type, value] }.</summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, object> values;

        /// <summary>
        /// Stub-only: the settings file. Defaults to $SLOTGAME_PREFS, else SlotGame/PlayerPrefs.txt under
        /// the local application data folder. Setting it reloads from the new file on next access.
        /// </summary>
        public static string path
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("SLOTGAME_PREFS");
                return file ??= !string.IsNullOrEmpty(env) ? env
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SlotGame", "PlayerPrefs.txt");
            }
            set
            {
                file = value;
                values = null;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values is null)
                {
                    values = new Dictionary<string, object>();
                    try
                    {
                        if (File.Exists(path))
                        {
                            foreach (KeyValuePair<string, string[]> pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)))
                            {
                                values[pair.Key] = pair.Value[0] == "int" ? int.Parse(pair.Value[1], CultureInfo.InvariantCulture)
                                    : pair.Value[0] == "float" ? float.Parse(pair.Value[1], CultureInfo.InvariantCulture)
                                    : (object)pair.Value[1];
                            }
                        }
                    }
                    catch (Exception e) when (e is IOException || e is JsonException || e is FormatException || e is UnauthorizedAccessException)
                    {
                        Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Dictionary<string, string[]> data = Values.ToDictionary(p => p.Key, p => new[]
            {
                p.Value is int ? "int" : p.Value is float ? "float" : "string",
                Convert.ToString(p.Value, CultureInfo.InvariantCulture),
            });
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static string persistentDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SlotGame");

        /// <summary>
        /// Only Spanish or English comes out here: any other UI culture maps to English, whereas
        /// Unity reports the device's own language, or Unknown when it cannot tell.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "es" ? SystemLanguage.Spanish : SystemLanguage.English;

        /// <summary>
        /// Only prints the address to standard output; unlike Unity, it opens no browser or other
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);

        /// <summary>
        /// Unity closes the application; here it saves PlayerPrefs and only raises
        /// Player.quitRequested, which stops Player.Run while the process itself goes on.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Player.quitRequested = true;
        }
    }

    public static class SystemInfo
    {
        static string deviceId;

        /// <summary>Stable on one machine: SHA-1 of /etc/machine-id, else of the machine and user names.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId is null)
                {
                    string source;
                    try
                    {
                        source = File.ReadAllText("/etc/machine-id");
                    }
                    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                    {
                        source = Environment.MachineName + Environment.UserName;
                    }
                    deviceId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(source))).ToLowerInvariant();
                }
                return deviceId;
            }
        }

        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string deviceModel => "PC";
    }

    /// <summary>
    /// Unlike Unity, systemCopyBuffer never touches the operating system clipboard: other programs
    /// neither see what is set here nor supply what is read.
    /// </summary>
    public static class GUIUtility
    {
        /// <summary>The clipboard, kept in memory.</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class WWWForm
    {
        /// <summary>Stub-only: the fields in the order they were added.</summary>
        public readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>A real HTTP GET, or a form POST, started at once on a background task.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        string body = "";
        byte[] data = new byte[0];
        string failure;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Interlocked.Increment(ref Player.pending);
            _ = Send(form);
        }

        async Task Send(WWWForm form)
        {
            try
            {
                using HttpResponseMessage response = form is null
                    ? await client.GetAsync(url).ConfigureAwait(false)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                body = Encoding.UTF8.GetString(data);
                if (!response.IsSuccessStatusCode)
                {
                    failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            finally
            {
                done = true;
                Interlocked.Decrement(ref Player.pending);
            }
        }

        public string url { get; }
        public bool isDone => done;
        public string text => done ? body : "";
        public byte[] bytes => done ? data : new byte[0];
        /// <summary>Null after a 2xx answer; else the status line or the failure message.</summary>
        public string error => done ? failure : null;
        /// <summary>
        /// Empty: in Unity, Dispose aborts an unfinished request, but here the background send
        /// keeps running to its end.
        /// </summary>
        public void Dispose() { }
    }
}
