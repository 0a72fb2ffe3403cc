// Stand-in for the Unity engine. It is not Unity: it holds only the members that src/ calls, plus the
// knobs a host needs (GameObject.all and components, MonoBehaviour.RunFrame, Resources.root, Time.time,
// Input.touches). No sound is made and there is no clipboard: AudioSource and GUIUtility only hold
// what they are given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object o) { return (object)o != null; }

        public static Object FindObjectOfType(Type type)
        {
            return GameObject.all.SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class GameObject : Object
    {
        /// <summary>The live GameObjects, in the order they were made.</summary>
        public static readonly List<GameObject> all = new List<GameObject>();
        public readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
        }

        /// <summary>Binds the component and calls its Awake at once, as the engine does.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { name = name, gameObject = this };
            components.Add(c);
            MonoBehaviour.Call(c, "Awake");
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        static readonly List<KeyValuePair<float, Action>> due = new List<KeyValuePair<float, Action>>();
        bool started;

        internal static void Call(Component c, string method)
        {
            MethodInfo m = c is MonoBehaviour ? c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            if (m != null)
                m.Invoke(c, null);
        }

        public void Invoke(string methodName, float time)
        {
            due.Add(new KeyValuePair<float, Action>(Time.time + time, () => Call(this, methodName)));
        }

        /// <summary>Runs the routine to its first yield now, and each later part when its WaitForSeconds is over.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                due.Add(new KeyValuePair<float, Action>(Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), () => StartCoroutine(routine)));
        }

        /// <summary>
        /// The host's frame: moves Time.time on by seconds, calls Start once and then Update on each live
        /// MonoBehaviour, then runs the Invokes and coroutine parts that are due, earliest first.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            Time.time += seconds;
            foreach (MonoBehaviour m in GameObject.all.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()))
            {
                if (!m.started)
                {
                    m.started = true;
                    Call(m, "Start");
                }
                Call(m, "Update");
            }
            List<KeyValuePair<float, Action>> now = due.Where(d => d.Key <= Time.time).OrderBy(d => d.Key).ToList();
            due.RemoveAll(now.Contains);
            now.ForEach(d => d.Value());
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        bool playing;
        float startTime;

        /// <summary>True from Play, when there is a clip, until Stop, or until the clip's length has passed unless it loops.</summary>
        public bool isPlaying { get { return playing && (loop || Time.time < startTime + clip.length); } }

        public void Play()
        {
            playing = clip;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public static class Resources
    {
        /// <summary>The Resources folder on disk; the host sets it.</summary>
        public static string root = "Resources";

        public static Object Load(string path)
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
            return file == null ? null : Read(file);
        }

        /// <summary>The folder's files in name order.</summary>
        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(root, path);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(Read).ToArray() : new Object[0];
        }

        /// <summary>A .wav file is an AudioClip whose length comes from its 44-byte header; any other file a plain Object.</summary>
        static Object Read(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (Path.GetExtension(file).ToLower() != ".wav")
                return new Object { name = name };
            byte[] b = File.ReadAllBytes(file);
            return new AudioClip { name = name, length = BitConverter.ToInt32(b, 40) / (float)BitConverter.ToInt32(b, 28) };
        }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class UnityException : Exception
    {
    }

    public class ContextMenuAttribute : Attribute
    {
        public ContextMenuAttribute(string itemName) { }
    }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>The touches of this frame; the host sets them.</summary>
        public static Touch[] touches = new Touch[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Component
    {
        public AnimationClip clip;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>The state of the clip of that name; it keeps its speed.</summary>
        public AnimationState this[string name]
        {
            get
            {
                if (!states.ContainsKey(name))
                    states[name] = new AnimationState();
                return states[name];
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
