// Stand-in for the Unity engine: Object, GameObject, Component, Transform and RectTransform, with the object
// lifetime the scripts rely on (destroyed objects equal null, Instantiate copies, activation wakes behaviours).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Host.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object marks its whole root as kept here. Unity applies DontDestroyOnLoad
            // only to root objects and their components.
            if (go) go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Host.live)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }

        /// <summary>
        /// Copies the object with its children and components: each component is a new instance with the public
        /// fields of the original, references inside the copied hierarchy pointing to the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>();
            var made = new List<GameObject>();
            GameObject copy = CloneTree(source, map, made);
            copy.name = source.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component from) ((Component)pair.Value).CopyFields(from, map);
            if (!Host.building)
                foreach (GameObject go in made)
                    if (go.activeInHierarchy) go.Wake();
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<GameObject> made)
        {
            var go = new GameObject(source.name);
            made.Add(go);
            go.layer = source.layer;
            go.selfActive = source.selfActive;
            map[source] = go;
            if (source.transform is RectTransform) go.AddComponent<RectTransform>();
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map, made).transform.SetParent(go.transform, false);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool isAsset;
        internal bool kept;

        public int layer;
        public Transform transform { get; private set; }


        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.live.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get { return selfActive && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy) ActivationChanged(!was);
        }

        private void ActivationChanged(bool nowActive)
        {
            if (isAsset || Host.building) return;
            if (nowActive) Wake();
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !nowActive) mb.Deactivated();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.selfActive) child.gameObject.ActivationChanged(nowActive);
        }

        /// <summary>Awake (once per behaviour), then OnEnable of the enabled ones.</summary>
        internal void Wake()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !destroyed && activeInHierarchy) mb.Wake();
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                var rect = new RectTransform();
                transform.MoveTo(rect);
                components[components.IndexOf(transform)] = rect;
                rect.gameObject = this;
                transform = rect;
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && !Host.building && !isAsset && activeInHierarchy) mb.Wake();
            return c;
        }

        /// <summary>Calls the method on every behaviour of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Inactive objects receive the message too. Unity does not send messages to inactive
            // objects.
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && Host.Call(mb, methodName, value == null ? null : new[] { value }))
                    received = true;
            if (!received) Host.Error("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // The name must match exactly. A path with '/' is not followed through the hierarchy
            // as Unity does.
            foreach (GameObject go in Host.live)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

        /// <summary>
        /// Instantiate's copy: engine components keep everything that was set on them, the game's behaviours their
        /// public fields; Object references are pointed into the copy where they point into the original.
        /// </summary>
        internal void CopyFields(Component from, Dictionary<object, object> map)
        {
            bool engine = !(this is MonoBehaviour);
            if (this is Behaviour b) b.enabledFlag = ((Behaviour)from).enabledFlag;
            // Only public fields of the game's behaviours are copied, so Unity's private
            // serialized fields are lost. A public field holding a plain class instance or
            // dictionary ends up shared between original and copy, where Unity's serialization
            // would give the copy its own.
            for (Type t = GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (engine || f.IsPublic))
                        f.SetValue(this, Remap(f.GetValue(from), map));
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o && map.TryGetValue(o, out object copy)) return copy;
            if (value is Array array)
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++) result.SetValue(Remap(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) result.Add(Remap(item, map));
                return result;
            }
            return value;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) mb.EnabledChanged();
            }
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue;
        private Vector3 localAngles;
        private Vector3 localScaleValue = Vector3.one;

        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform is null) return localScaleValue;
                Vector3 p = parentTransform.lossyScale;
                return new Vector3(localScaleValue.x * p.x, localScaleValue.y * p.y, localScaleValue.z * p.z);
            }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Angles are simply added to the parent's, and TransformPoint turns only by the z angle.
        /// Rotations are not composed as in Unity, so only rotation about z behaves like the
        /// engine.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return Normalized(parentTransform is null ? localAngles : localAngles + parentTransform.eulerAngles); }
            set { localAngles = parentTransform is null ? value : value - parentTransform.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Vector3 worldAngles = eulerAngles;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = worldAngles;
            }
        }

        public void Rotate(float x, float y, float z)
        {
            localAngles = Normalized(localAngles + new Vector3(x, y, z));
        }

        public Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            return position + Turn(new Vector3(local.x * s.x, local.y * s.y, local.z * s.z), eulerAngles.z);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale;
            Vector3 d = Turn(world - position, -eulerAngles.z);
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        internal static Vector3 Turn(Vector3 v, float degrees)
        {
            float c = Mathf.Cos(degrees * Mathf.Deg2Rad), s = Mathf.Sin(degrees * Mathf.Deg2Rad);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        private static Vector3 Normalized(Vector3 a)
        {
            return new Vector3(((a.x % 360) + 360) % 360, ((a.y % 360) + 360) % 360, ((a.z % 360) + 360) % 360);
        }

        /// <summary>Hands this transform's place in the hierarchy to the RectTransform that replaces it.</summary>
        internal void MoveTo(Transform other)
        {
            other.localPositionValue = localPositionValue;
            other.localAngles = localAngles;
            other.localScaleValue = localScaleValue;
            other.parentTransform = parentTransform;
            other.children = children;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            foreach (Transform child in children) child.parentTransform = other;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>The pivot is the centre, so the anchored position is the middle of the offsets.</summary>
        public Vector2 anchoredPosition
        {
            get { return (offsetMin + offsetMax) * 0.5f; }
            set
            {
                Vector2 shift = value - anchoredPosition;
                offsetMin += shift;
                offsetMax += shift;
            }
        }

        public Rect rect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                Vector2 parentSize = p is null ? new Vector2(Screen.width, Screen.height) : new Vector2(p.rect.width, p.rect.height);
                float width = offsetMax.x - offsetMin.x + (anchorMax.x - anchorMin.x) * parentSize.x;
                float height = offsetMax.y - offsetMin.y + (anchorMax.y - anchorMin.y) * parentSize.y;
                return new Rect(-width / 2, -height / 2, width, height);
            }
        }
    }
}
