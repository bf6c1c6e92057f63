// Stand-in for Unity: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour). Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }
        public int GetInstanceID() => id;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        // As in Unity, a destroyed object equals null and is false.
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => this == o as Object;
        public override int GetHashCode() => id;

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.doomed.Add(obj);

        /// <summary>Copies a GameObject, its children and its components' fields into the scene.</summary>
        public static Object Instantiate(Object original)
        {
            var copy = Host.Copy((GameObject)original, null);
            copy.name = original.name + "(Clone)";
            if (copy.activeInHierarchy)
                Host.Switch(copy, true);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Live<T>();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy =>
            activeSelf && (transform.parent ? transform.parent.gameObject.activeInHierarchy : !isPrefab);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Host.Switch(this, !was);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                Host.Wake(c);
            return c;
        }

        /// <summary>This object and its descendants, skipping inactive ones when activeOnly.</summary>
        internal IEnumerable<GameObject> Tree(bool activeOnly) =>
            activeOnly && !activeSelf ? Enumerable.Empty<GameObject>()
                : transform.children.SelectMany(t => t.gameObject.Tree(activeOnly)).Prepend(this);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree(true).SelectMany(g => g.components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t; t = t.parent)
                foreach (var c in t.gameObject.components.OfType<T>())
                    return c;
            return default;
        }

        /// <summary>Calls the method on every enabled MonoBehaviour of an active object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
                return;
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
                if (c.enabled)
                    Host.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        bool on = true;

        /// <summary>Switching it sends OnEnable or OnDisable to an active, awoken behaviour.</summary>
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                on = value;
                if (gameObject.activeInHierarchy && this is MonoBehaviour m && m.awoken)
                    Host.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => on && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal class Repeat { public string method; public double next; public float rate; }

        internal bool awoken, started;
        internal List<Repeat> repeats = new List<Repeat>();

        /// <summary>Calls the method by name after time seconds, then every repeatRate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            repeats.Add(new Repeat { method = methodName, next = Time.now + time, rate = repeatRate });

        public void CancelInvoke(string methodName) => repeats.RemoveAll(r => r.method == methodName);

        public static void print(object message) => Console.WriteLine(message);
    }
}
