// Stand-in for the Unity engine (UnityEngine with its UI, EventSystems and SceneManagement parts), which cannot be had here.
// It holds only the members that the game calls, and Engine.Step: the engine's frame loop, which the host drives.
// Colliders are boxes aligned with the axes; a rotation keeps its Euler angles and turns `forward` about y only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This stub only sets the flag; Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null) return component;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.Where(c => c.gameObject.activeSelf)
                .SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);
    }

    // The engine's frame loop: Start once, then Update each frame on active, enabled MonoBehaviours; coroutines on simulated time.
    public static class Engine
    {
        class Coroutine { public IEnumerator routine; public int frame; public float time; }
        static List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static int frameCount;

        public static void Reset()
        {
            GameObject.all.Clear();
            coroutines.Clear();
            started.Clear();
            frameCount = 0;
            Time.time = 0;
            Input.Clear();
            SceneManagement.SceneManager.loadedScene = null;
        }

        internal static void StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine };
            coroutines.Add(c);
            Resume(c);
        }

        static void Resume(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            c.frame = frameCount + 1;
            c.time = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        public static void Step(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> live = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour b in live.Where(b => started.Add(b)).ToList()) Call(b, "Start");
            foreach (MonoBehaviour b in live)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (frameCount >= c.frame && Time.time >= c.time - 1e-4f) Resume(c);
            }
            Input.Clear();
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m?.Invoke(b, null) is IEnumerator routine) b.StartCoroutine(routine);
        }
    }

    public class Transform : Component
    {
        Vector3 local;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Quaternion rotation;

        public Vector3 position
        {
            // Adds the local offset to the parent's position and ignores the parent's rotation and
            // scale, unlike Unity, where a child's world position follows its parent's rotation
            // and scale as well.
            get => parentTransform == null ? local : parentTransform.position + local;
            set => local = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 kept = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = kept;
            }
        }

        public Vector3 forward
        {
            get
            {
                double y = rotation.eulerAngles.y * Math.PI / 180;
                return new Vector3((float)Math.Sin(y), 0, (float)Math.Cos(y));
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.#}, {y:0.#}, {z:0.#})";
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
    }

    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal Vector3 min => transform.position + center - size * 0.5f;
        internal Vector3 max => transform.position + center + size * 0.5f;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (d == 0)
                    {
                        if (o < c.min[i] || o > c.max[i]) near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (c.min[i] - o) / d, t2 = (c.max[i] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    maxDistance = near;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, transform = c.transform };
                }
            }
            return hitInfo.transform != null;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) =>
            Object.FindObjectsOfType<Collider>().Where(c => Enumerable.Range(0, 3).All(i =>
                c.min[i] <= center[i] + halfExtents[i] && c.max[i] >= center[i] - halfExtents[i])).ToArray();
    }

    public class Camera : Behaviour
    {
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();

        // Looks straight down: screen x, y are world x, z.
        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(new Vector3(position.x, transform.position.y, position.y), new Vector3(0, -1, 0));
    }

    public enum KeyCode { Tab }

    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool clicked;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && clicked;

        public static void PressKey(KeyCode key) => keys.Add(key);

        public static void Click(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            clicked = true;
        }

        internal static void Clear()
        {
            keys.Clear();
            clicked = false;
        }
    }

    public static class Screen
    {
        public static bool lockCursor;
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip lastPlayed;
        /// <summary>
        /// This stub only records the clip; Unity plays the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => lastPlayed = clip;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        /// <summary>
        /// This stub only sets the flag; Unity also emits particles.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float time, deltaTime;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and are lost when the process ends, unlike Unity, which saves
        /// PlayerPrefs to disk.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int? loadedScene;
        /// <summary>
        /// This stub only records the index, and every object in GameObject.all stays; Unity
        /// unloads the current scene and loads the scene at that build index.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => loadedScene = sceneBuildIndex;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        /// <summary>
        /// This stub always returns false; Unity reports whether the pointer is over a UI object
        /// that the event system handles.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour { }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
