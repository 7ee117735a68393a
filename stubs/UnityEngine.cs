// Stand-in for the Unity engine (its 4.x scripting API): only the members the game's scripts call.
// Nothing is rendered and colliders give no response; Engine.cs runs the frames and prints what a
// player would see or hear.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == b : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static Object Instantiate(Object original)
        {
            Transform t = ((GameObject)original).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = ((GameObject)original).Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (GameObject g in copy.Tree(false))
                g.components.ForEach(Engine.Enable);
            return copy;
        }

        /// <summary>
        /// Casts to GameObject, so passing a component throws, unlike Unity, which destroys just
        /// that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroying.Add((GameObject)obj);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static Object FindObjectOfType(Type type) => Engine.Found(type).FirstOrDefault();

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Found(typeof(T)).Cast<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool kept;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
            Engine.scene.Add(this);
        }

        public Transform transform { get; }

        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag and sends neither OnEnable nor OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Add(new T());
            // Never sends Awake, and during a level load OnEnable waits until the level is laid
            // out. Unity sends both at once.
            Engine.Enable(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>() where T : Component => Tree(true).SelectMany(g => g.components.OfType<T>()).ToArray();

        T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// This object, then its children depth first; with activeOnly, inactive ones and theirs are left out.
        /// </summary>
        internal IEnumerable<GameObject> Tree(bool activeOnly)
        {
            if (activeOnly && !activeSelf)
                yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Tree(activeOnly))
                    yield return g;
        }

        /// <summary>
        /// A scene copy of this object, its components' field values and its children.
        /// </summary>
        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { layer = layer, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            // MemberwiseClone copies fields shallowly, so a copied component that refers to
            // another object in the prefab still points at the prefab's object. Unity redirects
            // such references to the copy.
            foreach (Component c in components.Where(c => !(c is Transform)))
                copy.Add(c.Clone());
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public Rigidbody rigidbody => gameObject.rigidbody;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() where T : Component => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public enum ForceMode
    {
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    /// <summary>
    /// A box of size centred on its transform.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 size;
        public bool isTrigger;
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Component
    {
        float playedAt = float.NegativeInfinity;

        public AudioClip clip;

        public bool isPlaying => Engine.seconds < playedAt + clip.length;

        public void Play()
        {
            playedAt = Engine.seconds;
            Engine.Print(Engine.Path(gameObject) + " sound " + clip.name);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime => Engine.FrameSeconds * timeScale;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static string loadedLevelName => Engine.levels[loadedLevel];

        public static int levelCount => Engine.levels.Length;

        public static void LoadLevel(int index) => Engine.pendingLevel = index;

        public static void LoadLevel(string name) => LoadLevel(Array.IndexOf(Engine.levels, name));

        public static void Quit()
        {
            Engine.running = false;
            Engine.Print("quit");
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Ignores the type argument and returns whatever prefab has the path. Unity returns only
        /// an object of the given type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => Engine.prefabs.GetValueOrDefault(path);
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) => Engine.layers.GetValueOrDefault(layerName, -1);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message.ToString());
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;

        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static float Min(float a, float b) => MathF.Min(a, b);
        public static float Max(float a, float b) => MathF.Max(a, b);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float sqrMagnitude => x * x + y * y;

        public float magnitude => MathF.Sqrt(sqrMagnitude);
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

        public float sqrMagnitude => Dot(this, this);

        public float magnitude => MathF.Sqrt(sqrMagnitude);

        public Vector3 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : new Vector3();

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity => new Quaternion { w = 1f };

        /// <summary>
        /// The game turns only about z: the result turns the y axis onto upwards.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) => AboutZ(MathF.Atan2(-upwards.x, upwards.y) * 180f / MathF.PI);

        internal static Quaternion AboutZ(float degrees) => new Quaternion { z = MathF.Sin(degrees * MathF.PI / 360f), w = MathF.Cos(degrees * MathF.PI / 360f) };

        internal float angleZ => 2f * MathF.Atan2(z, w) * 180f / MathF.PI;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}
