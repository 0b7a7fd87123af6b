// Stand-in for the Unity engine's player loop, Time and Input. Engine.Step and Engine.Run are not
// Unity's: they are the calls by which the host (an example or a test) advances frames.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static int frameCount;
        internal static bool inStep;

        /// <summary>
        /// One frame: Start, Update, coroutines, end-of-frame coroutines, then the frame's Destroy calls.
        /// keysDown are down during this frame only.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f, params KeyCode[] keysDown)
        {
            frameCount++;
            inStep = true;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Engine.keysDown.UnionWith(keysDown);

            List<MonoBehaviour> live = behaviours.Where(Running).ToList();
            foreach (MonoBehaviour mb in live.Where(mb => !mb.started))
            {
                mb.started = true;
                if (Running(mb))
                    mb.Call("Start");
            }
            foreach (MonoBehaviour mb in live)
                if (Running(mb))
                    mb.Call("Update");
            ResumeCoroutines(false);
            ResumeCoroutines(true);

            foreach (Object obj in destroyQueue.ToList())
                Object.DestroyImmediate(obj);
            destroyQueue.Clear();
            Engine.keysDown.Clear();
            inStep = false;
        }

        /// <summary>
        /// Steps frames of deltaTime until seconds have passed.
        /// </summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < seconds; t += deltaTime)
                Step(deltaTime);
        }

        static bool Running(MonoBehaviour mb)
        {
            return mb && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(co);
                else if (co.Ready(endOfFrame))
                    co.Resume();
            }
            coroutines.RemoveAll(co => co.done);
        }

        /// <summary>
        /// Unity never leaves a serialized field of a [Serializable] class or a list null.
        /// </summary>
        internal static void InitSerializable(Component component)
        {
            foreach (var f in Copier.SerializedFields(component.GetType()))
            {
                System.Type t = f.FieldType;
                bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
                if (f.GetValue(component) == null && (list || Copier.Serializable(t) && !t.IsValueType))
                    f.SetValue(component, System.Activator.CreateInstance(t, true));
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get { return time; } }
    }

    public static class Input
    {
        /// <summary>
        /// Fingers on the screen; the host sets it, the stand-in has no touch screen.
        /// </summary>
        public static int touchCount { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }
}
