using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A scrolling list of items (a tray or a wheel). Each entry of its ScrollData is shown in an ItemContainer, and
/// the containers stand in a line along one axis: down from the top for a vertical list, right from the left for a
/// horizontal one, m_PaddingPerItem apart. The container nearest the CenterPoint holds the selected entry. A drag
/// on the list (its ScrollTouchController) or a ScrollTo moves the line through the ScrollBehaviour, which the
/// list updates every frame. Observers hear the ScrollBehaviour's notices and, while the line moves, each entry
/// that becomes the selected one (the ScrollDataItem).
/// </summary>
public class ScrollItemController : BaseItemController
{
	/// <summary>The entries the list shows from the start.</summary>
	public ScrollData m_InitialScrollData;

	[SerializeField] protected bool m_IsVertical;
	[SerializeField] protected bool m_IsLoopable;
	[SerializeField] protected bool m_SnapItems = true;
	[SerializeField] protected float m_ScrollVelocity = 1136f;
	[SerializeField] protected float m_SnapSpeed = 500f;
	/// <summary>A drag scrolls while its cross-axis to axis movement stays under this ratio.</summary>
	[SerializeField] protected float m_MaxScrollableAngleRatio = 1f;
	[SerializeField] protected float m_PaddingPerItem;
	[SerializeField] protected Transform m_CenterPoint;
	/// <summary>Where the line begins (top or left) and ends: a loopable list moves the containers that pass one to the other end.</summary>
	[SerializeField] protected Transform m_BeginClippingPoint;
	[SerializeField] protected Transform m_EndClippingPoint;
	[SerializeField] protected TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Medium;

	protected bool m_IsInitialized;
	protected List<GameObject> m_ItemContainers = new List<GameObject>();

	private ScrollBehaviour m_ScrollBehaviour;
	private ScrollData m_ScrollData;
	private ScrollTouchController m_ScrollTouchController;
	private Vector3[] m_ScrollItemContainersOffset = new Vector3[0];
	private int[] m_ScrollItemReferenceIndex = new int[0];
	private int m_SelectedIndex;
	private ScrollDataItem m_SelectedItem;

	//----------------------------------------------------------------------------------

	public ScrollBehaviour ScrollBehaviour
	{
		get { return m_ScrollBehaviour; }
		set
		{
			m_ScrollBehaviour = value;
			if (m_IsInitialized)
			{
				m_ScrollBehaviour.Initialize(this);
			}
		}
	}

	/// <summary>The entries shown: setting them hides the entries shown before and lays the new ones from the first.</summary>
	public ScrollData ScrollData
	{
		get { return m_ScrollData; }
		set { SetScrollData(value); }
	}

	public bool IsVertical { get { return m_IsVertical; } }
	public bool IsLoopable { get { return m_IsLoopable; } }
	public bool SnapItems { get { return m_SnapItems; } }
	public float ScrollVelocity { get { return m_ScrollVelocity; } }
	public float SnapSpeed { get { return m_SnapSpeed; } }
	public float MaxScrollableAngleRatio { get { return m_MaxScrollableAngleRatio; } }
	public float PaddingPerItem { get { return m_PaddingPerItem; } }
	public Transform CenterPoint { get { return m_CenterPoint; } }
	public Transform BeginClippingPoint { get { return m_BeginClippingPoint; } }
	public Transform EndClippingPoint { get { return m_EndClippingPoint; } }

	public List<GameObject> ItemContainers { get { return m_ItemContainers; } }

	/// <summary>For each container: its position less the ScrollBehaviour's drag position, along the axis.</summary>
	public Vector3[] ScrollItemContainersOffset { get { return m_ScrollItemContainersOffset; } }

	/// <summary>For each container: the index of the entry it shows.</summary>
	public int[] ScrollItemReferenceIndex { get { return m_ScrollItemReferenceIndex; } }

	/// <summary>The index of the container nearest the CenterPoint (as last found).</summary>
	public int SelectedIndex { get { return m_SelectedIndex; } }

	public bool IsItemControllerMoved
	{
		get { return m_ScrollBehaviour != null && m_ScrollBehaviour.IsScrollControllerMoved; }
	}

	public bool IsScrollingMomentum
	{
		get
		{
			MomentumScrollBehaviour momentum = m_ScrollBehaviour as MomentumScrollBehaviour;
			return momentum != null && momentum.IsScrollingMomentum;
		}
	}

	//----------------------------------------------------------------------------------

	protected virtual void Awake()
	{
		Initialize();
	}

	protected virtual void Update()
	{
		if (m_ScrollBehaviour != null)
		{
			m_ScrollBehaviour.Update();
		}
	}

	/// <summary>Sets up the scroll behaviour (a MomentumScrollBehaviour unless one is set), the touch area and the containers of the initial entries.</summary>
	protected virtual void Initialize(bool force = false)
	{
		if (m_IsInitialized && !force)
		{
			return;
		}
		m_IsInitialized = true;

		if (m_ScrollBehaviour == null)
		{
			m_ScrollBehaviour = new MomentumScrollBehaviour(this);
		}

		if (m_ScrollTouchController == null)
		{
			m_ScrollTouchController = GetComponent<ScrollTouchController>();
			if (m_ScrollTouchController == null)
			{
				m_ScrollTouchController = gameObject.AddComponent<ScrollTouchController>();
			}
		}
		m_ScrollTouchController.Register(this, m_TouchPriority);

		SetScrollData(m_InitialScrollData);
		m_ScrollBehaviour.Initialize(this);
	}

	/// <summary>Adds a container (with a BoxCollider, under the list) to m_ItemContainers.</summary>
	protected virtual void CreateItemContainer(string itemContainerName)
	{
		GameObject instance = new GameObject(itemContainerName);
		instance.layer = gameObject.layer;
		instance.transform.parent = transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localEulerAngles = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		instance.AddComponent<BoxCollider>();

		ItemContainer itemContainer = instance.AddComponent<ItemContainer>();
		itemContainer.m_IsVertical = m_IsVertical;
		itemContainer.ScrollController = this;
		itemContainer.TouchPriority = m_TouchPriority;

		m_ItemContainers.Add(instance);
	}

	/// <summary>
	/// Fills the containers from the entry startItemIndex on and lays them so that this entry is at the CenterPoint (a
	/// loopable list puts half of the others before it). A snap (isSnapping) stops the scroll in progress. The entry
	/// selected this way is not notified.
	/// </summary>
	public virtual void InitContainers(int startItemIndex = 0, bool isSnapping = false)
	{
		int count = m_ItemContainers.Count;
		if (count == 0)
		{
			return;
		}

		// The ScrollBehaviour puts each container at its drag position + its offset: keep that drag position.
		Vector3 dragPosition = m_ItemContainers[0].transform.position - m_ScrollItemContainersOffset[0];

		int firstItemIndex = m_IsLoopable ? startItemIndex - count / 2 : 0;
		int centerIndex = startItemIndex - firstItemIndex;
		for (int i = 0; i < count; i++)
		{
			m_ScrollItemReferenceIndex[i] = ((firstItemIndex + i) % count + count) % count;
			UpdateContainerImage(i);
		}

		float direction = m_IsVertical ? -1f : 1f;
		float[] positions = new float[count];
		positions[centerIndex] = Axis(m_CenterPoint.position);
		for (int i = centerIndex + 1; i < count; i++)
		{
			positions[i] = positions[i - 1] + direction * Spacing(i - 1, i);
		}
		for (int i = centerIndex - 1; i >= 0; i--)
		{
			positions[i] = positions[i + 1] - direction * Spacing(i, i + 1);
		}

		for (int i = 0; i < count; i++)
		{
			Transform container = m_ItemContainers[i].transform;
			float adjustment = GetScrollItemContainerAdjustment(m_ItemContainers[i]);
			container.localPosition = m_IsVertical ? new Vector3(adjustment, 0f, 0f) : new Vector3(0f, adjustment, 0f);

			Vector3 position = container.position;
			if (m_IsVertical)
			{
				position.y = positions[i];
				m_ScrollItemContainersOffset[i].y = position.y - dragPosition.y;
			}
			else
			{
				position.x = positions[i];
				m_ScrollItemContainersOffset[i].x = position.x - dragPosition.x;
			}
			container.position = position;
		}

		m_ScrollBehaviour.ResetBounds();
		if (isSnapping)
		{
			m_ScrollBehaviour.ResetScrollState();
		}

		m_SelectedIndex = centerIndex;
		m_SelectedItem = m_ScrollData.m_ComponentList[m_ScrollItemReferenceIndex[centerIndex]];
	}

	//----------------------------------------------------------------------------------

	/// <summary>Scrolls to the entry with that id; a scroll that does not take the closest way goes round once even when the entry is already selected.</summary>
	public void ScrollTo(float velocity, string itemId, bool scrollToClosest, bool ignoreCurrentIndex = false)
	{
		m_ScrollBehaviour.ScrollTo(velocity, m_ScrollData.GetIndex(itemId), scrollToClosest, ignoreCurrentIndex || !scrollToClosest);
	}

	/// <summary>Puts the entry at once at the CenterPoint.</summary>
	public void SnapToItem(int itemIndex)
	{
		InitContainers(itemIndex, true);
	}

	/// <summary>Finds the container nearest the CenterPoint; observers hear the entry it shows when the selection changed.</summary>
	public void FindSelectedComponent()
	{
		float nearest = float.MaxValue;
		float center = Axis(m_CenterPoint.position);
		for (int i = 0; i < m_ItemContainers.Count; i++)
		{
			float distance = Mathf.Abs(Axis(m_ItemContainers[i].transform.position) - center);
			if (distance < nearest)
			{
				nearest = distance;
				m_SelectedIndex = i;
			}
		}

		ScrollDataItem selectedItem = m_ScrollData.m_ComponentList[m_ScrollItemReferenceIndex[m_SelectedIndex]];
		if (selectedItem != m_SelectedItem)
		{
			m_SelectedItem = selectedItem;
			NotifyObservers(selectedItem);
		}
	}

	/// <summary>Shows in the container the entry its reference index points to.</summary>
	public void UpdateContainerImage(int containerIndex)
	{
		ItemContainer itemContainer = m_ItemContainers[containerIndex].GetComponent<ItemContainer>();
		itemContainer.ScrollDataItem = m_ScrollData.m_ComponentList[m_ScrollItemReferenceIndex[containerIndex]];
	}

	/// <summary>The cross-axis local position that lines a container up with the others: on the list's axis.</summary>
	public float GetScrollItemContainerAdjustment(GameObject itemContainer)
	{
		return 0f;
	}

	/// <summary>Puts a container in the place of another one in the list (a dragged container leaves its copy behind).</summary>
	public void UpdateItemContainersList(ref GameObject newItemContainer, ref GameObject oldItemContainer)
	{
		int index = m_ItemContainers.IndexOf(oldItemContainer);
		if (index >= 0)
		{
			m_ItemContainers[index] = newItemContainer;
		}
	}

	//----------------------------------------------------------------------------------

	public int GetTopIndex()
	{
		return 0;
	}

	public int GetBottomIndex()
	{
		return m_ItemContainers.Count - 1;
	}

	/// <summary>The container after this one, the first after the last.</summary>
	public int GetNextIndex(int containerIndex)
	{
		return (containerIndex + 1) % m_ItemContainers.Count;
	}

	public int GetPreviousIndex(int containerIndex)
	{
		return (containerIndex + m_ItemContainers.Count - 1) % m_ItemContainers.Count;
	}

	/// <summary>The entry after this one: the first after the last in a loopable list, otherwise the last stays.</summary>
	public int GetNextDataIndex(int itemIndex)
	{
		int count = m_ScrollData.m_ComponentList.Count;
		if (itemIndex + 1 < count)
		{
			return itemIndex + 1;
		}
		return m_IsLoopable ? 0 : itemIndex;
	}

	public int GetPreviousDataIndex(int itemIndex)
	{
		if (itemIndex > 0)
		{
			return itemIndex - 1;
		}
		return m_IsLoopable ? m_ScrollData.m_ComponentList.Count - 1 : itemIndex;
	}

	//----------------------------------------------------------------------------------

	private void SetScrollData(ScrollData scrollData)
	{
		if (m_ScrollData != null)
		{
			foreach (ScrollDataItem item in m_ScrollData.m_ComponentList)
			{
				if (item.m_ToBeDisplayed != null)
				{
					item.m_ToBeDisplayed.SetActive(false);
					item.m_ToBeDisplayed.transform.parent = m_ScrollData.transform;
				}
			}
		}

		m_ScrollData = scrollData;
		if (m_ScrollData == null)
		{
			return;
		}

		int count = m_ScrollData.m_ComponentList.Count;
		while (m_ItemContainers.Count < count)
		{
			CreateItemContainer(name + "_ItemContainer" + m_ItemContainers.Count);
		}
		while (m_ItemContainers.Count > count)
		{
			Destroy(m_ItemContainers[m_ItemContainers.Count - 1]);
			m_ItemContainers.RemoveAt(m_ItemContainers.Count - 1);
		}

		Vector3[] offsets = new Vector3[count];
		if (count > 0)
		{
			// Container 0 keeps its offset; a first layout starts from the drag position (0,0,0) the ScrollBehaviour starts with.
			offsets[0] = m_ScrollItemContainersOffset.Length > 0 ? m_ScrollItemContainersOffset[0] : m_ItemContainers[0].transform.position;
		}
		m_ScrollItemContainersOffset = offsets;
		m_ScrollItemReferenceIndex = new int[count];

		InitContainers(0);
	}

	private float Axis(Vector3 position)
	{
		return m_IsVertical ? position.y : position.x;
	}

	/// <summary>The distance between the centres of two containers: their half sizes and the padding.</summary>
	private float Spacing(int containerIndex, int nextContainerIndex)
	{
		Bounds first = m_ItemContainers[containerIndex].GetComponent<Collider>().bounds;
		Bounds next = m_ItemContainers[nextContainerIndex].GetComponent<Collider>().bounds;
		return m_IsVertical ? first.extents.y + next.extents.y + m_PaddingPerItem : first.extents.x + next.extents.x + m_PaddingPerItem;
	}
}
