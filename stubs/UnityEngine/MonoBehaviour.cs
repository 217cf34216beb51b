// Stand-in for the Unity engine's script host (MonoBehaviour, coroutines, WaitForSeconds) and
// its frame loop: the engine calls a script's Start, OnEnable and OnDisable by name, and runs
// coroutines on a clock that the host advances. Not the engine's own code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.StopCoroutine(routine);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal float WakeAt;
    }

    public class WaitForSeconds
    {
        internal float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// The engine's part: the scene's objects, the clock, and the calls into scripts. The host
    /// runs frames with Frame.
    /// </summary>
    public static class EngineLoop
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        private static List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static List<Coroutine> coroutines = new List<Coroutine>();

        public static float Time { get; private set; }

        /// <summary>
        /// Empties the scene and sets the clock back to zero.
        /// </summary>
        public static void Reset()
        {
            Objects.Clear();
            toStart.Clear();
            started.Clear();
            coroutines.Clear();
            Time = 0;
        }

        /// <summary>
        /// Puts a script on a new game object as a scene load does: its fields are set before the
        /// engine enables it, and the object is left active or not.
        /// </summary>
        public static T AddToScene<T>(string name, System.Action<T> setFields, bool active = true) where T : MonoBehaviour, new()
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(false);
            T script = gameObject.AddComponent<T>();
            setFields(script);
            gameObject.SetActive(active);
            return script;
        }

        /// <summary>
        /// Runs one frame the given seconds after the last: Start on enabled scripts that have not
        /// had it, then every coroutine whose wait is over.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time += seconds;
            foreach(MonoBehaviour behaviour in toStart.ToList())
            {
                toStart.Remove(behaviour);
                started.Add(behaviour);
                Call(behaviour, "Start");
            }
            foreach(Coroutine coroutine in coroutines.ToList())
            {
                if(coroutines.Contains(coroutine) && coroutine.WakeAt <= Time)
                {
                    Step(coroutine);
                }
            }
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            if(!started.Contains(behaviour) && !toStart.Contains(behaviour))
            {
                toStart.Add(behaviour);
            }
            Call(behaviour, "OnEnable");
        }

        internal static void Disable(MonoBehaviour behaviour)
        {
            toStart.Remove(behaviour);
            Call(behaviour, "OnDisable");
            coroutines.RemoveAll(c => c.Owner == behaviour);
        }

        /// <summary>
        /// Runs the routine up to its first yield at once, as the engine does.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine() { Owner = owner, Routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
        }

        private static void Step(Coroutine coroutine)
        {
            if(!coroutine.Routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            WaitForSeconds wait = coroutine.Routine.Current as WaitForSeconds;
            coroutine.WakeAt = Time + (wait != null ? wait.Seconds : 0);
        }

        /// <summary>
        /// Calls the script's own method of that name, private ones and those of its bases
        /// included, if it has one.
        /// </summary>
        private static void Call(MonoBehaviour behaviour, string method)
        {
            for(System.Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if(info != null)
                {
                    info.Invoke(behaviour, null);
                    return;
                }
            }
        }
    }
}
