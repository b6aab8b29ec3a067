// A plain stand-in for the Unity engine's objects, written for the game scripts in src/:
// not the engine. GameObjects hold components; screen and speakers are lines of text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>False for null and for what Destroy has removed.</summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>Removed at the end of the frame.</summary>
        public static void Destroy(Object o) => Engine.doomed.Add(o);

        /// <summary>A copy, with copies of its components, into the running scene.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                k.started = false;
                copy.components.Add(k);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name => gameObject.name;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public void Translate(Vector3 translation) => position += translation;
        public void Rotate(Vector3 axis, float angle) => rotation.z += angle * axis.z;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool flipX;
    }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D();
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
    }

    public class GUIStyle { }

    /// <summary>The screen: the labels drawn this frame, which the host reads.</summary>
    public static class GUI
    {
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
        public static void DrawTexture(Rect position, Texture2D image, ScaleMode scaleMode, bool alphaBlend) { }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => state == name;
    }

    public class Animator : Component
    {
        /// <summary>Set by the scene: each state with its clip length and the bool parameter and value
        /// that select it (null: always); the first match wins.</summary>
        public (string state, float length, string parameter, bool value)[] controller;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimatorStateInfo current;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public void SetBool(string name, bool value) => bools[name] = value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => current;

        internal void Advance()
        {
            var pick = controller.First(s => s.parameter == null || GetBool(s.parameter) == s.value);
            if (current.IsName(pick.state)) current.normalizedTime += Time.deltaTime / pick.length;
            else current = new AnimatorStateInfo { state = pick.state };
        }
    }

    public class AudioClip : Object { }

    /// <summary>The speakers: each sound is one printed line.</summary>
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Console.WriteLine("sound: play " + name); }
        public void Stop() { isPlaying = false; Console.WriteLine("sound: stop " + name); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) =>
            Console.WriteLine($"sound: play {(clip ? clip.name : "nothing")} at {position}");
    }

    public static class Resources
    {
        /// <summary>A clip where the Resources folder beside the build has a file of that name.</summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            return Directory.Exists(folder) && Directory.GetFiles(folder, path + ".*").Length > 0 ? new AudioClip { name = path } : null;
        }
    }

    /// <summary>The host sets which keys are held.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> last = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene set-ups, registered by the host.</summary>
        public static readonly List<Action> scenes = new List<Action>();
        internal static int pending = -1;
        /// <summary>Takes effect at the start of the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}
