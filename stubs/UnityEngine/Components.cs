// Stand-in for Unity's engine API: the components and assets the game uses. Art and sound are blank:
// a Material, Sprite, Texture or AudioClip is a placeholder, and nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>
        /// In Unity mainTexture reads and writes the material's main texture property, so it
        /// matches GetTexture of that name; here it is a separate field that SetTexture and
        /// GetTexture never touch.
        /// </summary>
        public Texture mainTexture { get; set; }
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => properties.TryGetValue(name, out object value) ? value as Texture : null;
        public void SetColor(string name, Color value) => properties[name] = value;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Playing only sets the flag, which stays true until Stop, whereas Unity clears isPlaying
        /// once a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public Material material;
        // Nothing is instanced here: the shared material is the material.
        public Material sharedMaterial => material;
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        // Top-down stand-in: a screen point is taken as an offset on the ground from the camera, looking along its forward.
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position + new Vector3(position.x, 0, position.y), transform.forward);
    }

    public class Canvas : Behaviour { }

    public class Collider : Component { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Every operation reports done at once here, while in Unity it turns true only when the
        /// work, such as a scene load, has finished.
        /// </summary>
        public virtual bool isDone => true;
    }

    public enum KeyCode
    {
        None, Return, Escape, Tab, LeftShift, DownArrow,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5,
        A, D, E, R, S, T, W
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>();
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static readonly HashSet<string> pressedOnce = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        /// <summary>
        /// Returns the same value as GetAxis in this stub; Unity's GetAxisRaw skips the smoothing
        /// that GetAxis applies.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetMouseButton(int button) => held.Contains("Mouse " + button);
        public static bool GetMouseButtonDown(int button) => down.Contains("Mouse " + button);
        public static Vector3 mousePosition => new Vector3(GetAxis("Mouse X"), GetAxis("Mouse Y"), 0);
        public static Vector2 mouseScrollDelta => new Vector2(0, GetAxis("Mouse ScrollWheel"));

        internal static void EndFrame()
        {
            down.Clear();
            held.ExceptWith(pressedOnce);
            pressedOnce.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string dataPath { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static string streamingAssetsPath { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => World.LoadScene(sceneName);

        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (KeyValuePair<string, (int index, Action build)> scene in World.scenes)
            {
                if (scene.Value.index == sceneBuildIndex) World.LoadScene(scene.Key);
            }
        }

        public static Scene GetActiveScene() => new Scene { name = World.sceneName, buildIndex = World.sceneIndex };
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Unlike Unity's Slider, which clamps value between its minValue and maxValue, this field
        /// takes any number.
        /// </summary>
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = new UnityEngine.Color(1, 1, 1, 1);
    }

    public class TextMeshPro : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public class VolumeParameter<T>
    {
        public T value;
        public bool overrideState;
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.Find(c => c is T) as T;
            return component != null;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public enum DepthOfFieldMode { Off, Gaussian, Bokeh }

    public sealed class DepthOfField : VolumeComponent
    {
        public VolumeParameter<DepthOfFieldMode> mode = new VolumeParameter<DepthOfFieldMode>();
        public VolumeParameter<float> focalLength = new VolumeParameter<float>();
    }
}
