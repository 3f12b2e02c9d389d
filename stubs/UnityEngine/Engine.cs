// Stand-in for the Unity engine's player loop. Engine is this stand-in's own API for the host (the example and
// the tests): it registers scenes, runs one frame at a time, hands over input and prints the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<float, Action>> posted = new List<KeyValuePair<float, Action>>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static bool isBuilding;
        internal static int frameCount;
        internal static float unscaledTime;
        internal static int pendingScene = -1;
        internal static AsyncOperation pendingAsync;

        /// <summary>
        /// Every line printed: logs, opened URLs and plug-in calls.
        /// </summary>
        public static readonly List<string> Output = new List<string>();
        public static bool Quitting { get; internal set; }
        public static Touch[] Touches = new Touch[0];
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static bool MouseDown;
        public static Vector3 MousePosition;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        public static void Print(string line)
        {
            Output.Add(line);
            Console.WriteLine(line);
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Print("Exception: " + e.GetType().Name + ": " + e.Message);
        }

        /// <summary>
        /// Runs the action on the frame loop once the delay has passed in unscaled time.
        /// </summary>
        public static void Post(Action action, float unscaledDelay = 0)
        {
            posted.Add(new KeyValuePair<float, Action>(unscaledTime + unscaledDelay, action));
        }

        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        internal static int SceneIndex(string name)
        {
            return scenes.First(s => s.Value.Key == name).Key;
        }

        internal static string SceneName(int index) { return scenes[index].Key; }

        /// <summary>
        /// Builds objects as a scene file would: nothing wakes until the whole build is done.
        /// </summary>
        public static void Build(Action build)
        {
            isBuilding = true;
            int first = objects.Count;
            try
            {
                build();
            }
            finally
            {
                isBuilding = false;
            }
            foreach (GameObject go in objects.Skip(first).ToList())
                if (go.transform.parent == null && Live(go) && go.activeInHierarchy)
                    Wake(go);
        }

        /// <summary>
        /// Keeps a built object out of the scene: no messages, not found, only cloned.
        /// </summary>
        public static void Prefab(GameObject go)
        {
            go.prefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
                Prefab(child.gameObject);
        }

        internal static bool Live(GameObject go)
        {
            return !isBuilding && !go.prefab && !go.destroyed;
        }

        /// <summary>
        /// Loads a scene now: every object not kept is destroyed, the scene is built and woken, and kept objects
        /// get OnLevelWasLoaded.
        /// </summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject go in objects.Where(o => !o.transform.root.gameObject.kept).ToList())
                DestroyNow(go);
            SceneManager.active = index;
            var kept = objects.ToList();
            Build(scenes[index].Value);
            foreach (GameObject go in kept)
                Send(go, "OnLevelWasLoaded", index);
        }

        /// <summary>
        /// Destroys every object with its messages and clears the loop, for a fresh start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                DestroyNow(go);
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            posted.Clear();
            Output.Clear();
            pendingScene = -1;
            pendingAsync = null;
            Quitting = false;
            Time.timeScale = 1;
            Time.time = 0;
            AudioListener.volume = 1;
            KeysDown.Clear();
            Touches = new Touch[0];
            UI.Graphic.fading.Clear();
            DG.Tweening.DOTween.Clear();
            Physics.Clear();
        }

        /// <summary>
        /// One frame: Start, FixedUpdate and physics, Update, coroutines and Invokes, tweens, LateUpdate,
        /// OnRenderImage, end-of-frame coroutines, destroys, scene loads.
        /// </summary>
        public static void Step(float seconds)
        {
            frameCount++;
            float dt = seconds * Time.timeScale;
            Time.deltaTime = dt;
            Time.time += dt;
            unscaledTime += seconds;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.awoken && mb.enabledField && mb.gameObject.activeInHierarchy && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            // FixedUpdate and physics run exactly once per frame, using the frame's scaled time
            // however long that is. Unity steps them on a fixed timestep, zero or several times
            // per frame. Both skip them while timeScale is zero.
            if (dt > 0)
            {
                Broadcast("FixedUpdate");
                Physics.Simulate(dt);
            }
            Broadcast("Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy)
                    co.done = true;
                else if (co.Ready())
                    co.Advance();
            }
            foreach (Invocation inv in invokes.ToList())
            {
                if (Time.time < inv.due)
                    continue;
                invokes.Remove(inv);
                if (inv.owner)
                    Call(inv.owner, inv.method);
            }
            foreach (var p in posted.ToList())
            {
                if (unscaledTime < p.Key)
                    continue;
                posted.Remove(p);
                try
                {
                    p.Value();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            DG.Tweening.DOTween.Step(dt, seconds);
            UI.Graphic.StepFades(dt, seconds);
            Broadcast("LateUpdate");
            // OnRenderImage gets two new, empty RenderTextures every frame, and nothing is drawn.
            // In Unity the source holds the camera's rendered image.
            foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                foreach (MonoBehaviour mb in cam.GetComponents<MonoBehaviour>())
                    if (mb.enabledField && mb.awoken)
                        Call(mb, "OnRenderImage", new RenderTexture(), new RenderTexture());
            foreach (Coroutine co in coroutines.ToList())
                if (co.endOfFrame && !co.done && co.owner)
                    co.Advance();
            coroutines.RemoveAll(c => c.done);

            foreach (GameObject go in destroyQueue.ToList())
                DestroyNow(go);
            destroyQueue.Clear();

            if (pendingAsync != null)
                pendingAsync.Tick();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in objects.ToList())
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb)
                        yield return mb;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabledField && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    Call(mb, message);
        }

        /// <summary>
        /// Sends a message to every behaviour of the object, enabled or not (as triggers and collisions are).
        /// </summary>
        internal static void Send(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    Call(mb, message, args);
        }

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// Calls a message by name whatever its access; an exception is logged and the frame goes on.
        /// </summary>
        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(mb, args.Take(m.GetParameters().Length).ToArray());
                if (result is IEnumerator routine)
                    mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        /// <summary>
        /// Awake and OnEnable for each behaviour of an object that has become active, then its active children.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            if (!Live(go) || !go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || !go.activeInHierarchy)
                    continue;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                if (mb.enabledField && !mb.enableSent && go.activeInHierarchy && !mb.destroyed)
                {
                    mb.enableSent = true;
                    Call(mb, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Wake(child.gameObject);
        }

        /// <summary>
        /// OnDisable for an object about to become inactive; its coroutines stop.
        /// </summary>
        internal static void Deactivate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Transform child in go.transform.children.ToList())
                Deactivate(child.gameObject);
            foreach (Component c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb))
                    continue;
                foreach (Coroutine co in coroutines)
                    if (co.owner == mb)
                        co.done = true;
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Call(mb, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || !Live(mb.gameObject) || !mb.gameObject.activeInHierarchy)
                return;
            if (mb.enabledField && !mb.enableSent)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.enabledField && mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, "OnDisable");
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (Transform child in go.transform.children.ToList())
                DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enableSent)
                    {
                        mb.enableSent = false;
                        Call(mb, "OnDisable");
                    }
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
            if (go.transform.parentTransform != null)
                go.transform.parentTransform.children.Remove(go.transform);
        }

        /// <summary>
        /// Clones a hierarchy with its components' fields; references inside the hierarchy point at the clones.
        /// </summary>
        internal static GameObject Clone(GameObject source, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneObjects(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";
            if (position.HasValue)
                clone.transform.position = position.Value;
            if (rotation.HasValue)
                clone.transform.rotation = rotation.Value;
            if (Live(clone) && clone.activeInHierarchy)
                Wake(clone);
            return clone;
        }

        static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            bool wasBuilding = isBuilding;
            isBuilding = true;
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            isBuilding = wasBuilding;
            if (!source.activeSelf)
                go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent != null)
                go.transform.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneObjects(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Object))
                    continue;
                // Every instance field is copied, including private and non-serialized ones.
                // Unity's Instantiate copies only serialized fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
                return mapped;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Lists, and arrays whose elements are not Objects, come back as the same instance, so
            // the clone shares them with the source. References held in a List are not redirected
            // to the clones. Instantiate gives the clone its own copies.
            return value;
        }
    }
}
