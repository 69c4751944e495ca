// Stand-in for Unity's engine (UnityEngine): a plain object model, scene and frame loop that let the
// game's scripts run without Unity. It draws nothing and has no physics.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here: a component passed in fails the cast, whereas
            // Unity copies that component's whole object and returns the copied component.
            return ((GameObject)original).Clone(null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            (copy as GameObject).transform.position = position;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Removal here is immediate and takes the object out of the scene, whereas Unity
            // destroys at the end of the frame; a component passed in gives null from the cast and
            // throws, where Unity would remove just that component.
            GameObject gameObject = obj as GameObject;
            gameObject.transform.SetParent(null);
            gameObject.Leave();
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in GameObject.scene)
            {
                if (gameObject.activeInHierarchy)
                {
                    found.AddRange(gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>
    /// Active flags are kept, but the component searches below look at inactive objects too.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        private bool active = true;
        internal bool inScene = true;
        public string tag = "Untagged";

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>
        /// A Transform subtype among the components, such as RectTransform, becomes the transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.Find(components, typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            transform = (Transform)Attach(transformType);
            foreach (Type type in components)
            {
                if (type != transformType)
                {
                    Attach(type);
                }
            }
            scene.Add(this);
        }

        private Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Attach(typeof(T));
        }

        public T GetComponent<T>() where T : Component
        {
            return components.Find(c => c is T) as T;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>(GetComponents<T>());
            for (int i = 0; i < transform.childCount; i++)
            {
                found.AddRange(transform.GetChild(i).gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity also calls OnEnable or OnDisable on the object's
            // behaviours, which this stub never does.
            active = value;
        }

        /// <summary>
        /// Calls the named method, public or not, on every behaviour of this object that has it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                (component as Behaviour)?.Call(methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            // Names are compared whole, so a path such as "a/b" finds nothing here, while Unity
            // treats a slash as a hierarchy path.
            return scene.Find(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return scene.Find(g => g.tag == tag && g.activeInHierarchy);
        }

        /// <summary>
        /// A copy of this hierarchy with new components whose public fields are copied, as Unity
        /// copies serialized fields.
        /// </summary>
        internal GameObject Clone(Transform parent)
        {
            // The copy keeps the plain name, where Unity appends "(Clone)", and copied fields that
            // point at objects inside the original hierarchy still point there, where Unity
            // redirects them to the copies.
            GameObject copy = new GameObject(name, transform.GetType());
            copy.tag = tag;
            copy.active = active;
            foreach (Component component in components)
            {
                Component target = component is Transform ? copy.transform : copy.Attach(component.GetType());
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(target, field.GetValue(component));
                    }
                }
            }
            copy.transform.SetParent(parent);
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Clone(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Takes this object and its children out of the scene.
        /// </summary>
        internal void Leave()
        {
            scene.Remove(this);
            inScene = false;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Leave();
            }
        }

        internal IEnumerable<Behaviour> Behaviours()
        {
            foreach (Component component in components.ToArray())
            {
                if (component is Behaviour behaviour)
                {
                    yield return behaviour;
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        /// <summary>
        /// No rotation is inherited, so the world angles are the local ones, kept in 0..360.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return localEulerAngles; }
            set { localEulerAngles = new Vector3(Repeat(value.x), Repeat(value.y), Repeat(value.z)); }
        }

        private static float Repeat(float angle)
        {
            return angle - 360f * (float)Math.Floor(angle / 360f);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Follows a path of child names such as "a/b".
        /// </summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string name in path.Split('/'))
            {
                found = found.children.Find(c => c.gameObject.name == name);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }

        /// <summary>
        /// Positions are not inherited here, so worldPositionStays changes nothing.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (this.parent != null)
            {
                this.parent.children.Remove(this);
            }
            this.parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;
        public bool enabled = true;

        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = Method(GetType(), methodName);
            if (method != null)
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        private static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    method = Array.Find(t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                        m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            return method;
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }

        /// <summary>
        /// Host only: runs one frame. Each active behaviour gets Start once, then Update every frame.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            // Unity also calls Awake and OnEnable, and LateUpdate after Update; this loop calls
            // only Start and Update.
            Time.deltaTime = deltaTime;
            foreach (Behaviour behaviour in Running())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (Behaviour behaviour in Running())
            {
                if (behaviour.started && behaviour.gameObject.activeInHierarchy && behaviour.enabled && behaviour.gameObject.inScene)
                {
                    behaviour.Call("Update");
                }
            }
        }

        private static List<Behaviour> Running()
        {
            List<Behaviour> running = new List<Behaviour>();
            foreach (GameObject gameObject in GameObject.scene)
            {
                if (gameObject.activeInHierarchy)
                {
                    running.AddRange(gameObject.Behaviours());
                }
            }
            running.RemoveAll(b => !b.enabled);
            return running;
        }
    }
}
