// Stands in for the Unity engine: its objects, components and behaviours, as the game's scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        //A missing or destroyed object compares equal to null, as in Unity
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object o) => Engine.destroyQueue.Add(o);

        public static GameObject Instantiate(GameObject original) => Instantiate(original, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Engine.Copy(original, parent);
            Engine.Wake(copy);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Component => Engine.Components<T>(true).FirstOrDefault();
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal SceneManagement.Scene scene;
        public bool activeSelf = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            scene = SceneManagement.SceneManager.active;
            scene?.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Activating wakes behaviours not yet woken, as Unity does, but neither activating nor
            // deactivating calls OnEnable or OnDisable, which Unity calls.
            activeSelf = value;
            if (value) { Engine.Wake(this); }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = Engine.Create(type, this);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => type == typeof(Transform) ? transform : components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component =>
            Engine.Hierarchy(gameObject).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Engine.Routine> routines = new List<Engine.Routine>();

        public Engine.Routine StartCoroutine(IEnumerator routine)
        {
            Engine.Routine r = new Engine.Routine { body = routine };
            routines.Add(r);
            Engine.Step(r);
            return r;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultExecutionOrder : Attribute
    {
        public int order;
        public DefaultExecutionOrder(int order) { this.order = order; }
    }
}
