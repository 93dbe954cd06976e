// Stand-in for the Unity engine: objects, game objects, components and transforms, with Unity's fake
// null for destroyed objects and parent/child transforms in two dimensions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Equals falls back to reference equality here, so a destroyed object does not Equals
        /// null, unlike Unity, whose Equals gives the same answer as ==.
        /// </summary>
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Host.Copy(original, position, rotation);
        public static void Destroy(Object obj, float t = 0) => Host.Destroy(obj, t);
    }

    public sealed class GameObject : Object {
        public readonly Transform transform;
        public int layer;
        internal bool activeSelf = true, prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Hiding stops the coroutines below; showing again enables the behaviours that already woke.</summary>
        public void SetActive(bool value) {
            bool was = activeInHierarchy;
            activeSelf = value;
            // Deactivating only clears coroutines and sends no OnDisable, unlike Unity, which
            // calls OnDisable on each enabled behaviour that goes inactive.
            foreach (MonoBehaviour b in Tree().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) {
                if (was && !activeInHierarchy)
                    b.routines.Clear();
                else if (!was && b.gameObject.activeInHierarchy && b.awake && b.enabled)
                    Host.Send(b, "OnEnable");
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type) {
            // No Awake or OnEnable is sent here, unlike Unity, which runs Awake inside
            // AddComponent when the object is active.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            return c;
        }
        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
    }

    public class Component : Object {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.components.OfType<T>().ToArray();
    }

    public class Behaviour : Component {
        /// <summary>
        /// A plain field: setting it sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awake, started;
        internal readonly List<Routine> routines = new List<Routine>();

        public void StartCoroutine(IEnumerator routine) {
            Routine r = new Routine { steps = routine };
            // The coroutine starts even on an inactive object and nothing is returned, unlike
            // Unity, which refuses to start it there with an error and returns a Coroutine.
            if (r.Advance())
                routines.Add(r);
        }
        public void StopAllCoroutines() => routines.Clear();
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: it goes on in the first frame after the one it yielded in, once its wait is over.</summary>
    internal class Routine {
        internal IEnumerator steps;
        int frame;
        float until;
        internal bool Due => Host.frame > frame && Time.time >= until - 1e-4f;
        internal bool Advance() {
            if (!steps.MoveNext())
                return false;
            frame = Host.frame;
            until = Time.time + (steps.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }
    }

    /// <summary>
    /// Position, rotation about z and scale relative to the parent; the world values follow the parent's
    /// 2D matrix, so a negative x scale mirrors the children.
    /// </summary>
    public class Transform : Component {
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        // The world matrix: x axis (a, b), y axis (c, d), then the translation t.
        void Matrix(out float a, out float b, out float c, out float d, out Vector3 t) {
            double r = localRotation.z * Math.PI / 180;
            float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
            float la = cos * localScale.x, lb = sin * localScale.x, lc = -sin * localScale.y, ld = cos * localScale.y;
            if (parent == null) {
                a = la; b = lb; c = lc; d = ld; t = localPosition;
                return;
            }
            parent.Matrix(out float pa, out float pb, out float pc, out float pd, out _);
            a = pa * la + pc * lb; b = pb * la + pd * lb; c = pa * lc + pc * ld; d = pb * lc + pd * ld;
            t = parent.position + new Vector3(pa * localPosition.x + pc * localPosition.y, pb * localPosition.x + pd * localPosition.y, localPosition.z);
        }

        public Vector3 position {
            get {
                Matrix(out _, out _, out _, out _, out Vector3 t);
                return t;
            }
            set {
                if (parent == null) {
                    localPosition = value;
                    return;
                }
                parent.Matrix(out float a, out float b, out float c, out float d, out Vector3 t);
                Vector3 p = value - t;
                float det = a * d - b * c;
                localPosition = new Vector3((d * p.x - c * p.y) / det, (a * p.y - b * p.x) / det, p.z);
            }
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : Quaternion.Euler(0, 0, parent.rotation.z + localRotation.z);
            set => localRotation = parent == null ? value : Quaternion.Euler(0, 0, value.z - parent.rotation.z);
        }

        internal Vector3 lossyScale => parent == null ? localScale : new Vector3(parent.lossyScale.x * localScale.x, parent.lossyScale.y * localScale.y, 1);

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform newParent) {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = pos;
            rotation = rot;
            localScale = newParent == null ? scale : new Vector3(scale.x / newParent.lossyScale.x, scale.y / newParent.lossyScale.y, localScale.z);
        }
    }
}
