// Stand-in for Unity's AndroidJavaObject (a Java object reached over JNI on Android): there is no Java
// here, so it keeps its class name and records each call (method name and arguments) in Calls;
// Call<T> returns default(T).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string m_ClassName;

        /// <summary>Every call made on this object, in order.</summary>
        public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public string ClassName { get { return m_ClassName; } }

        public void Call(string methodName, params object[] args)
        {
            Calls.Add(new KeyValuePair<string, object[]>(methodName, args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Calls.Add(new KeyValuePair<string, object[]>(methodName, args));
            return default(T);
        }
    }
}
