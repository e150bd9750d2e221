// Stand-in for the Unity engine's devices and services, which can't be had here: cameras,
// renderers, textures, particles, sound, the event system, scenes, resources and the log. Nothing
// is drawn or heard; each keeps the state that the scripts set and read.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material own;

        public Material material
        {
            get { return own ?? (own = new Material()); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5;
        public float startWidth = 1;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        int Index(int x, int y)
        {
            return ((y % height + height) % height) * width + (x % width + width) % width;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[Index(x, y)] = color;
        }

        /// <summary>
        /// Does nothing here; in Unity, Apply uploads the pixels set so far to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// A TextAsset is read from the file of that name (any extension) under the output's
        /// Resources folder. Anything else is art, which isn't here: it comes back as a blank
        /// placeholder of that name (a GameObject inactive, so that clones of it start hidden).
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset)
            {
                return (T)asset;
            }
            string assetName = Path.GetFileName(path);
            if (typeof(T) == typeof(TextAsset))
            {
                string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, assetName + ".*") : new string[0];
                if (files.Length == 0)
                {
                    return null;
                }
                asset = new TextAsset { text = File.ReadAllText(files[0]) };
            }
            else if (typeof(T) == typeof(GameObject))
            {
                // A GameObject, or any other type that is not text, comes back even where no asset
                // exists, while Unity's Load returns null for a missing path.
                var go = new GameObject(assetName);
                go.SetActive(false);
                asset = go;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(typeof(T), true);
            }
            asset.name = assetName;
            loaded[key] = asset;
            return (T)asset;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            // The context is dropped here; Unity's console uses it to highlight that object.
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            Console.WriteLine("Line " + start + " -> " + end);
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }

    public static class LayerMask
    {
        static List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>The built-in layers, and the project's own taken in the order first asked for.</summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.Contains(layerName))
            {
                // An unknown name gets a new index here, while Unity returns -1 for a layer not
                // defined in the project.
                layers.Add(layerName);
            }
            return layers.IndexOf(layerName);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Nothing is drawn, so a screen point is taken in the canvas's own units.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static Scene active;

        public static void LoadScene(string sceneName)
        {
            // Only the name changes here; Unity also unloads the current scene's objects and loads
            // the named scene's objects.
            active.name = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        GameObject selected;

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        void OnEnable()
        {
            current = this;
        }
    }
}
