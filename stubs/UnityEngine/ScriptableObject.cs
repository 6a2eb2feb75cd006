// Stand-in for Unity's ScriptableObject: a data asset made with CreateInstance (Awake and OnEnable are
// called on it, as in Unity).
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.SendCreatedMessages();
            return instance;
        }

        internal void SendCreatedMessages()
        {
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                MethodInfo method = World.FindMessage(GetType(), message);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(this, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        World.ReportException(e.InnerException ?? e, this);
                    }
                }
            }
        }
    }
}
