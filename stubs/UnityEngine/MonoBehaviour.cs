// Stand-in for the Unity engine's MonoBehaviour: Awake, OnEnable, Start, Update and OnDestroy called
// by the stand-in's frame loop (Engine.Step), and coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;

        /// <summary>
        /// Awake on the first activation, OnEnable on each one.
        /// </summary>
        internal void DoAwake()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.behaviours.Add(this);
                Call("Awake");
            }
            if (!onEnableCalled)
            {
                onEnableCalled = true;
                Call("OnEnable");
            }
        }

        /// <summary>
        /// Unity calls OnDisable before OnDestroy on an enabled behaviour. This stub never calls
        /// OnDisable: it calls only OnDestroy, and only on a behaviour that has awoken, then drops
        /// the behaviour from the frame loop.
        /// </summary>
        internal void DoDestroy()
        {
            if (awoken)
                Call("OnDestroy");
            Engine.behaviours.Remove(this);
        }

        /// <summary>
        /// Calls the most derived parameterless method of that name, public or not, as Unity does.
        /// </summary>
        internal bool Call(string methodName)
        {
            var key = (GetType(), methodName);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (System.Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null)
                return false;
            if (m.Invoke(this, null) is IEnumerator routine)
                StartCoroutine(routine);
            return true;
        }

        static readonly System.Collections.Generic.Dictionary<(System.Type, string), MethodInfo> methods = new System.Collections.Generic.Dictionary<(System.Type, string), MethodInfo>();

        /// <summary>
        /// Runs the routine up to its first yield now; an inactive object can't start one.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal bool done;
        internal bool endOfFrame;
        internal int readyFrame;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFramePhase)
        {
            if (waitFor != null)
                return !endOfFramePhase && waitFor.done;
            return endOfFrame == endOfFramePhase && Engine.frameCount >= readyFrame;
        }

        internal void Resume()
        {
            waitFor = null;
            endOfFrame = false;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                readyFrame = Engine.frameCount + 1;
                if (current is WaitForEndOfFrame)
                {
                    endOfFrame = true;
                    readyFrame = Engine.inStep ? Engine.frameCount : Engine.frameCount + 1;
                }
                else if (current is Coroutine other)
                    waitFor = other;
                return;
            }
            done = true;
        }
    }

    public class WaitForEndOfFrame
    {
    }
}
