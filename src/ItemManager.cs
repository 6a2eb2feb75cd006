using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hears the item controllers (scrolling lists) on its object and under it, and the buttons registered with it,
/// and hands each notice to a handler for subclasses: an item snapped or newly selected by the scroll, an item
/// touched, tapped or dropped, a scroll touch that moved, a button pressed, released or fired.
/// </summary>
public class ItemManager : MonoBehaviour, IObserver
{
	private List<Subject> m_ItemControllers;
	private Vector3 m_ScrollTouchPosition;

	//----------------------------------------------------------------------------------

	protected virtual void Awake()
	{
		m_ItemControllers = new List<Subject>(GetComponentsInChildren<BaseItemController>(true));
		Subject.RegisterObserverWithAll(m_ItemControllers, this);
	}

	protected virtual void OnDestroy()
	{
		if (m_ItemControllers != null)
		{
			Subject.UnregisterObserverFromAll(m_ItemControllers, this);
		}
	}

	//----------------------------------------------------------------------------------

	public void OnNotify(ISubject aSubject, object aArgs)
	{
		ScrollItemController scrollController = aSubject as ScrollItemController;

		if (aArgs is ButtonComponent.ButtonState)
		{
			UIButton button = aSubject as UIButton;
			switch ((ButtonComponent.ButtonState)aArgs)
			{
				case ButtonComponent.ButtonState.ButtonDown:
					OnButtonDown(button);
					break;
				case ButtonComponent.ButtonState.ButtonUp:
					OnButtonUp(button);
					break;
				case ButtonComponent.ButtonState.ButtonFire:
					OnButtonFire(button);
					break;
			}
		}
		else if (aArgs is BaseItemController.eNotifyState && scrollController != null)
		{
			if ((BaseItemController.eNotifyState)aArgs == BaseItemController.eNotifyState.ITEM_SNAPPED)
			{
				OnItemSnap(scrollController.ScrollData.m_ComponentList[scrollController.ScrollItemReferenceIndex[scrollController.SelectedIndex]]);
			}
		}
		else if (aArgs is ScrollDataItem)
		{
			OnScrollSelectItem((ScrollDataItem)aArgs);
		}
		else if (aArgs is ItemContainer && scrollController != null)
		{
			// The ScrollBehaviour marks its container touched before a begin or a move and untouched before an end.
			ItemContainer itemContainer = (ItemContainer)aArgs;
			if (scrollController.ScrollBehaviour.IsItemContainerTouched)
			{
				if (itemContainer.TouchState == ItemContainer.TouchStates.TouchBegin)
				{
					OnItemTouchBegin(itemContainer);
				}
			}
			else if (itemContainer.TouchSubState == ItemContainer.TouchSubStates.TouchDrag)
			{
				OnItemTouchDrop(itemContainer);
			}
			else
			{
				OnItemTouchTap(itemContainer);
			}
		}
		else if (aArgs is ScrollTouchController && scrollController != null)
		{
			// The ScrollBehaviour notifies a touch's begin, its moves once the list has moved, and its end, which
			// comes still in TouchScroll with the finger where the last move left it.
			ScrollTouchController scrollTouchController = (ScrollTouchController)aArgs;
			if (scrollTouchController.TouchSubState == ScrollTouchController.TouchSubStates.TouchScroll && scrollController.ScrollBehaviour.IsScrollControllerMoved
				&& scrollTouchController.DragPositionOffSet != m_ScrollTouchPosition)
			{
				OnScrollTouchMove(scrollTouchController);
			}
			m_ScrollTouchPosition = scrollTouchController.DragPositionOffSet;
		}
	}

	//----------------------------------------------------------------------------------

	/// <summary>A scroll ended with this item snapped at the centre.</summary>
	protected virtual void OnItemSnap(ScrollDataItem dataItem)
	{
	}

	/// <summary>A scroll brought this item to the centre.</summary>
	protected virtual void OnScrollSelectItem(ScrollDataItem dataItem)
	{
	}

	protected virtual void OnItemTouchBegin(ItemContainer itemContainer)
	{
	}

	protected virtual void OnItemTouchTap(ItemContainer itemContainer)
	{
	}

	protected virtual void OnItemTouchDrop(ItemContainer itemContainer)
	{
	}

	protected virtual void OnScrollTouchMove(ScrollTouchController scrollTouchController)
	{
	}

	protected virtual void OnButtonDown(UIButton button)
	{
	}

	protected virtual void OnButtonUp(UIButton button)
	{
	}

	protected virtual void OnButtonFire(UIButton button)
	{
	}
}
