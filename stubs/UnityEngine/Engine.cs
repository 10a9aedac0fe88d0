// Stand-in for the Unity engine: the frame loop, time, input and scene loading, driven by the host.
// It is not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own driver: the host registers its scene builder, starts a scene and runs frames.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        internal static int frame, scene, load = -1;
        internal static double time => frame * (double)Time.deltaTime;

        /// <summary>
        /// Builds scene i's objects, as the scene file would hold them.
        /// </summary>
        public static Action<int> build;

        /// <summary>
        /// Starts afresh: every object goes, kept ones too, and scene i is built.
        /// </summary>
        public static void Start(int i)
        {
            foreach (GameObject o in objects.ToList())
                Object.Destroy(o);
            load = -1;
            Open(i);
        }

        /// <summary>
        /// Takes an object and its children out of the scene, as an asset such as a prefab.
        /// </summary>
        public static void Asset(GameObject o)
        {
            objects.Remove(o);
            foreach (Transform child in o.transform.children)
                Asset(child.gameObject);
        }

        public static void Frame()
        {
            frame++;
            Input.NextFrame();
            List<MonoBehaviour> run;
            while ((run = Behaviours().Where(b => !started.Contains(b)).ToList()).Count > 0)
                foreach (MonoBehaviour b in run)
                {
                    started.Add(b);
                    Send(b, "Start");
                }
            run = Behaviours().ToList();
            foreach (MonoBehaviour b in run)
                Send(b, "FixedUpdate");
            Triggers();
            foreach (MonoBehaviour b in run)
                Send(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (c.Ready)
                    c.Step();
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            if (load >= 0)
            {
                foreach (GameObject o in objects.ToList())
                    if (o.transform.parent is null && !o.kept)
                        Object.Destroy(o);
                int next = load;
                load = -1;
                Open(next);
            }
        }

        static void Open(int i)
        {
            scene = i;
            build(i);
        }

        internal static IEnumerable<BoxCollider> Boxes() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>());

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>());

        static bool Alive(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (Alive(b))
                b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
        }

        /// <summary>
        /// A trigger box and another box that begin to overlap tell the behaviours of both objects.
        /// </summary>
        static void Triggers()
        {
            List<BoxCollider> boxes = Boxes().ToList();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && boxes[i].Overlaps(boxes[j]) && now.Add((boxes[i], boxes[j])) && !touching.Contains((boxes[i], boxes[j])))
                    {
                        Enter(boxes[i], boxes[j]);
                        Enter(boxes[j], boxes[i]);
                    }
            touching = now;
        }

        static void Enter(BoxCollider box, BoxCollider other)
        {
            foreach (MonoBehaviour b in box.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(b, "OnTriggerEnter", other);
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    /// <summary>
    /// The host holds buttons and sets axes to -1, 0 or 1; GetAxis moves toward the set value by 3
    /// a second, as the engine's default axes do.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), before = new HashSet<string>();
        static readonly Dictionary<string, float> raw = new Dictionary<string, float>(), smooth = new Dictionary<string, float>();

        public static void Hold(string buttonName, bool on)
        {
            if (on)
                held.Add(buttonName);
            else
                held.Remove(buttonName);
        }

        public static void SetAxis(string axisName, float value) => raw[axisName] = value;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static float GetAxisRaw(string axisName) => raw.GetValueOrDefault(axisName);
        public static float GetAxis(string axisName) => smooth.GetValueOrDefault(axisName);

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(held.Except(before));
            before.Clear();
            before.UnionWith(held);
            foreach (KeyValuePair<string, float> axis in raw)
            {
                float s = smooth.GetValueOrDefault(axis.Key);
                smooth[axis.Key] = s + Math.Clamp(axis.Value - s, -3 * Time.deltaTime, 3 * Time.deltaTime);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame: every object not kept goes, then the host builds
        /// the scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.load = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}
