// Stand-in for the Unity engine's MonoBehaviour and coroutines, which can't be had here. The
// messages (Awake, OnEnable, Start, Update, FixedUpdate, OnDestroy, OnTriggerEnter, ...) are found by
// name on the class and its bases, private ones included, and run when Unity would run them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal bool awoken;
        internal bool started;
        internal List<Coroutine> routines = new List<Coroutine>();
        internal List<KeyValuePair<string, double>> invokes = new List<KeyValuePair<string, double>>();

        MethodInfo Method(string methodName, int parameters)
        {
            string key = GetType().FullName + "." + methodName + "/" + parameters;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = GetType(); found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == methodName && m.GetParameters().Length == parameters)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls the named message if the class has it; an exception is logged, as Unity does.</summary>
        internal object Send(string methodName, params object[] args)
        {
            MethodInfo m = Method(methodName, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (isEnabled && gameObject.activeInHierarchy)
            {
                Send("OnEnable");
            }
        }

        internal void Sleep()
        {
            if (awoken && isEnabled)
            {
                Send("OnDisable");
            }
            routines.Clear();
        }

        internal override void EnabledChanged()
        {
            if (awoken && gameObject.activeInHierarchy)
            {
                Send(isEnabled ? "OnEnable" : "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return Begin((IEnumerator)Method(methodName, 0).Invoke(this, null), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { routine = routine, name = methodName };
            routines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in routines)
            {
                if (co.name == methodName)
                {
                    co.done = true;
                }
            }
        }

        /// <summary>
        /// Unity logs an error when the named method can't be called once the time comes. Here Send
        /// returns null for a name with no matching method, so the call is dropped silently.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            invokes.Add(new KeyValuePair<string, double>(methodName, Host.now + time));
        }

        /// <summary>Resumes the coroutines whose wait is over and runs the Invoke calls that are due.</summary>
        internal void RunRoutines()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (!co.done && co.frame < Host.frameCount && co.Ready())
                {
                    co.Step();
                }
            }
            routines.RemoveAll(co => co.done);
            foreach (KeyValuePair<string, double> call in invokes.ToArray())
            {
                if (call.Value <= Host.now + 1e-6)
                {
                    invokes.Remove(call);
                    Send(call.Key);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        internal int frame;
        internal double resumeAt;

        internal void Step()
        {
            frame = Host.frameCount;
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                }
                else if (routine.Current is WaitForSeconds)
                {
                    resumeAt = Host.now + ((WaitForSeconds)routine.Current).seconds;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
            }
        }

        /// <summary>
        /// Only WaitForSeconds and WaitUntil hold a coroutine back here. Yielding a Coroutine or a
        /// nested enumerator resumes on the next frame, whereas Unity waits until that inner
        /// coroutine has finished.
        /// </summary>
        internal bool Ready()
        {
            object wait = routine.Current;
            if (wait is WaitForSeconds)
            {
                return Host.now + 1e-6 >= resumeAt;
            }
            try
            {
                return !(wait is WaitUntil) || ((WaitUntil)wait).predicate();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
                return false;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// In Unity, WaitUntil derives from CustomYieldInstruction and is itself an IEnumerator. Here
    /// it is a plain class that only Ready looks for.
    /// </summary>
    public sealed class WaitUntil
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
