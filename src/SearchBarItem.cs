/*
 * Holds an item identifier, set in the inspector or through ItemID.
 */
using UnityEngine;

public class SearchBarItem : MonoBehaviour 
{
	#region Creation Variables
	[SerializeField] protected string m_ItemID = null;
	public string ItemID { get { return m_ItemID; }  set { m_ItemID = value; } }
	#endregion
}
