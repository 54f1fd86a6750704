// Stand-in for Unity's object model, written for the scripts in src/: objects, components,
// behaviours, transforms, coroutines and the attributes they use.
using System.Collections;
using System.Collections.Generic;
using NonSerialized = System.NonSerializedAttribute;

namespace UnityEngine {
    public class Object {
        string objectName;
        /// <summary>A component's name is its object's.</summary>
        public string name {
            get => this is Component c ? c.gameObject.name : objectName;
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }
        [NonSerialized] internal bool destroyed;

        /// <summary>A destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Equals is plain reference identity, unlike Unity, where Equals follows the same
        /// destroyed-equals-null rule as ==.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null) =>
            Host.Clone(original, position, rotation, parent);
        public static void Destroy(Object obj, float t = 0f) => Host.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            go.transform.Root.gameObject.ddol = true;
        }
    }

    public sealed class GameObject : Object {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool asset, ddol;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => transform.Root.gameObject.asset;
        /// <summary>Every object counts as in the active scene, which isn't loaded while it is torn down.</summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();

        public T AddComponent<T>() where T : Component, new() {
            var c = new T();
            Host.Attach(this, c);
            if (!Host.building && !IsAsset && activeInHierarchy) Host.Awake(c);
            return c;
        }

        public T GetComponent<T>() {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>() {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        /// <summary>
        /// The object's own component is returned even when this object is inactive, unlike Unity,
        /// where the default search returns components only on active objects.
        /// </summary>
        public T GetComponentInChildren<T>() {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (var child in transform.children) {
                if (!child.gameObject.activeInHierarchy) continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value && !Host.building && !IsAsset && activeInHierarchy) Host.AwakeAll(this);
            if (!value) Host.StopRoutines(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Calls the method on every MonoBehaviour of this object (how an animation event arrives).</summary>
        public void SendMessage(string methodName) => Host.Send(this, methodName, null);

        public static GameObject Find(string name) => Host.FindFirst(o => o.name == name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => Host.FindFirst(o => o.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.FindAll(o => o.tag == tag).ToArray();
    }

    public class Component : Object {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(string methodName) =>
            Host.StartRoutine(this, (IEnumerator)Host.Call(this, methodName, null), methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine, null);
        public void StopCoroutine(string methodName) => Host.StopRoutines(r => r.owner == this && r.name == methodName);
        public void StopAllCoroutines() => Host.StopRoutines(r => r.owner == this);
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.time + time));
    }

    public class Transform : Component {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        internal Transform Root => parentT is null ? this : parentT.Root;

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent {
            get => parentT;
            set {
                Vector3 p = position;
                Quaternion r = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position {
            get => parentT is null ? localPosition : parentT.position + parentT.rotation * localPosition;
            set => localPosition = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
        }

        public Quaternion rotation {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 right => rotation * Vector3.right;
        public Transform GetChild(int index) => children[index];
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

        /// <summary>Finds a descendant by a path of names, e.g. "Animation/Particle System".</summary>
        public Transform Find(string path) {
            Transform t = this;
            foreach (var part in path.Split('/')) {
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }
    }

    public sealed class Coroutine { }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class SerializeField : System.Attribute { }

    public class RangeAttribute : System.Attribute {
        public RangeAttribute(float min, float max) { }
    }
}
