// Stand-in for the Unity engine's runtime, written for the scripts in src/: the frame loop, message
// delivery by name, coroutines, Invoke, Destroy, Instantiate and scene loading. The public members
// of Host are the host-side calls (register scenes, mark prefabs, hold input, run a frame) that the
// example and the tests use in place of Unity's editor and player.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine {
    public static class Host {
        internal const float Step = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<(MonoBehaviour owner, string name, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
        internal static bool building, unloading;
        internal static double time, unscaledTime;
        internal static int activeScene = -1, pendingScene = -1;
        static readonly HashSet<string> heldBefore = new HashSet<string>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<Object, double> toDestroy = new Dictionary<Object, double>();
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        static int frameCount;
        static double fixedTime;

        internal class Routine {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public double wakeAt;
            public int frame;
            public bool done;
        }

        /// <summary>Set once Application.Quit was called.</summary>
        public static bool Quit { get; internal set; }

        /// <summary>Registers a scene; its build index is the order of registration.</summary>
        public static void AddScene(string name, System.Action build) {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, build));
        }

        /// <summary>A new object marked as an asset: outside the scene, never updated, found or unloaded.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        /// <summary>Replaces what is held: button and key names, and axes as "Name=value".</summary>
        public static void Hold(params string[] inputs) {
            held.Clear();
            axes.Clear();
            foreach (var input in inputs) {
                int eq = input.IndexOf('=');
                if (eq < 0) held.Add(input);
                else axes[input.Substring(0, eq)] = float.Parse(input.Substring(eq + 1), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Forgets every object and all engine state.</summary>
        public static void Reset() {
            foreach (var o in objects) o.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear();
            components.Clear();
            routines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            held.Clear();
            heldBefore.Clear();
            axes.Clear();
            Physics2D.Clear();
            View.Clear();
            time = unscaledTime = fixedTime = 0;
            frameCount = 0;
            activeScene = pendingScene = -1;
            Quit = false;
            Time.timeScale = 1f;
            Application.targetFrameRate = -1;
            Cursor.visible = true;
            PlayerPrefs.DeleteAll();
            EventSystem.current = null;
            Random.seed = 0;
        }

        /// <summary>Runs frames of 0.02 s of real time.</summary>
        public static void Frame(int frames = 1) {
            for (int i = 0; i < frames; i++) {
                frameCount++;
                time += Time.deltaTime;
                unscaledTime += Step;
                down.Clear();
                up.Clear();
                down.UnionWith(held.Except(heldBefore));
                up.UnionWith(heldBefore.Except(held));
                heldBefore.Clear();
                heldBefore.UnionWith(held);

                foreach (var mb in Behaviours(false)) {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
                fixedTime += Time.deltaTime;
                while (fixedTime >= Step - 1e-6) {
                    fixedTime -= Step;
                    Lifecycle("FixedUpdate");
                    Physics2D.Simulate();
                }
                Lifecycle("Update");
                RunRoutines();
                foreach (var inv in invokes.Where(v => v.at <= time + 1e-6).ToList()) {
                    invokes.Remove(inv);
                    if (inv.owner != null) Call(inv.owner, inv.name, null);
                }
                Lifecycle("LateUpdate");
                View.Render();
                FlushDestroys();
                if (pendingScene >= 0) LoadScene();
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours(bool started) =>
            components.OfType<MonoBehaviour>().Where(mb => mb.started == started && mb.awoken && mb.enabled
                && !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.gameObject.IsAsset).ToList();

        static void Lifecycle(string message) {
            foreach (var mb in Behaviours(true))
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, message, null);
        }

        /// <summary>Finds a method by name on the class or its base classes, public or private.</summary>
        internal static object Call(object target, string name, object arg) {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method)) {
                for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                methods[key] = method;
            }
            if (method == null) return null;
            var parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null
                : new[] { parameters[0].ParameterType.IsInstanceOfType(arg) ? arg : null };
            try {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e) {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Sends a message to every MonoBehaviour of an active object.</summary>
        internal static void Send(GameObject go, string message, object arg) {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Call(mb, message, arg);
        }

        internal static void Attach(GameObject go, Component c) {
            c.go = go;
            go.components.Add(c);
            components.Add(c);
        }

        internal static void Awake(Component c) {
            c.awoken = true;
            if (c is MonoBehaviour) Call(c, "Awake", null);
        }

        /// <summary>Awakes the components of an active hierarchy that have not been awoken.</summary>
        internal static void AwakeAll(GameObject root) {
            foreach (var c in Hierarchy(root).Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList())
                if (!c.awoken && !c.destroyed) Awake(c);
        }

        static IEnumerable<GameObject> Hierarchy(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(t => Hierarchy(t.gameObject)));

        static bool InScene(GameObject o) => !o.destroyed && o.activeInHierarchy && !o.IsAsset;
        internal static GameObject FindFirst(System.Func<GameObject, bool> match) => objects.FirstOrDefault(o => InScene(o) && match(o));
        internal static List<GameObject> FindAll(System.Func<GameObject, bool> match) => objects.Where(o => InScene(o) && match(o)).ToList();

        /// <summary>Runs the routine to its first yield at once.</summary>
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name) {
            var routine = new Routine { owner = owner, name = name, body = body };
            routines.Add(routine);
            Advance(routine);
            return new Coroutine();
        }

        static void Advance(Routine r) {
            r.frame = frameCount;
            // Only a WaitForSeconds is waited on, in scaled time. Any other yielded value, such as
            // a nested IEnumerator, a Coroutine or WaitForEndOfFrame, resumes the routine on the
            // next frame after Update. Unity instead waits for a nested routine to finish and
            // resumes WaitForEndOfFrame in the same frame.
            if (!r.body.MoveNext()) r.done = true;
            else r.wakeAt = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
        }

        static void RunRoutines() {
            foreach (var r in routines.ToList()) {
                if (r.done || r.frame == frameCount || r.wakeAt > time + 1e-6) continue;
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy) r.done = true;
                else Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        internal static void StopRoutines(System.Predicate<Routine> match) {
            foreach (var r in routines) if (match(r)) r.done = true;
        }

        internal static void StopRoutines(GameObject root) {
            var owners = new HashSet<GameObject>(Hierarchy(root));
            StopRoutines(r => owners.Contains(r.owner.gameObject));
        }

        /// <summary>Acts at frame end, or t later; the earliest request wins.</summary>
        internal static void Destroy(Object obj, float t) {
            if (obj == null) return;
            double at = time + t;
            if (!toDestroy.TryGetValue(obj, out double before) || at < before) toDestroy[obj] = at;
        }

        static void FlushDestroys() {
            foreach (var obj in toDestroy.Where(d => d.Value <= time + 1e-6).Select(d => d.Key).ToList()) {
                toDestroy.Remove(obj);
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj) {
            if (obj == null) return;
            var dying = obj is GameObject go ? Hierarchy(go).SelectMany(o => o.components).ToList() : new List<Component> { (Component)obj };
            foreach (var c in dying)
                if (c is MonoBehaviour && c.awoken) Call(c, "OnDestroy", null);
            foreach (var c in dying) {
                c.destroyed = true;
                c.go.components.Remove(c);
                components.Remove(c);
                if (c is Transform t) {
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                    t.parentT?.children.Remove(t);
                }
            }
            routines.RemoveAll(r => r.owner.destroyed);
        }

        internal static void LoadScene() {
            int index = pendingScene;
            pendingScene = -1;
            List<GameObject> victims;
            unloading = true;
            while ((victims = objects.Where(o => o.transform.parent == null && !o.ddol && !o.asset).ToList()).Count > 0)
                foreach (var o in victims) DestroyNow(o);
            unloading = false;
            activeScene = index;
            building = true;
            try {
                scenes[index].build();
            }
            finally {
                building = false;
            }
            foreach (var o in objects.Where(o => InScene(o) && o.transform.parent == null).ToList()) AwakeAll(o);
            FlushDestroys();
        }

        /// <summary>Clones the hierarchy, copies every component's fields and points references
        /// that led inside the original's hierarchy at the clone's counterparts.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation, Transform parent) {
            var map = new Dictionary<Object, Object>();
            GameObject Copy(GameObject source) {
                var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
                if (!source.activeSelf) go.SetActive(false);
                go.transform.localPosition = source.transform.localPosition;
                go.transform.localRotation = source.transform.localRotation;
                map[source] = go;
                map[source.transform] = go.transform;
                foreach (var c in source.components.Where(c => !(c is Transform))) {
                    var copy = (Component)System.Activator.CreateInstance(c.GetType());
                    Attach(go, copy);
                    map[c] = copy;
                }
                foreach (var child in source.transform.children) {
                    var childCopy = Copy(child.gameObject).transform;
                    childCopy.parentT = go.transform;
                    go.transform.children.Add(childCopy);
                }
                return go;
            }
            var clone = Copy(original);
            clone.name = original.name + "(Clone)";
            // Private fields are copied too unless marked NonSerialized, unlike Unity, which
            // copies only public or SerializeField fields. Arrays whose elements are not Objects,
            // lists and other reference values end up shared with the original, while Unity gives
            // the clone its own copies.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(System.NonSerializedAttribute), false)) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            clone.transform.parent = parent;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (!building && clone.activeInHierarchy) AwakeAll(clone);
            return clone;
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            if (value is Object o && map.TryGetValue(o, out var counterpart)) return counterpart;
            // Each clone gets its own Material, unlike Unity, where a clone keeps referring to the
            // same material asset.
            if (value is Material m) return new Material(m);
            if (value is System.Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) {
                var copy = (System.Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
