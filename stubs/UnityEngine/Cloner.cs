// Stand-in for Unity's serialization-based Instantiate: clones a GameObject hierarchy (or one asset) by
// copying the serialized fields (public and not [NonSerialized], or [SerializeField]); references to
// objects inside the cloned hierarchy point at their clones, other references are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        // Unity stops nesting plain serializable classes at this depth.
        const int MaxDepth = 10;

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original)
        {
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
            {
                return CloneAsset(original);
            }
            GameObject sourceRoot = go != null ? go : component.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);

            // Objects and components first (no messages: the clone sits in the asset scene meanwhile).
            GameObject cloneRoot = CloneObjects(sourceRoot, null, map);
            cloneRoot.name = sourceRoot.name + "(Clone)";
            cloneRoot.transform.localPosition = sourceRoot.transform.position;
            cloneRoot.transform.localRotation = sourceRoot.transform.rotation;

            // Then the serialized state, with references re-pointed.
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopySerializedState(pair.Key, pair.Value, map);
                }
            }

            // Into the active scene: Awake/OnEnable run now that the whole hierarchy is there.
            cloneRoot.MoveToScene(SceneManagement.SceneManager.SceneForNewObjects);
            return go != null ? cloneRoot : map[component];
        }

        static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, SceneManagement.SceneManager.AssetScene);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.SetActiveFlag(source.activeSelf);
            clone.tag = source.tag;
            clone.layer = source.layer;
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                Behaviour behaviour = c as Behaviour;
                if (behaviour != null)
                {
                    ((Behaviour)copy).m_Enabled = behaviour.m_Enabled;
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children.ToArray())
            {
                CloneObjects(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        static Object CloneAsset(Object original)
        {
            Object clone = (Object)Activator.CreateInstance(original.GetType(), true);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            map[original] = clone;
            CopySerializedState(original, clone, map);
            clone.name = original.name + "(Clone)";
            ScriptableObject so = clone as ScriptableObject;
            if (so != null)
            {
                so.SendCreatedMessages();
            }
            return clone;
        }

        //------------------------------------------------------------------------------------------------
        // Fields

        static void CopySerializedState(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            ISerializationCallbackReceiver sourceReceiver = source as ISerializationCallbackReceiver;
            if (sourceReceiver != null)
            {
                sourceReceiver.OnBeforeSerialize();
            }
            CopyFields(source, target, map, depth);
            ISerializationCallbackReceiver targetReceiver = target as ISerializationCallbackReceiver;
            if (targetReceiver != null)
            {
                targetReceiver.OnAfterDeserialize();
            }
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                object value = field.GetValue(source);
                object copy;
                if (TryCopyValue(field.FieldType, value, map, depth, out copy))
                {
                    field.SetValue(target, copy);
                }
            }
        }

        /// <summary>The fields Unity would serialize: public and not [NonSerialized], or [SerializeField]; engine base classes excluded.</summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        /// <summary>A copy of a serialized value of the declared type; false when Unity would not serialize that type.</summary>
        static bool TryCopyValue(Type type, object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                Object mapped;
                copy = !ReferenceEquals(o, null) && map.TryGetValue(o, out mapped) ? mapped : value;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                copy = value;
                return true;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Type element = type.GetElementType();
                if (!IsSerializableElement(element))
                {
                    return false;
                }
                if (value != null)
                {
                    Array source = (Array)value;
                    Array array = Array.CreateInstance(element, source.Length);
                    for (int i = 0; i < source.Length; i++)
                    {
                        object item;
                        TryCopyValue(element, source.GetValue(i), map, depth, out item);
                        array.SetValue(item, i);
                    }
                    copy = array;
                }
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                if (!IsSerializableElement(element))
                {
                    return false;
                }
                if (value != null)
                {
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (object item in (IList)value)
                    {
                        object itemCopy;
                        TryCopyValue(element, item, map, depth, out itemCopy);
                        list.Add(itemCopy);
                    }
                    copy = list;
                }
                return true;
            }
            if (type.IsValueType && type.Namespace == "UnityEngine")
            {
                copy = value;
                return true;
            }
            if (IsSerializableClassOrStruct(type))
            {
                if (depth >= MaxDepth)
                {
                    return false;
                }
                if (value != null)
                {
                    object instance = type.IsValueType ? Activator.CreateInstance(type) : CreateInstance(value.GetType());
                    CopySerializedState(value, instance, map, depth + 1);
                    copy = instance;
                }
                return true;
            }
            return false;
        }

        static bool IsSerializableElement(Type element)
        {
            return !element.IsArray && !(element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>));
        }

        /// <summary>A [Serializable] class or struct of the game or the engine (not a .NET collection).</summary>
        static bool IsSerializableClassOrStruct(Type type)
        {
            if (!type.IsSerializable || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            string ns = type.Namespace ?? "";
            return !(ns == "System" || ns.StartsWith("System."));
        }

        static object CreateInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>Keys objects by identity (Object's == treats destroyed objects as null).</summary>
        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
