// Stand-in for Unity: Object, GameObject and the component types that the scripts use.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        /// <summary>Clones the component's object with all of its components and their field values.</summary>
        public static T Instantiate<T>(T original) where T : Component
        {
            var source = original.gameObject;
            var clone = new GameObject(source.name) { activeSelf = source.activeSelf };
            clone.transform.position = source.transform.position;
            // Only the object's own components are copied, field by field; its children are not
            // cloned, unlike Unity's Instantiate, which copies the whole hierarchy.
            foreach (var component in source.components.Skip(1))
            {
                clone.Attach(component.Copy());
            }
            Simulation.Awaken(clone);
            return (T)clone.components[source.components.IndexOf(original)];
        }

        /// <summary>
        /// Destruction happens at once, in the middle of the caller's frame, while Unity's Destroy
        /// waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.DestroyAll();
            }
            else if (obj is Component component && component.gameObject.components.Remove(component))
            {
                component.destroyed = true;
                Simulation.StopRoutines();
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Simulation.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Simulation.Awaken(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            Simulation.Awaken(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            component.destroyed = false;
            if (component is MonoBehaviour behaviour)
            {
                behaviour.awoken = behaviour.started = false;
            }
            components.Add(component);
        }

        internal void DestroyAll()
        {
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.DestroyAll();
            }
            transform.SetParent(null);
            Simulation.objects.Remove(this);
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            Simulation.StopRoutines();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public int childCount => children.Count;

        /// <summary>The world position: the parents' positions added up (no rotation or scale).</summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position; the child goes last in its new parent's order.</summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Simulation.StartRoutine(this, routine);

        public void StartCoroutine(string methodName)
        {
            var method = Simulation.Find(this, methodName);
            if (method == null)
            {
                Debug.Log("Coroutine '" + methodName + "' couldn't be started: no such method.");
                return;
            }
            StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void Invoke(string methodName, float time) => StartCoroutine(InvokeAfter(methodName, time));

        IEnumerator InvokeAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Simulation.Call(this, methodName);
        }
    }

    public class Camera : Behaviour
    {
        public float aspect;
        /// <summary>
        /// The first camera on an active object is returned, whatever its tag; Unity's Camera.main
        /// returns the enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Simulation.Active<Camera>().FirstOrDefault();
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    /// <summary>A speaker: plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
