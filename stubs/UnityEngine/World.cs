// Stand-in for Unity's engine API: the player loop (lifecycle, frames, invokes, coroutines, destroy,
// scene loading) and Host, the few calls with which the host (example, tests) plays Unity's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Host lets the example or tests drive the stub: it steps frames, feeds input, registers
    /// scenes and prefabs, and sets the folder paths. World holds every object and behaviour in
    /// static lists. It sends Awake and OnEnable when a behaviour is added, or once a scene
    /// finishes building. Each frame it runs Start, Update, due invokes, coroutines and due
    /// destroys. A scene load asked for during a frame waits until that frame ends.
    /// </summary>
    public static class Host
    {
        // Runs one frame of the given (unscaled) length.
        public static void Step(float frameTime = 1f / 60f) => World.Frame(frameTime);

        // A press lasts one frame; a hold lasts until it is released.
        public static void Press(string buttonOrKey)
        {
            Hold(buttonOrKey);
            Input.pressedOnce.Add(buttonOrKey);
        }

        public static void Hold(string buttonOrKey)
        {
            Input.held.Add(buttonOrKey);
            Input.down.Add(buttonOrKey);
        }

        public static void Release(string buttonOrKey) => Input.held.Remove(buttonOrKey);

        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;

        public static void RegisterScene(string name, int buildIndex, Action build) => World.scenes[name] = (buildIndex, build);

        // A prefab is a template outside every scene: make it, register it, then give it children and components.
        public static GameObject RegisterPrefab(GameObject prefab)
        {
            prefab.template = true;
            World.prefabs[prefab.name] = prefab;
            return prefab;
        }

        public static void SetFolders(string dataPath, string persistentDataPath, string streamingAssetsPath)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Application.streamingAssetsPath = streamingAssetsPath;
        }
    }

    internal static class World
    {
        internal class Doomed
        {
            public Object target;
            public float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Doomed> destroyQueue = new List<Doomed>();
        internal static readonly List<Component> pending = new List<Component>();
        internal static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static bool building;
        internal static bool inFrame;
        internal static string sceneName = "";
        internal static int sceneIndex = -1;
        internal static string sceneToLoad;

        internal static List<GameObject> SceneObjects() => objects.Where(g => g.inScene).ToList();

        internal static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            foreach (Transform child in root.transform.children.ToList()) list.AddRange(Tree(child.gameObject));
            return list;
        }

        internal static void Added(Component component)
        {
            if (!(component is MonoBehaviour behaviour)) return;
            behaviours.Add(behaviour);
            if (building) pending.Add(behaviour);
            else if (behaviour.gameObject.inScene && behaviour.gameObject.activeInHierarchy) Wake(behaviour);
        }

        static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken || behaviour.destroyed) return;
            behaviour.awoken = true;
            behaviour.Send("Awake");
            if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy) behaviour.Send("OnEnable");
        }

        internal static void Enable(GameObject go)
        {
            if (building || !go.inScene) return;
            foreach (GameObject g in Tree(go).Where(g => g.activeInHierarchy))
            {
                foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!behaviour.awoken) Wake(behaviour);
                    else if (behaviour.enabled) behaviour.Send("OnEnable");
                }
            }
        }

        // Instantiate: copies the hierarchy and each component's fields; references inside it point to the copies.
        internal static GameObject Clone(GameObject original, Vector3? position = null, Quaternion? rotation = null)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component source && !(source is Transform)) CopyFields(source, (Component)pair.Value, map);
            }
            foreach (GameObject g in Tree(copy))
            {
                foreach (Component component in g.components.ToList()) Added(component);
            }
            return copy;
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag };
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = go;
                copy.name = component.name;
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(copy, MapValue(field.GetValue(source), map));
                }
            }
            if (source is Behaviour behaviour) ((Behaviour)copy).enabled = behaviour.enabled;
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                if (array.Rank == 1)
                {
                    for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Destroying here sends neither OnDisable nor OnDestroy to the removed behaviours, unlike
        /// Unity, which calls them on behaviours it destroys after they have awoken.
        /// </summary>
        internal static void DestroyNow(Object target)
        {
            if (target is GameObject go)
            {
                foreach (GameObject g in Tree(go))
                {
                    foreach (Component component in g.components.ToList()) DestroyNow(component);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
            }
            else
            {
                target.destroyed = true;
                if (target is Component component) component.gameObject.components.Remove(component);
                if (target is MonoBehaviour behaviour) behaviours.Remove(behaviour);
            }
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.inScene;

        internal static void Frame(float frameTime)
        {
            inFrame = true;
            Time.deltaTime = frameTime * Time.timeScale;
            List<MonoBehaviour> live = behaviours.ToList();
            foreach (MonoBehaviour b in live)
            {
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            // Each frame sends only Start and Update by name, unlike Unity, which also calls
            // FixedUpdate and LateUpdate on enabled behaviours.
            foreach (MonoBehaviour b in live)
            {
                if (Runs(b) && b.started) b.Send("Update");
            }
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (b.destroyed || !b.gameObject.inScene) continue;
                foreach (MonoBehaviour.Invocation invocation in b.invocations.ToList())
                {
                    if (b.destroyed || !b.invocations.Contains(invocation)) continue;
                    invocation.time -= Time.deltaTime;
                    if (invocation.time > 0) continue;
                    if (invocation.repeatRate < 0) b.invocations.Remove(invocation);
                    else invocation.time += invocation.repeatRate;
                    b.Send(invocation.method);
                }
                if (!b.gameObject.activeInHierarchy) continue;
                foreach (Coroutine coroutine in b.coroutines.ToList()) StepCoroutine(b, coroutine);
            }
            foreach (Doomed doomed in destroyQueue) doomed.time -= Time.deltaTime;
            DestroyDue();
            Input.EndFrame();
            inFrame = false;
            if (sceneToLoad != null) LoadScene(sceneToLoad);
        }

        internal static void StepCoroutine(MonoBehaviour owner, Coroutine coroutine)
        {
            // This step holds a coroutine back only while its current yield is an unfinished
            // AsyncOperation. Unity also waits on other yield instructions, such as WaitForSeconds
            // or a nested coroutine.
            if (coroutine.routine.Current is AsyncOperation operation && !operation.isDone) return;
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"{e.GetType().Name} in a coroutine of {owner.GetType().Name}: {e.Message}");
                more = false;
            }
            if (!more) owner.coroutines.Remove(coroutine);
        }

        // SceneManager.LoadScene: the load happens between frames.
        internal static void LoadScene(string name)
        {
            sceneToLoad = name;
            if (inFrame) return;
            sceneToLoad = null;
            if (!scenes.TryGetValue(name, out (int index, Action build) scene))
            {
                Console.Error.WriteLine($"Scene '{name}' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.template && !g.keep).ToList()) DestroyNow(go);
            destroyQueue.RemoveAll(d => !d.target);
            sceneName = name;
            sceneIndex = scene.index;
            building = true;
            scene.build();
            building = false;
            List<Component> created = pending.ToList();
            pending.Clear();
            foreach (MonoBehaviour behaviour in created.OfType<MonoBehaviour>())
            {
                if (behaviour.gameObject.inScene && behaviour.gameObject.activeInHierarchy) Wake(behaviour);
            }
            // What the scene's Awake calls destroyed goes at the end of the load, before the first Start.
            DestroyDue();
        }

        static void DestroyDue()
        {
            foreach (Doomed doomed in destroyQueue.Where(d => d.time <= 0).ToList())
            {
                destroyQueue.Remove(doomed);
                if (doomed.target) DestroyNow(doomed.target);
            }
        }
    }
}
