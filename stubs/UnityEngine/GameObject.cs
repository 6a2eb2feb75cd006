// Stand-in for Unity's GameObject: a named node with a Transform and components, active flags, tag,
// layer, scene membership, component queries, Find by name/path/tag, and SendMessage
// by reflection (private methods included).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        readonly Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";
        int m_Layer;
        internal bool m_BeingDestroyed;

        /// <summary>The scene this object belongs to while it is a root (children follow their root).</summary>
        internal SceneData m_Scene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, SceneManager.SceneForNewObjects)
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            m_Scene = scene;
            World.GameObjects.Add(this);
            m_Transform = new Transform();
            Attach(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public Scene scene { get { return new Scene(m_Transform.root.gameObject.m_Scene); } }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public int layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        //------------------------------------------------------------------------------------------------
        // Activation

        public bool activeSelf { get { return m_ActiveSelf; } }

        /// <summary>Active itself and all its parents, in a loaded scene (not an asset), not being destroyed.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_BeingDestroyed || !m_ActiveSelf)
                {
                    return false;
                }
                Transform parent = m_Transform.parent;
                if (parent == null)
                {
                    return m_Scene != null && m_Scene.IsLive;
                }
                return parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Active itself and all its parents, whatever the scene (used by the component queries).</summary>
        internal bool IsActiveChain()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.m_ActiveSelf)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            RefreshHierarchy();
        }

        /// <summary>Sets the flag without messages (used while cloning).</summary>
        internal void SetActiveFlag(bool value)
        {
            m_ActiveSelf = value;
        }

        /// <summary>Sends Awake/OnEnable/OnDisable to the scripts of this object and its children whose state changed.</summary>
        internal void RefreshHierarchy()
        {
            foreach (GameObject go in SelfAndDescendants(false))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        mb.SyncState();
                    }
                }
            }
        }

        /// <summary>This object and all its descendants, parents before children.</summary>
        internal List<GameObject> SelfAndDescendants(bool activeOnly)
        {
            List<GameObject> list = new List<GameObject>();
            CollectDescendants(this, list, activeOnly);
            return list;
        }

        static void CollectDescendants(GameObject go, List<GameObject> list, bool activeOnly)
        {
            if (activeOnly && !go.m_ActiveSelf)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                CollectDescendants(child.gameObject, list, activeOnly);
            }
        }

        /// <summary>Moves this root object into another scene, running the messages its new state calls for.</summary>
        internal void MoveToScene(SceneData scene)
        {
            m_Scene = scene;
            RefreshHierarchy();
        }

        //------------------------------------------------------------------------------------------------
        // Components

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            World.Components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type required = require.m_Type0;
                if (required != null && !required.IsAbstract && GetComponent(required) == null)
                {
                    AddComponent(required);
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb != null)
            {
                mb.SyncState();
            }
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>The first component whose class name (or full name) is the given one.</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            AddComponentsOf(this, type, found);
            return ToArray(found, type);
        }

        public T[] GetComponents<T>()
        {
            return ToArray<T>(GetComponents(typeof(T)));
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !IsActiveChain())
            {
                return null;
            }
            foreach (GameObject go in SelfAndDescendants(!includeInactive))
            {
                Component c = go.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            if (includeInactive || IsActiveChain())
            {
                foreach (GameObject go in SelfAndDescendants(!includeInactive))
                {
                    AddComponentsOf(go, type, found);
                }
            }
            return ToArray(found, type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return ToArray<T>(GetComponentsInChildren(typeof(T), false));
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        static void AddComponentsOf(GameObject go, Type type, List<Component> found)
        {
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    found.Add(c);
                }
            }
        }

        /// <summary>An array whose runtime element type is the requested type (so callers can cast it).</summary>
        static Component[] ToArray(List<Component> found, Type type)
        {
            Type element = typeof(Component).IsAssignableFrom(type) ? type : typeof(Component);
            Array array = Array.CreateInstance(element, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                array.SetValue(found[i], i);
            }
            return (Component[])array;
        }

        static T[] ToArray<T>(Component[] found)
        {
            T[] array = new T[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                array[i] = (T)(object)found[i];
            }
            return array;
        }

        //------------------------------------------------------------------------------------------------
        // Find

        /// <summary>The first active object with that name, or with that path ("a/b/c", "/root/child").</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            bool fromRoot = name.StartsWith("/");
            foreach (GameObject go in World.GameObjects)
            {
                if (go.activeInHierarchy && go.MatchesPath(parts, fromRoot))
                {
                    return go;
                }
            }
            return null;
        }

        bool MatchesPath(string[] parts, bool fromRoot)
        {
            Transform t = m_Transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return !fromRoot || t == null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in World.GameObjects)
            {
                if (go.activeInHierarchy && go.m_Tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        //------------------------------------------------------------------------------------------------
        // Messages

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls the method of that name on every script of this object (private ones too).</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = DeliverMessage(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
            }
        }

        bool DeliverMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed)
                {
                    continue;
                }
                MethodInfo method;
                object[] args;
                if (PickReceiver(mb.GetType(), methodName, value, out method, out args))
                {
                    received = true;
                    World.Call(mb, method, args);
                }
            }
            return received;
        }

        /// <summary>
        /// Picks the method a message with that value reaches: a one-parameter overload that accepts the value,
        /// else a parameterless one; a null value prefers the parameterless one, else passes null (or the
        /// parameter's default).
        /// </summary>
        static bool PickReceiver(Type type, string methodName, object value, out MethodInfo method, out object[] args)
        {
            List<MethodInfo> candidates = World.FindMethods(type, methodName);
            MethodInfo parameterless = candidates.Find(m => m.GetParameters().Length == 0);
            MethodInfo oneParameter = null;
            foreach (MethodInfo m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType || ps[0].HasDefaultValue : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    oneParameter = m;
                    break;
                }
            }
            method = null;
            args = null;
            if (value != null && oneParameter != null)
            {
                method = oneParameter;
                args = new object[] { value };
            }
            else if (parameterless != null)
            {
                method = parameterless;
                args = null;
            }
            else if (value == null && oneParameter != null)
            {
                ParameterInfo p = oneParameter.GetParameters()[0];
                method = oneParameter;
                args = new object[] { p.HasDefaultValue ? p.DefaultValue : null };
            }
            return method != null;
        }

        //------------------------------------------------------------------------------------------------
        // Destroy

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            List<GameObject> all = SelfAndDescendants(false);
            foreach (GameObject go in all)
            {
                go.m_BeingDestroyed = true;
            }
            RefreshHierarchy();
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    c.DestroyComponent(false);
                }
                go.m_Destroyed = true;
            }
            m_Transform.DetachFromParent();
        }
    }
}
