// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Transform, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Passing a component as original makes this cast throw in the stub, whereas Unity
            // clones the component's whole GameObject and returns the matching component of the
            // copy.
            return Engine.Clone((GameObject)(Object)original, position, rotation) as T;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            // A component makes this cast throw in the stub; Unity's Destroy also accepts a
            // component and removes just that component from its GameObject.
            Engine.Destroy((GameObject)obj, t);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SendMessage(string methodName)
        {
            components.ForEach(c => Engine.Call(c, methodName));
        }

        public static GameObject Find(string name) => FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            return transform.Tree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => parentTransform;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 position = this.position;
            Quaternion rotation = this.rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
            }
        }

        internal IEnumerable<Transform> Tree() => children.ToArray().SelectMany(c => c.Tree()).Prepend(this);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            // The stub turns only about z, using just value.x and value.y; Unity rotates so that
            // right points along the full 3D vector.
            set => rotation = Quaternion.Euler(0, 0, MathF.Atan2(value.y, value.x) * Mathf.Rad2Deg);
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            // Likewise only a z rotation here, ignoring value.z, unlike Unity.
            set => rotation = Quaternion.Euler(0, 0, MathF.Atan2(value.y, value.x) * Mathf.Rad2Deg - 90);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Step()) Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((Time.time + time, this, methodName));
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeAt;
        internal int frame;

        /// <summary>Runs to the next yield; false once the routine is over.</summary>
        internal bool Step()
        {
            frame = Time.frameCount;
            bool more = Engine.Try(routine.MoveNext);
            wakeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return more;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
