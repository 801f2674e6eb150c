// Stand-in for the Unity engine, which can't be had here: the scene's objects and components,
// with only the members that the game's scripts call, and the frame loop that does the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        /// <summary>
        /// Unity's Destroy takes any Object and waits until the end of the frame; this stub casts
        /// to GameObject, so a component throws InvalidCastException, and it marks the object, its
        /// components and its children destroyed at once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = (GameObject)obj;
            gameObject.transform.parent = null;
            Engine.Remove(gameObject);
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.objects.SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            this.transform = this.AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Animation animation => this.GetComponent<Animation>();
        public Rigidbody rigidbody => this.GetComponent<Rigidbody>();

        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            // Copied once here; in Unity a component's name always reads and writes its
            // GameObject's name, so a later rename shows on both.
            component.name = this.name;
            this.components.Add(component);
            Engine.Serialize(component);
            Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return this.components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : class
        {
            return this.components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            T found = this.GetComponent<T>();
            foreach (Transform child in this.transform)
            {
                found = found ?? child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!this.Receive(methodName, value))
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName, object value = null)
        {
            bool received = false;
            for (Transform t = this.transform; t != null; t = t.parent)
            {
                received |= t.gameObject.Receive(methodName, value);
            }
            if (!received)
            {
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
            }
        }

        private bool Receive(string methodName, object value)
        {
            bool received = false;
            foreach (Component component in this.components.ToArray())
            {
                received |= Engine.Call(component, methodName, value);
            }
            return received;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => this.gameObject.transform;
        public Animation animation => this.gameObject.animation;
        public Rigidbody rigidbody => this.gameObject.rigidbody;

        public T GetComponent<T>() where T : class => this.gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => this.gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, object value = null) => this.gameObject.SendMessage(methodName, value);
        public void SendMessageUpwards(string methodName, object value = null) => this.gameObject.SendMessageUpwards(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        public Quaternion rotation;
        private Transform parentTransform;
        private List<Transform> children = new List<Transform>();

        public Vector3 forward => this.rotation.forward;

        public Transform parent
        {
            get { return this.parentTransform; }
            set
            {
                this.parentTransform?.children.Remove(this);
                this.parentTransform = value;
                value?.children.Add(this);
            }
        }

        public void LookAt(Transform target)
        {
            this.LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            this.rotation = Quaternion.LookRotation(worldPosition - this.position);
        }

        public IEnumerator GetEnumerator()
        {
            return this.children.ToList().GetEnumerator();
        }
    }

    // The engine's part: the scene, the serializer's defaults, messages and one frame at a time.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();

        public static void Clear()
        {
            objects.Clear();
        }

        /// <summary>
        /// Unlike Unity's frame, no FixedUpdate or LateUpdate is called; only Start, Update,
        /// velocity motion and animation advance.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<Component> all = objects.SelectMany(o => o.components).ToList();
            foreach (MonoBehaviour behaviour in all.OfType<MonoBehaviour>())
            {
                if (behaviour && behaviour.enabled && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in all.OfType<MonoBehaviour>())
            {
                if (behaviour && behaviour.enabled && behaviour.started)
                {
                    // An exception from Update leaves this loop and the rest of the frame undone,
                    // whereas Unity logs it and goes on with the other behaviours.
                    Call(behaviour, "Update");
                }
            }
            foreach (Rigidbody body in all.OfType<Rigidbody>())
            {
                body.transform.position += body.velocity * deltaTime;
            }
            foreach (Animation animation in all.OfType<Animation>())
            {
                animation.Advance(deltaTime);
            }
        }

        internal static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            gameObject.components.ForEach(c => c.destroyed = true);
            objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform)
            {
                Remove(child.gameObject);
            }
        }

        // like Unity's serializer: a public field left null gets an empty array, list or [Serializable] class
        internal static void Serialize(object obj)
        {
            // Only public fields are filled; Unity's serializer also fills private fields marked
            // [SerializeField].
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = field.FieldType;
                if (field.GetValue(obj) == null && (type.IsArray || type.IsDefined(typeof(SerializableAttribute), false)
                    && type.IsClass && type.GetConstructor(Type.EmptyTypes) != null))
                {
                    object value = type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type);
                    field.SetValue(obj, value);
                    Serialize(value);
                }
            }
        }

        internal static bool Call(Component component, string methodName, object value = null)
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (method != null)
                {
                    method.Invoke(component, BindingFlags.DoNotWrapExceptions, null,
                        method.GetParameters().Length == 0 ? null : new[] { value }, null);
                    return true;
                }
            }
            return false;
        }
    }
}
