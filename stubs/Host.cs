// Stand-in for the Unity engine: the host's side that the start and the tests drive. It registers the
// scenes, runs one frame at a time in Unity's order, copies, destroys and loads as the engine would,
// and fills [SerializeField] fields by name the way Unity's scene loader does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
    public static class Host {
        /// <summary>Sounds played, particles started, objects spawned and removed, in order; the reader clears it.</summary>
        public static readonly List<string> Events = new List<string>();
        public static bool QuitCalled { get; internal set; }
        internal static List<(string name, Action build)> scenes;
        internal static int sceneIndex, pendingScene = -1, frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object target, float due)> doomed = new List<(Object, float)>();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Registers the scenes in build order, resets time, keys, cursor and chance, and loads the first.</summary>
        public static void Play(params (string name, Action build)[] buildOrder) {
            scenes = buildOrder.ToList();
            frame = 0;
            Events.Clear();
            QuitCalled = false;
            Input.held.Clear();
            Input.before.Clear();
            Cursor.lockState = CursorLockMode.None;
            Random.generator = new System.Random(0);
            Load(0);
        }

        static void Load(int index) {
            foreach (GameObject g in objects.ToList())
                Remove(g, false);
            doomed.Clear();
            pendingScene = -1;
            sceneIndex = index;
            scenes[index].build();
        }

        /// <summary>Keeps the object and its children out of the running scene, to be copied by Instantiate.</summary>
        public static GameObject Prefab(GameObject original) {
            original.prefab = true;
            return original;
        }

        /// <summary>Sets fields by name, private ones of base classes too; the target may be a boxed struct.</summary>
        public static T Set<T>(T target, params (string field, object value)[] values) {
            foreach (var (field, value) in values) {
                FieldInfo f = null;
                for (Type t = target.GetType(); f == null; t = t.BaseType)
                    f = t.GetField(field, Fields);
                f.SetValue(target, value);
            }
            return target;
        }

        /// <summary>The components of type T on active objects of the running scene.</summary>
        public static List<T> All<T>() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>Runs one frame with these keys held.</summary>
        public static void Frame(params KeyCode[] held) {
            Input.before = Input.held;
            Input.held = new HashSet<KeyCode>(held);
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => !b.awake)) {
                b.awake = true;
                Send(b, "Awake");
                if (b.enabled)
                    Send(b, "OnEnable");
            }
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => b.enabled && !b.started)) {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => b.enabled))
                Send(b, "FixedUpdate");
            Physics2D.Step();
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => b.enabled))
                Send(b, "Update");
            foreach (MonoBehaviour b in All<MonoBehaviour>())
                foreach (Routine r in b.routines.ToList())
                    if (b.routines.Contains(r) && r.Due && !r.Advance())
                        b.routines.Remove(r);
            frame++;
            foreach (var d in doomed.Where(d => d.due <= Time.time + 1e-4f).ToList()) {
                doomed.Remove(d);
                Remove(d.target);
            }
            if (pendingScene >= 0)
                Load(pendingScene);
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args) {
            if (!b.awake && message != "Awake")
                return;
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
                MethodInfo m = t.GetMethod(message, Fields);
                if (m == null)
                    continue;
                try {
                    m.Invoke(b, args);
                } catch (TargetInvocationException e) {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return;
            }
        }

        internal static void SendAll(GameObject g, string message, object arg) {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                Send(b, message, arg);
        }

        internal static void Destroy(Object target, float t) => doomed.Add((target, Time.time + t));

        static void Remove(Object target, bool tell = true) {
            if (target.destroyed)
                return;
            if (target is Component c) {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject root = (GameObject)target;
            if (tell)
                Events.Add("removed " + root.name);
            root.transform.parent?.children.Remove(root.transform);
            foreach (GameObject g in root.Tree().ToList()) {
                g.destroyed = true;
                g.components.ForEach(comp => comp.destroyed = true);
                objects.Remove(g);
            }
        }

        /// <summary>
        /// Instantiate: copies the hierarchy and its components' serialized fields; references into the
        /// original's hierarchy point into the copy. The copy wakes in the next frame.
        /// </summary>
        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation) {
            var map = new Dictionary<Object, Object>();
            GameObject CopyTree(GameObject g, Transform parent) {
                GameObject copy = new GameObject(g.name) { layer = g.layer, activeSelf = g.activeSelf };
                map[g] = copy;
                map[g.transform] = copy.transform;
                foreach (Component c in g.components.Skip(1))
                    map[c] = copy.AddComponent(c.GetType());
                copy.transform.parent = parent;
                parent?.children.Add(copy.transform);
                foreach (Transform child in g.transform.children)
                    CopyTree(child.gameObject, copy.transform);
                return copy;
            }
            GameObject root = CopyTree(original, null);
            foreach (var (from, to) in map.Where(p => p.Key is Component).ToList())
                for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields).Where(f => f.IsPublic && !f.IsInitOnly || f.IsDefined(typeof(SerializeFieldAttribute))))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            root.name = original.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            Events.Add("spawned " + root.name);
            return root;
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is IList list && value.GetType().GetInterfaces().Any(i => i.IsGenericType && typeof(Object).IsAssignableFrom(i.GetGenericArguments()[0]))) {
                IList copy = value is Array a ? Array.CreateInstance(a.GetType().GetElementType(), a.Length) : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; i++) {
                    if (copy is Array)
                        copy[i] = Remap(list[i], map);
                    else
                        copy.Add(Remap(list[i], map));
                }
                return copy;
            }
            return value;
        }
    }
}
