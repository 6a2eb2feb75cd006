/*
 * Exposes a serialized name read-only through the Name property.
 */
using UnityEngine;

public class Gift : MonoBehaviour 
{
    [SerializeField]
    protected string m_Name;

    public string Name
    {
        get { return m_Name; }
    }
}
