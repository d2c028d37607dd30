// Stand-in for Unity's objects and components: only the members the game, its host and tests call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // a copy of a template joins the open scene as "<name>(Clone)"
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.components.Clear();
            foreach (Component c in original.components)
            {
                // The copy's fields are not remapped here. Unity points references to the
                // original's own components at the copy's, but here such a field still refers to
                // the template's component.
                Component twin = c.Copy();
                twin.gameObject = copy;
                copy.components.Add(twin);
                if (twin is Transform t)
                {
                    copy.transform = t;
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Only GameObjects can be destroyed here: passing a component throws an
        /// InvalidCastException, whereas Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy((GameObject)obj, t);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;
        internal int id;
        internal MonoBehaviour[] scripts;

        // joins the open scene; a RectTransform among the types makes it a UI object
        public GameObject(string name, params System.Type[] types)
        {
            this.name = name;
            transform = System.Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (System.Type type in types)
            {
                if (type != typeof(RectTransform))
                {
                    Attach((Component)System.Activator.CreateInstance(type));
                }
            }
            Engine.Add(this);
        }

        public GameObject gameObject => this;

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            scripts = null;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

        internal MonoBehaviour[] Scripts() => scripts ??= GetComponents<MonoBehaviour>();

        /// <summary>
        /// A method that no script has is skipped silently here, whereas Unity's default
        /// SendMessage logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour script in Scripts())
            {
                script.Call(methodName, value);
            }
        }

        public static GameObject Find(string name) => Engine.live.Find(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() where T : class => gameObject.GetComponents<T>();

        // fields are copied shallowly, so references to templates stay
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    // position is the centre in screen pixels
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        // bottom left, top left, top right, bottom right
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            float w = sizeDelta.x * localScale.x / 2, h = sizeDelta.y * localScale.y / 2;
            fourCornersArray[0] = new Vector3(position.x - w, position.y - h, 0);
            fourCornersArray[1] = new Vector3(position.x - w, position.y + h, 0);
            fourCornersArray[2] = new Vector3(position.x + w, position.y + h, 0);
            fourCornersArray[3] = new Vector3(position.x + w, position.y - h, 0);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

        // calls a message such as Start or OnTriggerEnter2D, public or not; a script error is logged and play goes on, as in Unity
        internal void Call(string method, object value = null)
        {
            (System.Type, string) key = (GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                methods[key] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                System.Console.Error.WriteLine($"{gameObject.name}.{method}: {e.InnerException}");
            }
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x / Screen.width * 2 - 1) * w, c.y + (position.y / Screen.height * 2 - 1) * h, c.z + position.z);
        }
    }
}
