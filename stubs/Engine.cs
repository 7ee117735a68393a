// Stand-in for the Unity engine's player loop: the host hands it the levels, prefabs and layer names,
// then runs frames of 0.02 s. Each frame starts what has not started, sends FixedUpdate, moves the
// bodies and sends OnTriggerEnter, sends Update and LateUpdate, then destroys and loads what was asked for. What a
// player would see or hear is printed, one line each, after the seconds since the start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameSeconds = 0.02f;

        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<GameObject> destroying = new List<GameObject>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static Dictionary<string, int> layers = new Dictionary<string, int>();
        internal static string[] levels;
        internal static int? pendingLevel;

        static Action<int> builder;
        static List<Component> enabling;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static int frames;

        public static float seconds => frames * FrameSeconds;

        public static bool running { get; internal set; }

        /// <summary>
        /// Starts a run afresh: every object an earlier run left goes, then level 0 is laid out by
        /// the builder, which is called with each level's index as it loads.
        /// </summary>
        public static void Begin(string[] levelNames, Action<int> build)
        {
            scene.ToList().ForEach(g => Remove(g, false));
            destroying.Clear();
            levels = levelNames;
            builder = build;
            Time.timeScale = 1f;
            frames = 0;
            running = true;
            Load(0);
        }

        /// <summary>
        /// Takes a laid-out object and its children out of the scene, to be loaded from path.
        /// </summary>
        public static void AddPrefab(string path, GameObject prefab)
        {
            prefab.Tree(false).ToList().ForEach(g => scene.Remove(g));
            prefabs[path] = prefab;
        }

        public static void NameLayer(int layer, string name) => layers[name] = layer;

        public static void Frame()
        {
            foreach (MonoBehaviour b in Behaviours(false))
            {
                // An earlier Start this frame may have deactivated it.
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }

            foreach (MonoBehaviour b in Behaviours(true))
                Send(b, "FixedUpdate");

            Physics();

            foreach (MonoBehaviour b in Behaviours(true))
                Send(b, "Update");

            // What is shown at the end of the frame is what a player sees.
            foreach (MonoBehaviour b in Behaviours(true))
                Send(b, "LateUpdate");

            destroying.ToList().ForEach(g => Remove(g, true));
            destroying.Clear();

            if (pendingLevel is int level)
                Load(level);

            frames++;
        }

        internal static IEnumerable<Component> Found(Type type) =>
            scene.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);

        internal static void Enable(Component component)
        {
            if (enabling != null)
                enabling.Add(component);
            else if (component.gameObject.activeInHierarchy)
                Send(component, "OnEnable");
        }

        internal static void Print(string line) => Console.WriteLine(seconds.ToString("0.00", CultureInfo.InvariantCulture) + " " + line);

        internal static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

        static List<MonoBehaviour> Behaviours(bool started) =>
            Found(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(b => b.started || !started).ToList();

        static void Send(Component target, string message, params object[] args)
        {
            (Type, string) key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void Load(int level)
        {
            pendingLevel = null;
            scene.Where(g => !g.kept).ToList().ForEach(g => Remove(g, true));
            touching.Clear();
            Application.loadedLevel = level;
            Print("level " + level + " " + levels[level]);

            // A level's objects are enabled once the whole level is laid out.
            enabling = new List<Component>();
            builder(level);
            List<Component> laidOut = enabling;
            enabling = null;
            laidOut.Where(c => scene.Contains(c.gameObject)).ToList().ForEach(Enable);
        }

        static void Remove(GameObject g, bool message)
        {
            if (g.destroyed)
                return;
            g.transform.children.ToList().ForEach(c => Remove(c.gameObject, message));
            if (message)
                g.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnDestroy"));
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            scene.Remove(g);
        }

        /// <summary>
        /// Moves each body by its velocity, then sends OnTriggerEnter to both sides of each pair that
        /// began to overlap, one of them a trigger and one with a body.
        /// </summary>
        static void Physics()
        {
            foreach (Rigidbody body in Found(typeof(Rigidbody)))
                body.transform.position += body.velocity * Time.deltaTime;

            List<Collider> colliders = Found(typeof(Collider)).Cast<Collider>().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in colliders.Where(c => c.rigidbody != null))
                foreach (Collider b in colliders)
                    if (a != b && (a.isTrigger || b.isTrigger) && Overlap(a, b) && !now.Contains((b, a)))
                        now.Add((a, b));

            foreach ((Collider a, Collider b) in now)
            {
                if (touching.Contains((a, b)) || touching.Contains((b, a)))
                    continue;
                foreach (MonoBehaviour m in a.GetComponents<MonoBehaviour>())
                    Send(m, "OnTriggerEnter", b);
                foreach (MonoBehaviour m in b.GetComponents<MonoBehaviour>())
                    Send(m, "OnTriggerEnter", a);
            }
            touching = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            return MathF.Abs(d.x) < (a.size.x + b.size.x) / 2f && MathF.Abs(d.y) < (a.size.y + b.size.y) / 2f;
        }
    }
}
