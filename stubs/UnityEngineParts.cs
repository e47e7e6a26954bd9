// Stand-in for Unity's engine: time, input, app services, prefs, camera, physics, rendering, audio, WWW and Social.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.log.Add(message == null ? "Null" : message.ToString());
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 720 x 1280 here, while Unity reports the real screen or window
        /// size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Application
    {
        /// <summary>
        /// These are fixed strings, where Unity reads them from the player settings.
        /// </summary>
        public static string productName => "Block Puzzle";
        public static string identifier => "com.example.blockpuzzle";
        public static string persistentDataPath { get; internal set; } = "";
        public static void Quit() => Engine.quitRequested = true;
        /// <summary>
        /// Only logged: unlike Unity, no browser or other app is opened.
        /// </summary>
        public static void OpenURL(string url) => Engine.log.Add("OpenURL: " + url);
    }

    // Kept in memory; read from the data folder at Engine.Reset, written by Save (and on quit).
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);

        public static void Save()
        {
            if (string.IsNullOrEmpty(Application.persistentDataPath)) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, prefs.Select(p => p.Value is int i ? "i\t" + B64(p.Key) + "\t" + i.ToString(CultureInfo.InvariantCulture)
                : p.Value is float f ? "f\t" + B64(p.Key) + "\t" + f.ToString("R", CultureInfo.InvariantCulture)
                : "s\t" + B64(p.Key) + "\t" + B64((string)p.Value)));
        }

        internal static void Load()
        {
            prefs.Clear();
            if (string.IsNullOrEmpty(Application.persistentDataPath) || !File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Encoding.UTF8.GetString(Convert.FromBase64String(p[1]));
                if (p[0] == "i") prefs[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                else if (p[0] == "f") prefs[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
                else prefs[key] = Encoding.UTF8.GetString(Convert.FromBase64String(p[2]));
            }
        }

        static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? ""));
    }

    public static class Resources
    {
        // Each path's prefab asset is built once and then returned again, as Unity does.
        public static Object Load(string path)
        {
            if (Engine.assets.TryGetValue(path, out GameObject asset)) return asset;
            if (!Engine.resources.TryGetValue(path, out Func<GameObject> build)) return null;
            asset = Engine.Prefab(build);
            Engine.assets[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            return o as T ?? (o as GameObject)?.GetComponent(typeof(T)) as T;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Touch[] touches => Engine.touches.ToArray();
        public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
    }

    // Orthographic, looking along +z, filling the 720 x 1280 screen.
    public class Camera : Behaviour
    {
        internal static Camera cached;
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                if (cached == null || !cached.isActiveAndEnabled || cached.tag != "MainCamera")
                {
                    cached = Engine.comps.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.isActiveAndEnabled && c.tag == "MainCamera");
                }
                return cached;
            }
        }

        /// <summary>
        /// Unlike Unity, this ignores the camera's rotation and takes its aspect from the fixed
        /// screen size, so it matches only an unrotated orthographic camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2f, w = h * aspect;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2f, w = h * aspect;
            return new Vector3(((p.x - c.x) / w + 0.5f) * Screen.width, ((p.y - c.y) / h + 0.5f) * Screen.height, p.z - c.z);
        }

        /// <summary>
        /// Unlike Unity, whose orthographic ray starts on the near clip plane and points along the
        /// camera's forward axis, this ray starts at the camera's own z and always points along
        /// world +z.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        // Hits enabled BoxColliders on active objects whose world box holds the ray's x/y; the nearest in z wins.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (BoxCollider b in Engine.comps.OfType<BoxCollider>())
            {
                if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                Vector3 c = b.transform.TransformPoint(b.center);
                Vector3 s = Vector3.Scale(b.transform.lossyScale, b.size) * 0.5f;
                // Unlike Unity, this ignores the ray's direction and the collider's rotation, so
                // boxes behind the origin in z are hit too, and a box holding the origin is hit at
                // distance 0, where Unity skips it.
                if (Math.Abs(ray.origin.x - c.x) > Math.Abs(s.x) || Math.Abs(ray.origin.y - c.y) > Math.Abs(s.y)) continue;
                float d = Math.Max(0f, Math.Abs(c.z - ray.origin.z) - Math.Abs(s.z));
                if (d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = b, point = new Vector3(ray.origin.x, ray.origin.y, c.z - Math.Abs(s.z)), distance = d };
                }
            }
            return best < float.MaxValue;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        public Bounds bounds
        {
            get
            {
                Vector3 c = transform.TransformPoint(offset);
                // The size comes from lossyScale alone, so a rotated box still gives an unrotated
                // box here, while Unity returns the world box around the rotated collider.
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0f));
            }
        }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled { get; set; } = true;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is dropped here; Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size of PNG data; JPEG data is taken with its size unread; false for anything else.
        public bool LoadImage(byte[] data)
        {
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = Be(data, 16) << 16 | Be(data, 18);
                height = Be(data, 20) << 16 | Be(data, 22);
                return true;
            }
            return data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
        }

        static int Be(byte[] d, int i) => d[i] << 8 | d[i + 1];
    }

    // Loads at once: http(s), or a file (relative paths against persistentDataPath).
    public class WWW : IDisposable
    {
        public string url { get; }
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    using (HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                    {
                        bytes = http.GetByteArrayAsync(url).GetAwaiter().GetResult();
                    }
                }
                else
                {
                    string path = url.StartsWith("file://") ? url.Substring(7) : url;
                    bytes = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, path));
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public Texture2D texture
        {
            get
            {
                // As in Unity, data that is no picture gives a small placeholder texture.
                Texture2D t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose()
        {
        }
    }

    public class Animator : Behaviour
    {
        public string lastState;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Only records the state name: layer and normalizedTime are ignored and nothing animates,
        /// unlike Unity.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => lastState = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying never turns false again here, while in Unity it does once the system has
        /// finished.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    // Silent: a clip "plays" for its length in game time; each play is logged as "Sound: <clip>".
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        bool playing;
        float end;

        public bool isPlaying => playing && (loop || Engine.time < end);

        public void Play()
        {
            if (clip == null || !Audible()) return;
            playing = true;
            end = Engine.time + clip.length;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) Audible(oneShot);
        }

        bool Audible(AudioClip sound = null)
        {
            if (!isActiveAndEnabled) return false;
            Engine.log.Add("Sound: " + (sound ?? clip).name);
            return true;
        }

        // Play on awake starts after the frame's Start calls, so a source that a Start switches off stays silent.
        void OnEnable()
        {
            if (playOnAwake && clip != null) Engine.Later(Play);
        }

        void OnDisable() => playing = false;
    }

    public class Canvas : Behaviour
    {
    }

    // Sign-in stand-in: there is no account on this machine, so every request is refused on the next frame.
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback) => Engine.Later(() => callback?.Invoke(false));

        class LocalUser : ILocalUser
        {
            public bool authenticated => false;

            public void Authenticate(Action<bool> callback)
            {
                Engine.Later(() =>
                {
                    Engine.log.Add("Social: sign-in refused");
                    callback?.Invoke(false);
                });
            }
        }
    }
}
