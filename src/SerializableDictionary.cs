using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dictionary that survives serialization (prefabs, Instantiate): its entries are kept as two serialized
/// lists of keys and values, written before serializing and read back after deserializing.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<TKey> m_Keys = new List<TKey>();

	[SerializeField]
	private List<TValue> m_Values = new List<TValue>();

	//---------------------------------------------------------------------

	/// <summary>
	/// Copies the entries into the serialized lists.
	/// </summary>
	public void OnBeforeSerialize()
	{
		m_Keys.Clear();
		m_Values.Clear();
		foreach (KeyValuePair<TKey, TValue> entry in this)
		{
			m_Keys.Add(entry.Key);
			m_Values.Add(entry.Value);
		}
	}

	/// <summary>
	/// Rebuilds the entries from the serialized lists.
	/// </summary>
	public void OnAfterDeserialize()
	{
		Clear();
		for (int i = 0; i < m_Keys.Count && i < m_Values.Count; i++)
		{
			this[m_Keys[i]] = m_Values[i];
		}
	}
}
