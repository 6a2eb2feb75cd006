// Stand-in for Unity's Object: the base of every engine object, with Unity's "fake null" (a destroyed
// object compares equal to null), Instantiate (deep clone), Destroy at the end of the frame,
// DestroyImmediate, DontDestroyOnLoad and FindObject(s)OfType.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceID = 1;

        string m_Name = "";
        readonly int m_InstanceID = s_NextInstanceID++;
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public Object()
        {
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        //------------------------------------------------------------------------------------------------
        // Fake null: a destroyed object is equal to null.

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode() { return m_InstanceID; }

        //------------------------------------------------------------------------------------------------
        // Instantiate

        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return Cloner.Clone(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Instantiate(original);
            Transform t = RootTransformOf(clone);
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        static Transform RootTransformOf(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null)
            {
                return go.transform;
            }
            Component c = o as Component;
            return c != null ? c.transform : null;
        }

        //------------------------------------------------------------------------------------------------
        // Destroy

        /// <summary>Destroys the object at the end of the current frame (after LateUpdate).</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.m_DestroyQueued)
            {
                return;
            }
            obj.m_DestroyQueued = true;
            World.DestroyQueue.Add(obj);
        }

        /// <summary>Destroys the object now.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            obj.DestroyNow();
        }

        /// <summary>Marks the object destroyed; GameObject and Component extend it with their messages.</summary>
        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                GameObject root = go.transform.root.gameObject;
                root.MoveToScene(SceneManager.DontDestroyOnLoadScene);
            }
        }

        //------------------------------------------------------------------------------------------------
        // Find

        /// <summary>Every live component of the type (or GameObject) on an active object in a scene.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in World.GameObjects)
                {
                    if (!go.m_Destroyed && go.activeInHierarchy)
                    {
                        found.Add(go);
                    }
                }
            }
            else
            {
                foreach (Component c in World.Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                    {
                        found.Add(c);
                    }
                }
            }
            Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }
}
