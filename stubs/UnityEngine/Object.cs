// Stand-in for Unity's engine API: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
// Not Unity's code; written from what the game's scripts call. No rendering, sound or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        /// <summary>
        /// Only a GameObject original passes through as itself, and a component original reaches
        /// Clone as null. Unity instead copies the component's whole GameObject and returns the
        /// matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)World.Clone(original as GameObject);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = World.Clone(original as GameObject, position, rotation);
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) World.destroyQueue.Add(new World.Doomed { target = obj, time = t });
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return World.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool template;
        internal bool keep;
        bool active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !destroyed && !transform.root.gameObject.template;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            World.objects.Add(this);
        }

        public static GameObject Find(string name)
        {
            return World.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return World.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy) World.Enable(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            World.Added(component);
            return component;
        }

        // Calls the method on every script of the object, as Unity does (and as a collision or animation event would).
        public void SendMessage(string methodName, object value = null)
        {
            // A script with no matching method is skipped silently. Unity's SendMessage, with its
            // default options, logs an error when no receiver is found.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (value == null) behaviour.Send(methodName);
                else behaviour.Send(methodName, value);
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// The search goes depth first and includes inactive objects. Unity's
        /// GetComponentInChildren, without includeInactive, returns only components on active
        /// GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here this is a plain flag, so setting it calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Invocation> invocations = new List<Invocation>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal class Invocation
        {
            public string method;
            public float time;
            public float repeatRate;
        }

        public void Invoke(string methodName, float time)
        {
            invocations.Add(new Invocation { method = methodName, time = time, repeatRate = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invocations.Add(new Invocation { method = methodName, time = time, repeatRate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            invocations.RemoveAll(i => i.method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine };
            coroutines.Add(coroutine);
            World.StepCoroutine(this, coroutine);
            return coroutine;
        }

        internal void Send(string message, params object[] args)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(this, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        // As in Unity: the error is logged and the other scripts go on.
                        Console.Error.WriteLine($"{e.InnerException.GetType().Name} in {GetType().Name}.{message}: {e.InnerException.Message}\n{e.InnerException.StackTrace}");
                    }
                    return;
                }
            }
        }
    }
}
