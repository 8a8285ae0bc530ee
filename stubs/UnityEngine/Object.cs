// Stand-in for the Unity engine (not Unity's code): objects, game objects and components,
// with Unity's "fake null" after Destroy, cloning by Instantiate and messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        internal bool dying;   // Destroy(obj) called this frame: gone from physics, destroyed at the end of the frame

        public string name { get { return objectName; } set { objectName = value ?? ""; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation);
        }
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t <= 0f)
            {
                obj.dying = true;
            }
            Engine.Doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        bool active = true;
        string objectTag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { go = this });
            Engine.Objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag that is not defined.
        /// </summary>
        public string tag { get { return objectTag; } set { objectTag = value; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { var p = transform.parent; return active && (p is null || p.gameObject.activeInHierarchy); }
        }
        internal bool IsAsset { get { var p = transform.parent; return asset || (!(p is null) && p.gameObject.IsAsset); } }
        internal bool Dying { get { var p = transform.parent; return dying || (!(p is null) && p.gameObject.Dying); } }
        internal bool Live { get { return !destroyed && !IsAsset && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.AwakeTree(this);
        }

        public T GetComponent<T>()
        {
            // A destroyed object returns null here, where Unity throws a
            // MissingReferenceException.
            if (destroyed) return default(T);
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b && !IsAsset && !Engine.Building && activeInHierarchy) Engine.Awake(b);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Engine.Objects) if (g.Live && g.tag == tag) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        Vector3 pos;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Rotation is only a stored value here: it neither turns children nor changes any
        /// position. In Unity, a parent's rotation turns its children.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return pos; }
            set { Shift(value - pos); }
        }
        void Shift(Vector3 delta)
        {
            pos += delta;
            foreach (var c in children) c.Shift(delta);
        }
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (!(parentTransform is null)) parentTransform.children.Remove(this);
                parentTransform = value is null || value.destroyed ? null : value;
                if (!(parentTransform is null)) parentTransform.children.Add(this);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartRoutine(this, routine);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal float wakeAt;
        internal int lastFrame;
        internal bool done;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
