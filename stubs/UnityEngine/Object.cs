// A plain stand-in for the Unity engine, not the engine: objects, components and 2D transforms,
// written from how the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
#pragma warning disable 660, 661
    public class Object {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool alive { get { return !destroyed; } }

        // 破棄はフレームの終わりに反映される
        public static void Destroy(Object obj) {
            if (obj) Engine.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Copies a GameObject with its children and components. Public fields of the copied
        /// components are copied, arrays as new arrays, and references inside the original point at
        /// their copies; other fields keep a new instance's values.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object {
            // Only GameObjects are handled here: for a component, source is null and the copy call
            // throws. Unity clones the component's whole GameObject and returns the matching
            // component.
            GameObject source = original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = source.copy(map);
            // Every copy is made active here, whereas Unity gives the clone the original's active
            // state, so an inactive template yields an inactive clone.
            copy.activeSelf = true;
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Key is Component from) {
                    foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                        // Private fields marked SerializeField are not copied here, though Unity
                        // copies them.
                        if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                        object value = f.GetValue(from);
                        if (value is Array array) {
                            Array copied = (Array)array.Clone();
                            for (int i = 0; i < copied.Length; i++) copied.SetValue(mapped(copied.GetValue(i), map), i);
                            value = copied;
                        }
                        f.SetValue(pair.Value, mapped(value, map));
                    }
                }
            }
            return (T)map[original];
        }

        static object mapped(object value, Dictionary<Object, Object> map) {
            return value is Object o && map.TryGetValue(o, out Object copy) ? copy : value;
        }

        public static bool operator ==(Object a, Object b) {
            bool liveA = a, liveB = b;
            return liveA && liveB ? ReferenceEquals(a, b) : liveA == liveB;
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public static implicit operator bool(Object obj) {
            return !ReferenceEquals(obj, null) && obj.alive;
        }
    }
#pragma warning restore 660, 661

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        /// <summary>
        /// Any string is accepted here, whereas Unity throws when a tag not defined in the project
        /// is set.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) {
            this.name = name;
            add(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        internal bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value) {
            // Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
            // scripts.
            activeSelf = value;
        }

        void add(Component c) {
            c.gameObject = this;
            components.Add(c);
        }

        // RectTransformはTransformと入れ替わる
        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            if (c is Transform t) {
                transform.handOver(t);
                components[0] = t;
                t.gameObject = this;
            } else {
                add(c);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component {
            foreach (Component c in components) {
                if (c is T found) return found;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return Engine.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        internal GameObject copy(Dictionary<Object, Object> map) {
            GameObject o = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            o.components.Clear();
            foreach (Component c in components) {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                o.add(n);
                map[c] = n;
            }
            map[this] = o;
            o.transform.localPosition = transform.localPosition;
            o.transform.localRotation = transform.localRotation;
            o.transform.localScale = transform.localScale;
            foreach (Transform child in transform.children) {
                child.gameObject.copy(map).transform.attach(o.transform);
            }
            return o;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal override bool alive { get { return !destroyed && gameObject.alive; } }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// A 2D transform: world values compose the parents' position, z rotation and x/y scale.
    /// foreach lists its children.
    /// </summary>
    public class Transform : Component, IEnumerable {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        float angle;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public Quaternion localRotation { get { return Quaternion.Euler(0, 0, angle); } set { angle = value.z; } }

        public Quaternion rotation { get { return Quaternion.Euler(0, 0, worldAngle); } set { angle = value.z - (parent == null ? 0 : parent.worldAngle); } }

        public Vector3 localEulerAngles { get { return new Vector3(0, 0, wrap(angle)); } }

        public Vector3 eulerAngles { get { return new Vector3(0, 0, wrap(worldAngle)); } }

        public Vector3 position {
            get { return parent == null ? localPosition : parent.transformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.inverseTransformPoint(value); }
        }

        float worldAngle { get { return angle + (parent == null ? 0 : parent.worldAngle); } }

        Vector2 lossyScale { get { return parent == null ? (Vector2)localScale : new Vector2(parent.lossyScale.x * localScale.x, parent.lossyScale.y * localScale.y); } }

        static float wrap(float a) {
            a %= 360;
            return a < 0 ? a + 360 : a;
        }

        static Vector3 rotate(Vector3 p, float degrees) {
            float r = degrees * Mathf.Deg2Rad;
            return new Vector3(p.x * Mathf.Cos(r) - p.y * Mathf.Sin(r), p.x * Mathf.Sin(r) + p.y * Mathf.Cos(r), p.z);
        }

        Vector3 transformPoint(Vector3 p) {
            Vector3 q = localPosition + rotate(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z), angle);
            return parent == null ? q : parent.transformPoint(q);
        }

        Vector3 inverseTransformPoint(Vector3 p) {
            Vector3 q = rotate((parent == null ? p : parent.inverseTransformPoint(p)) - localPosition, -angle);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z);
        }

        // ワールド座標・回転・スケールを保ったまま親を変える
        public void SetParent(Transform p) {
            Vector3 world = position;
            float worldRotation = worldAngle;
            Vector2 scale = lossyScale;
            attach(p);
            position = world;
            rotation = Quaternion.Euler(0, 0, worldRotation);
            Vector2 parentScale = p == null ? Vector2.one : p.lossyScale;
            localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, localScale.z);
        }

        internal void attach(Transform p) {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }

        internal void handOver(Transform t) {
            t.localPosition = localPosition;
            t.localScale = localScale;
            t.angle = angle;
            t.attach(parentTransform);
            attach(null);
            t.children = children;
            foreach (Transform child in children) child.parentTransform = t;
        }

        public IEnumerator GetEnumerator() {
            return children.ToArray().GetEnumerator();
        }

        public Transform FindChild(string name) {
            return children.Find(c => c.name == name);
        }

        public void SetAsLastSibling() {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Add(this);
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
    }
}
