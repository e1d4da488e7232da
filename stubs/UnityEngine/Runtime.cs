// Stand-in for Unity's runtime services: Time, Debug, Application, Screen, Input, Physics (no
// geometry: casts hit nothing), settings, Resources, scenes, WWW over HttpClient, and the plain
// components the scripts touch (textures, materials, renderers, rigidbodies, colliders, audio).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.now; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            // Unity keeps the message as is and gives it error severity; this stub writes it to
            // the same log as Log behind an "Error: " prefix.
            Engine.Log("Error: " + message);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static int loadedLevel { get { return Engine.loadedLevel; } }

        public static string persistentDataPath
        {
            get
            {
                // Unity derives this path from the company and product names; here an environment
                // variable sets it, or else a folder under local application data.
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "drift-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                // Unity reports the operating system's language; here an environment variable
                // names it, and a missing or unknown name gives English.
                return Enum.TryParse(Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE"), out language) ? language : SystemLanguage.English;
            }
        }

        public static void OpenURL(string url)
        {
            // This is only logged, whereas Unity opens the URL with the system's handler.
            Engine.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.Log("Quit");
            Engine.QuitRequested = true;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return Engine.LoadScene(levelName, true);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            // Unity applies a new resolution when the current frame ends; here the sizes change at
            // once, and the fullscreen flag and refresh rate are ignored.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum KeyCode
    {
        Escape, E, X
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();

        // The host presses a key for the next frame.
        public static void Press(KeyCode key)
        {
            nextKeys.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            // This always returns 0, whereas Unity reads the named axis from its input settings.
            return 0f;
        }

        public static string[] GetJoystickNames()
        {
            return new string[0];
        }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
    }

    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color fogColor { get; set; }
    }

    public static class QualitySettings
    {
        public static int level { get; private set; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.LoadResource(path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found = Engine.LoadResource(path);
            if (found is GameObject go && !systemTypeInstance.IsInstanceOfType(go))
                return go.GetComponent(systemTypeInstance);
            return found;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    // A real HTTP GET (HttpClient honours http_proxy); a waiting coroutine blocks on it.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> download;
        string failure;

        public WWW(string url)
        {
            download = Fetch(url);
        }

        async Task<byte[]> Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(new Uri(url)).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
                return new byte[0];
            }
        }

        public bool isDone
        {
            get
            {
                // Unity's isDone is false while the download runs; here it blocks until the
                // request ends and then gives true.
                download.Wait();
                return true;
            }
        }

        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? download.Result : null; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                Texture2D result = new Texture2D(8, 8);
                result.LoadImage(bytes);
                return result;
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        /// <summary>
        /// Unity copies screen pixels into the texture here; this body, like Apply's, is empty.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // Takes the size from a PNG header; the pixels themselves are not decoded (no renderer).
        public bool LoadImage(byte[] data)
        {
            // JPEG data, which Unity also loads, gives false here.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            Color color;
            return colors.TryGetValue(propertyName, out color) ? color : Color.white;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 offset;
            return offsets.TryGetValue(propertyName, out offset) ? offset : new Vector2(0, 0);
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        [NonSerialized] bool instanced;

        // As in Unity, the first read makes this renderer's own copy of its material.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                    instanced = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        double playedAt = -1;

        public bool isPlaying
        {
            get { return playedAt >= 0 && (clip == null || Engine.now < playedAt + clip.length); }
        }

        public void Play()
        {
            playedAt = Engine.now;
        }

        public void Stop()
        {
            playedAt = -1;
        }

        /// <summary>
        /// Unity plays the clip at the position through a temporary audio source; here nothing
        /// plays.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Unity returns false for a name that is not an exposed mixer parameter; here every
            // name is stored and true is returned.
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName, false);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(Engine.SceneName(sceneBuildIndex), false);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.LoadScene(sceneName, mode == LoadSceneMode.Additive);
        }
    }
}

// The scripts import these namespaces without using them; a namespace exists once it holds a type.
namespace UnityEngine.Analytics
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    internal static class Placeholder
    {
    }
}
