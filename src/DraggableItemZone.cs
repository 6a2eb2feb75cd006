/*
 * Marks a 2D box region an item can be dropped in, and exposes its collider and an optional anchor
 * transform for snapping.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class DraggableItemZone : MonoBehaviour
{
	[SerializeField]
	private	Transform		m_Anchor;

	public Transform		Anchor
	{ 
		get
		{
			return m_Anchor;
		}
	}

	private	BoxCollider2D	m_Collider;

	public BoxCollider2D	Collider
	{ 
		get
		{
			return m_Collider;
		}
	}

	protected virtual void Awake()
	{
		m_Collider = gameObject.GetComponent<BoxCollider2D>();
	}
}
