// Stand-in for Unity: the frame loop that runs the scripts' messages, coroutines, invokes, physics and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Simulation
    {
        /// <summary>
        /// Every frame lasts exactly this long in simulated time, while Unity's frame time varies
        /// from frame to frame.
        /// </summary>
        public const float FrameTime = 0.02f;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static long frame;
        static bool loading;
        internal static string sceneToLoad;

        public static double time => frame * (double)FrameTime;

        /// <summary>True when no coroutine, invoke, scene load, Start or moving body is pending.</summary>
        public static bool Idle => routines.Count == 0 && sceneToLoad == null
            && !Behaviours().Any(b => !b.started)
            && !Active<Rigidbody2D>().Any(body => body.velocity.x != 0 || body.velocity.y != 0);

        /// <summary>Lets the given simulated time pass, one frame at a time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            for (long frames = Math.Max(1, (long)Math.Round(seconds / FrameTime)); frames > 0; frames--)
            {
                Frame();
            }
        }

        static void Frame()
        {
            frame++;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // Bodies move only by their velocity, with no gravity or collisions, unlike a dynamic
            // Rigidbody2D in Unity, which its default gravity scale pulls down.
            foreach (var body in Active<Rigidbody2D>().ToList())
            {
                var p = body.transform.position;
                body.transform.position = new Vector3(p.x + body.velocity.x * FrameTime, p.y + body.velocity.y * FrameTime, p.z);
            }
            foreach (var behaviour in Behaviours())
            {
                if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (var routine in routines.Where(r => r.due <= time + 1e-9).ToList())
            {
                if (routines.Contains(routine))
                {
                    Step(routine);
                }
            }
            if (sceneToLoad != null)
            {
                LoadScene();
            }
        }

        static void LoadScene()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList())
            {
                root.DestroyAll();
            }
            loading = true;
            SceneManager.builders[name]();
            loading = false;
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList())
            {
                Awaken(root);
            }
        }

        internal static IEnumerable<T> Active<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

        static List<MonoBehaviour> Behaviours() => Active<MonoBehaviour>().Where(b => b.enabled).ToList();

        /// <summary>Calls Awake once on each behaviour of the object and its children that is now active.</summary>
        internal static void Awaken(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (var child in gameObject.transform.children.ToList())
            {
                Awaken(child.gameObject);
            }
        }

        internal static MethodInfo Find(MonoBehaviour behaviour, string methodName) =>
            behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);

        /// <summary>Calls a message by name, whatever its access; what it throws is logged.</summary>
        internal static void Call(MonoBehaviour behaviour, string methodName)
        {
            Safely(() => Find(behaviour, methodName)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null));
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            bool more = false;
            Safely(() => more = routine.body.MoveNext());
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.due = time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        /// <summary>
        /// Only coroutines of destroyed owners are stopped; Unity also stops a behaviour's
        /// coroutines when its object is deactivated.
        /// </summary>
        internal static void StopRoutines() => routines.RemoveAll(r => r.owner.destroyed);

        static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
    }
}
