/*
 * Gives named, string-convertible constants: each instance registers itself under its runtime type
 * in a shared static registry when constructed. Its Value is the name of the public static field
 * holding it, found by reflection and cached. Converting a string back searches every registered
 * type for an instance with that name. TypeSafeEnumAttribute only carries a Type for a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage (AttributeTargets.Field)]
public class TypeSafeEnumAttribute : PropertyAttribute
{
    public readonly Type Type;

    public TypeSafeEnumAttribute (Type type)
    {
        this.Type = type;
    }
}

public class TypeSafeEnum
{
    private string m_Value;

    /// <summary>
    /// Shared by all subclasses and keyed by runtime type; entries are added in the constructor and
    /// never removed.
    /// </summary>
    private static Dictionary<Type, List<TypeSafeEnum>> m_Values = new Dictionary<Type, List<TypeSafeEnum>>();
    public List<TypeSafeEnum> Values
    {
        get
        {
            // The key always exists here, because the constructor registered this instance under
            // the same runtime type.
            return m_Values [GetType ()];
        }
    }

    public string Value
    {
        get
        {
            // An instance held in no matching field gets an empty name, so reflection reruns on
            // every read.
            if (string.IsNullOrEmpty (this.m_Value))
            {
                this.m_Value = GetValue ();
            }
            return this.m_Value;
        }
    }

	public override string ToString()
	{
		return this.Value;
	}

    public static TypeSafeEnum ImplicitOperator (string value)
    {
        TypeSafeEnum typeSafeEnum;
        // Throws InvalidCastException when no registered instance has that name.
        if (TypeSafeEnum.TryGetValue (value, out typeSafeEnum))
        {
            return typeSafeEnum;
        }
        throw new InvalidCastException ();
    }

    protected TypeSafeEnum()
    {
        if (!m_Values.ContainsKey(GetType()))
        {
            m_Values.Add(GetType(), new List<TypeSafeEnum>());
        }
        m_Values[GetType()].Add(this);
    }

    protected string GetValue ()
    {
        string fieldName = string.Empty;
        // FlattenHierarchy also includes public static fields declared on base classes.
        FieldInfo[] fields = this.GetType().GetFields(BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.Public);
        for (int i = 0; i < fields.Length; i++)
        {
            if (fields[i].FieldType.IsSubclassOf(typeof(TypeSafeEnum)) || fields[i].FieldType == typeof(TypeSafeEnum))
            {
                // Equals is not overridden here, so this matches the field holding this very
                // instance.
                if (fields[i].GetValue(null) != null && fields[i].GetValue(null).Equals(this))
                {
                    fieldName = fields[i].Name;
                    break;
                }
            }
        }
        return fieldName;
    }

    protected static bool TryGetValue (string value, out TypeSafeEnum typeSafeEnum)
    {
        bool result = false;
        typeSafeEnum = null;
        for (int i = 0; i < m_Values.Values.Count; i++)
        {
            List<TypeSafeEnum> currentTypeList = m_Values.Values.ElementAt(i);

            for (int j = 0; j < currentTypeList.Count; j++)
            {
                // There is no break: if two types both have a constant named, say, Red, the one
                // enumerated later wins.
                if (currentTypeList[j].Value == value)
                {
                    typeSafeEnum = currentTypeList[j];
                    result = true;
                }
            }
        }
        return result;
    }

    public static implicit operator string (TypeSafeEnum typeSafeEnum)
    {
        // A null argument throws NullReferenceException, since Value is read directly.
        return typeSafeEnum.Value;
    }

    public static implicit operator TypeSafeEnum (string value)
    {
        return TypeSafeEnum.ImplicitOperator(value);
    }
}
