// Stand-in for Unity's native object registry: every GameObject and component in creation order,
// the end-of-frame destroy queue, and calling script messages by reflection (exceptions are logged).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Object> DestroyQueue = new List<Object>();

        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Drops destroyed entries from the registry lists.</summary>
        internal static void Compact()
        {
            GameObjects.RemoveAll(go => go.m_Destroyed);
            Components.RemoveAll(c => c.m_Destroyed);
        }

        /// <summary>Destroys what Destroy queued during the frame.</summary>
        internal static void FlushDestroyQueue()
        {
            while (DestroyQueue.Count > 0)
            {
                Object[] queued = DestroyQueue.ToArray();
                DestroyQueue.Clear();
                foreach (Object o in queued)
                {
                    if (!o.m_Destroyed)
                    {
                        o.DestroyNow();
                    }
                }
            }
            Compact();
        }

        //------------------------------------------------------------------------------------------------
        // Messages

        /// <summary>The parameterless instance method of that name (any access, base types too), or null.</summary>
        internal static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo method;
            if (!s_Messages.TryGetValue((type, name), out method))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        break;
                    }
                }
                s_Messages[(type, name)] = method;
            }
            return method;
        }

        /// <summary>Every instance method of that name (any access, base types too), most derived first.</summary>
        internal static List<MethodInfo> FindMethods(Type type, string name)
        {
            List<MethodInfo> methods = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition)
                    {
                        methods.Add(m);
                    }
                }
            }
            return methods;
        }

        /// <summary>Calls a parameterless message if the script has it; an IEnumerator result is started as a coroutine.</summary>
        internal static void SendMessageIfPresent(MonoBehaviour target, string name)
        {
            MethodInfo method = FindMessage(target.GetType(), name);
            if (method != null)
            {
                Call(target, method, null);
            }
        }

        /// <summary>Calls a method by reflection; exceptions are logged as Unity does and the caller goes on.</summary>
        internal static void Call(MonoBehaviour target, MethodInfo method, object[] args)
        {
            object result;
            try
            {
                result = method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e, target);
                return;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !target.m_Destroyed)
            {
                target.StartCoroutine(routine);
            }
        }

        /// <summary>Logs an exception thrown by game code and records it for the host.</summary>
        internal static void ReportException(Exception e, Object context)
        {
            EngineHost.Exceptions.Add(e);
            Debug.LogException(e, context);
        }
    }
}
