// Plain stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the
// members that src/, example/ and tests/ call. It keeps the loaded scene's objects in memory and runs the
// player loop one frame at a time when the host asks (PlayerLoop.RunFrame). Nothing is drawn, no physics
// is simulated (the host reports collisions and triggers) and no sound is played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public enum KeyCode
    {
        Space
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", x, y, z);
    }

    /// <summary>Holds the Euler angles it was made from; no rotation maths.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion {eulerAngles = new Vector3(x, y, z)};
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int) Math.Round(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// The result here never reaches max, because NextDouble stays below 1, while Unity's float
        /// Range includes max; the int Range excludes max in both.
        /// </summary>
        public static float Range(float min, float max) => min + (float) random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time;
        public static float realtimeSinceStartup;
    }

    /// <summary>What the host sets for the next frame; PlayerLoop.RunFrame clears it after that frame.</summary>
    public static class Input
    {
        public static bool mouseButtonDown;
        public static Vector3 mousePosition;
        /// <summary>
        /// Only button 0 can be pressed here, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;

        // The host has no keyboard.
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 in this stub, while Unity reports the current screen width in pixels; the
        /// host's tap positions are derived from it.
        /// </summary>
        public static int width = 1080;
    }

    /// <summary>Saved values, kept in memory only.</summary>
    public static class PlayerPrefs
    {
        public static readonly SortedDictionary<string, object> values = new();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Physics
    {
        internal static readonly HashSet<(int, int)> ignored = new();

        static (int, int) Pair(int layer1, int layer2) => (Math.Min(layer1, layer2), Math.Max(layer1, layer2));

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
                ignored.Add(Pair(layer1, layer2));
            else
                ignored.Remove(Pair(layer1, layer2));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains(Pair(layer1, layer2));
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Clones the object with its children and components, keeping its active state.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = original.Clone(parent);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Wake();
            return copy;
        }

        /// <summary>
        /// Here the object and its children are removed at once, a component argument is ignored,
        /// and no OnDisable or OnDestroy is called. Unity delays destruction until after the
        /// current frame's updates, removes a component it is given, and calls those methods.
        /// </summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.Remove();
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            PlayerLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool destroyed;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform {gameObject = this});
            PlayerLoop.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform) components[0];

        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T {gameObject = this};
            components.Add(component);
            component.Refresh();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Calls the method on every script of this object, whatever its visibility.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // Scripts here receive the message even on an inactive object, whereas Unity sends no
            // message to an inactive object.
            var received = false;
            foreach (var script in GetComponents<MonoBehaviour>())
            {
                received |= script.Call(methodName, value);
            }

            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindWithTag(string tag) => PlayerLoop.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        internal IEnumerable<GameObject> Tree() => new[] {this}.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree()));

        internal void Wake()
        {
            foreach (var component in Tree().SelectMany(g => g.components).ToList())
            {
                component.Refresh();
            }
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name) {tag = tag, layer = layer, activeSelf = activeSelf};
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            foreach (var component in components.Skip(1))
            {
                // A member-wise copy keeps references that point at the original's children and
                // components, whereas Unity's Instantiate remaps references inside the copied
                // hierarchy to the new copies.
                var clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }

            foreach (var child in transform.children.ToList())
            {
                child.gameObject.Clone(copy.transform);
            }

            return copy;
        }

        internal void Remove()
        {
            foreach (var g in Tree().ToList())
            {
                g.destroyed = true;
                PlayerLoop.objects.Remove(g);
                foreach (var script in g.GetComponents<MonoBehaviour>())
                {
                    script.live = false;
                    PlayerLoop.invokes.RemoveAll(c => c.target == script);
                }
            }

            transform.parent = null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        /// <summary>A member-wise copy, bound by the caller to the new object.</summary>
        internal virtual Component Copy() => (Component) MemberwiseClone();

        internal virtual void Refresh()
        {
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion rotation;
        public Vector3 localScale = Vector3.one;

        /// <summary>The parent's position plus localPosition.</summary>
        public Vector3 position
        {
            // Only the parent's position is added here; unlike Unity, a parent's rotation and
            // scale do not affect a child's world position.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                Refresh();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        internal bool awoken, live, started;

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            PlayerLoop.invokes.Add(new PlayerLoop.Pending {target = this, method = methodName, time = Time.time + time, repeat = repeatRate});

        public void CancelInvoke(string methodName) => PlayerLoop.invokes.RemoveAll(c => c.target == this && c.method == methodName);

        internal override Component Copy()
        {
            var copy = (MonoBehaviour) base.Copy();
            copy.awoken = copy.live = copy.started = false;
            return copy;
        }

        /// <summary>Awake once its object is first active, then OnEnable / OnDisable as it goes live or not;
        /// held back while a scene is being built.</summary>
        internal override void Refresh()
        {
            if (SceneManager.loading || gameObject.destroyed)
                return;
            if (!awoken && gameObject.activeInHierarchy)
            {
                awoken = true;
                Call("Awake");
            }

            var now = awoken && enabled && gameObject.activeInHierarchy;
            if (now != live)
            {
                live = now;
                Call(now ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>Calls a method of this script by name, as the engine does; an exception is printed, as
        /// the engine logs it, and the loop goes on.</summary>
        internal bool Call(string method, object value = null)
        {
            if (!methods.TryGetValue((GetType(), method), out var info))
            {
                for (var type = GetType(); info == null && type != null; type = type.BaseType)
                {
                    info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1);
                }

                methods[(GetType(), method)] = info;
            }

            if (info == null)
                return false;
            try
            {
                info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : new[] {value}, null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            return true;
        }
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    /// <summary>Has no clips: it only records the state it is told to play and the parameters it is set.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state = "";
        public HashSet<string> triggers = new();
        public Dictionary<string, bool> bools = new();

        /// <summary>
        /// A trigger stays set here until ResetTrigger, because nothing consumes it, whereas Unity
        /// clears a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

        internal override Component Copy()
        {
            var copy = (Animator) base.Copy();
            copy.triggers = new HashSet<string>(triggers);
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        public AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name) => state == name;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip {name = name, length = (float) lengthSamples / frequency};
    }

    /// <summary>Plays nothing: while playing, its time advances with the frames and stops at the clip's end.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (time >= clip.length)
                time = 0;
            isPlaying = true;
        }

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        internal void Advance(float seconds)
        {
            if (!isPlaying)
                return;
            time = Math.Min(time + seconds, clip.length);
            isPlaying = time < clip.length;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Sprite : Object
    {
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new();
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var value) ? value : new Vector2();
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>The host's entry to the engine: the loaded scene's objects and the player loop.</summary>
    public static class PlayerLoop
    {
        internal class Pending
        {
            public MonoBehaviour target;
            public string method;
            public float time, repeat;
        }

        internal static readonly List<Pending> invokes = new();

        /// <summary>Every object of the loaded scene, active or not, in the order made.</summary>
        public static readonly List<GameObject> objects = new();

        /// <summary>A new start of the player: no objects or pending invokes, clocks, time scale, saved values
        /// and layer collisions as new.</summary>
        public static void Reset()
        {
            DropScene();
            invokes.Clear();
            PlayerPrefs.DeleteAll();
            Physics.ignored.Clear();
            Time.timeScale = 1;
            Time.time = Time.realtimeSinceStartup = 0;
        }

        /// <summary>Removes every object, each root with its children once.</summary>
        internal static void DropScene()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList())
            {
                g.Remove();
            }
        }

        /// <summary>One frame of the given length: Start where due, Update, due invokes (on scaled time), audio time.</summary>
        public static void RunFrame(float seconds)
        {
            Time.realtimeSinceStartup += seconds;
            Time.time += seconds * Time.timeScale;
            var scripts = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var script in scripts.Where(s => s.live && !s.started))
            {
                script.started = true;
                script.Call("Start");
            }

            foreach (var script in scripts.Where(s => s.live && s.started))
            {
                script.Call("Update");
            }

            var due = Time.timeScale > 0 ? invokes.Where(c => c.time <= Time.time).OrderBy(c => c.time).ToList() : new List<Pending>();
            foreach (var call in due.Where(c => invokes.Contains(c)))
            {
                if (call.repeat > 0)
                    call.time += call.repeat;
                else
                    invokes.Remove(call);
                call.target.Call(call.method);
            }

            foreach (var audio in Object.FindObjectsOfType<AudioSource>())
            {
                audio.Advance(seconds);
            }

            Input.mouseButtonDown = false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    /// <summary>Runs from 0 to 1, so its normalized value is its value.</summary>
    public class Slider : Component
    {
        /// <summary>
        /// Not clamped here, whereas Unity's Slider clamps its value between minValue and maxValue,
        /// 0 and 1 by default.
        /// </summary>
        public float value;
        public float normalizedValue => value;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    /// <summary>Loading drops every object of the old scene and raises sceneLoaded, which the host answers by
    /// building the new scene's objects; their Awake and OnEnable follow once it is built.</summary>
    public static class SceneManager
    {
        /// <summary>The scenes in the build, by build index; the host fills it.</summary>
        public static readonly List<string> scenesInBuild = new();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static bool loading;
        static Scene active;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => LoadScene(scenesInBuild[sceneBuildIndex]);

        public static void LoadScene(string sceneName)
        {
            // The load completes inside this call, whereas Unity's LoadScene finishes in the next
            // frame. Unity also raises sceneLoaded after the new objects' Awake and OnEnable, not
            // before them.
            PlayerLoop.DropScene();
            active = new Scene {name = sceneName, buildIndex = scenesInBuild.IndexOf(sceneName)};
            loading = true;
            try
            {
                sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            }
            finally
            {
                loading = false;
            }

            foreach (var component in PlayerLoop.objects.SelectMany(g => g.components).ToList())
            {
                component.Refresh();
            }
        }
    }
}
