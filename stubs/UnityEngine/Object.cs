// Stand-in for the Unity engine: Object (fake null after Destroy, Instantiate), GameObject (scene
// queries, components, SendMessage), Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        internal string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Returns the bare name, where Unity's ToString gives the name followed by the object's
        /// type in parentheses.
        /// </summary>
        public override string ToString() => name;

        // Destruction takes effect at the end of the frame (or t seconds of game time later).
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Scene.ScheduleDestroy(obj, Time.time + t);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components can be cloned in this stub, while Unity's
            // Instantiate also copies other Objects, such as assets.
            if (source == null) throw new ArgumentException("Only GameObjects and Components can be instantiated here.");
            var map = Cloner.Clone(source);
            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.position = position;
            root.transform.rotation = rotation;
            return (Object)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        /// <summary>
        /// This is a plain field with no check, so any string can be set, while Unity throws for a
        /// tag that is not defined in its tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Scene.objects.Add(this);
        }
        // A clone is built without its own Transform; the cloner adds the copied components.
        internal GameObject(string name, bool bare) { this.name = name; Scene.objects.Add(this); }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelf) return false;
                return !destroyed;
            }
        }
        public void SetActive(bool value) => activeSelf = value;

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Animation animation => GetComponent<Animation>();
        public GUITexture guiTexture => GetComponent<GUITexture>();
        public GUIText guiText => GetComponent<GUIText>();
        public Camera camera => GetComponent<Camera>();

        public void SendMessage(string methodName) => SendMessage(methodName, (object[])null);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, new[] { value });
        void SendMessage(string methodName, object[] args)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed)
                    received |= Scene.Call(mb, methodName, args);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only the whole name is matched, while Unity's Find also accepts a hierarchy path with
        /// slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Scene.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (var go in Scene.objects)
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Scene.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

        public Rigidbody rigidbody => gameObject.rigidbody;
        public Collider collider => gameObject.collider;
        public Renderer renderer => gameObject.renderer;
        public AudioSource audio => gameObject.audio;
        public Animation animation => gameObject.animation;
        public GUITexture guiTexture => gameObject.guiTexture;
        public GUIText guiText => gameObject.guiText;
        public Camera camera => gameObject.camera;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Scene.StartCoroutine(this, routine);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => Scene.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Scene.FindMethod(GetType(), methodName, 0);
            return m == null ? null : Scene.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Scene.InvokeRepeating(this, methodName, time, repeatRate);

        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so no required component is ever added, unlike Unity, which adds it
        /// alongside the component.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
