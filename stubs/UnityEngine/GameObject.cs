// Stand-in for the Unity engine: GameObject, its components, activation and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keepOnLoad;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        /// <summary>Listing typeof(RectTransform) gives the object a RectTransform, as in Unity.</summary>
        public GameObject(string name, params Type[] componentTypes)
            : this(name, Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0, true)
        {
            foreach (Type type in componentTypes)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        internal GameObject(string name, bool rect, bool register)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (register) Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get { return activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeFlag) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            if (was && !activeInHierarchy) Engine.Deactivated(this);
            else if (!was && activeInHierarchy) Engine.Activated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) Engine.Awaken(component);
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T) found.Add((T)(object)c);
            }
            return found.ToArray();
        }

        /// <summary>This object is always searched; its children only while active, unless asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            object own = GetComponent(typeof(T));
            if (own != null) return (T)own;
            foreach (Transform child in transform.children)
            {
                if (!includeInactive && !child.gameObject.activeSelf) continue;
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// Unity reports an error for a tag that is missing from the project's tag list, but this
        /// stub only compares the strings, so any value gives true or false.
        /// </summary>
        public bool CompareTag(string value) { return tag == value; }

        /// <summary>Calls the named method, of any access, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo method = Engine.FindMethod(c.GetType(), methodName);
                if (method == null) continue;
                received = true;
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                Engine.Call(c, method, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>An active object by name, or by a path of names such as "Canvas/ShopCanvas".</summary>
        public static GameObject Find(string name)
        {
            // Trimming the slashes loses the meaning of a leading '/': in Unity "/Canvas" matches
            // only a root object, but here it matches a Canvas at any depth.
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = path.Length - 1;
                while (i >= 0 && t != null && t.gameObject.name == path[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0) return go;
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) Engine.Deactivated(this);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray())
            {
                // This stub sends OnDestroy to every script, even on an object that was never
                // active, whereas Unity calls it only on objects that have been active.
                if (c is MonoBehaviour) Engine.CallMessage((MonoBehaviour)c, "OnDestroy");
                c.destroyed = true;
            }
            if (transform.parentTransform != null) transform.parentTransform.children.Remove(transform);
            destroyed = true;
            Engine.Unregister(this);
        }
    }
}
